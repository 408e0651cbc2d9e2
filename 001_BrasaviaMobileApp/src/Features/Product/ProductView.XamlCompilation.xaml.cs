using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Common.Controls;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Helpers;
using Brasavia.Mobile.App.Features.Product.Sections;

namespace Brasavia.Mobile.App.Features.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductView : BaseContentPage<ProductViewModel>
    {
    }
}
