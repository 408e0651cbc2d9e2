namespace Brasavia.Mobile.App.Features.Store
{
    using Brasavia.Mobile.App.Common;
    using Xamarin.Forms;
    using Xamarin.Forms.Maps;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyStoreView : BaseContentPage<MyStoreViewModel>
    {
    }
}
