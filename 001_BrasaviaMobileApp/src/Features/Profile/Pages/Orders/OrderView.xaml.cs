/*
 * Code-behind for a page whose XAML is compiled at build time, with OrderViewModel as its base
 * class's type argument.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderView : BaseContentPage<OrderViewModel>
    {
        public OrderView()
        {
            // Builds the controls declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
