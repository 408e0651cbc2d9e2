/*
 * Xamarin.Forms page whose layout comes from a build-time compiled XAML file, typed by its base
 * class with CarPartsFindViewModel.
 */
using System.Reactive.Subjects;
using Brasavia.Mobile.App.Common;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Features\\Car\\Find\\CarPartsFindView.xaml")]
    public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
    {
        public CarPartsFindView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
