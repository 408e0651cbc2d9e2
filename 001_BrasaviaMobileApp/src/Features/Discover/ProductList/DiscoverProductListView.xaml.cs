/*
 * Code-behind for a XAML page whose generic base class is typed to DiscoverProductListViewModel;
 * beyond building its markup, the page adds no logic of its own.
 */
using System.Runtime.CompilerServices;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Effects;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Find.Controls;
using Brasavia.Mobile.App.Features.Product.Item;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Discover.ProductList
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscoverProductListView : BaseContentPage<DiscoverProductListViewModel>
    {
        public DiscoverProductListView()
        {
            // Creates the controls declared in the XAML; compiled XAML means markup errors show up
            // at build time.
            InitializeComponent();
        }
    }
}
