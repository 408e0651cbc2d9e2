using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Home.Controls;
using Brasavia.Mobile.App.Services;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Features.Find
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [PreserveAttribute(AllMembers = true)]
    public partial class FindView : BaseContentPage<FindViewModel>
    {
    }
}
