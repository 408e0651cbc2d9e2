using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Features.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : BaseContentPage<HomeViewModel>
    {
        public HomeView()
        {
            InitializeComponent();
            // Each app area is shown as the tile of HomeView.AppAreaTile.
            BindableLayout.SetItemTemplate(BricksInstance, new DataTemplate(CreateAppAreaTile));
        }
    }
}
