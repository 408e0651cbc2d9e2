using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Grid;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Common.Controls.Scan;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Dev;
using Brasavia.Mobile.App.Features.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : BaseContentPage<HomeViewModel>
    {
    }
}
