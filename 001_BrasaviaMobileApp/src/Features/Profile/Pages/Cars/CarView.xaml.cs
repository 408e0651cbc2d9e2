/*
 * Code-behind for a XAML page typed through its generic base to CarViewModel; its markup is
 * compiled at build time and loaded when the page is constructed.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Features.AppShell;

using GalaSoft.MvvmLight.Messaging;

using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Cars
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarView : BaseContentPage<CarViewModel>
    {
        public CarView()
        {
            // InitializeComponent builds the controls declared in the XAML, so named elements are
            // usable only after this call returns.
            InitializeComponent();
        }
    }
}
