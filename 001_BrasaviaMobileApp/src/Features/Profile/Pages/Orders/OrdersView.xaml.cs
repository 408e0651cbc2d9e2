/*
 * Code-behind for a XAML page whose markup is compiled at build time, typed to OrdersViewModel
 * through its generic base page.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using iOSListView = Xamarin.Forms.PlatformConfiguration.iOSSpecific.ListView;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders
{
    using Brasavia.Mobile.App.Common.Controls;
    using PlatformConfiguration = Xamarin.Forms.PlatformConfiguration;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersView : BaseContentPage<OrdersViewModel>
    {
        public OrdersView()
        {
            // Builds the page's elements from the compiled XAML, so named elements can only be
            // used after this call.
            InitializeComponent();
        }
    }
}
