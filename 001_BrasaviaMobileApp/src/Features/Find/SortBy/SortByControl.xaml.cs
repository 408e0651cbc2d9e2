/*
 * Code-behind for a XAML content view, compiled at build time and built by its constructor.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.SortBy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortByControl : ContentView
    {
        public SortByControl()
        {
            // Loads the compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
