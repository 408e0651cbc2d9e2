/*
 * Sizes the store page's map and two image controls from the page width when the page is built,
 * then assigns the item templates for the opening hours and image rows.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Map;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Store
{
    public partial class MyStoreView : BaseContentPage<MyStoreViewModel>
    {
        public MyStoreView()
        {
            InitializeComponent();

            // The map is kept square, one page width on each side.
            MapControl.WidthRequest = AppSizesHelper.PageWidth;
            MapControl.HeightRequest = AppSizesHelper.PageWidth;

            // For a 400-wide page: (400 - 64 - 16) / 2 * 1.4 = 224, truncated by decimal.ToInt32,
            // plus 40 gives a height of 264.
            var cafeVideoHeight = decimal.ToInt32((decimal)((AppSizesHelper.PageWidth - 64 - 16) / 2 * 1.4f));
            CafeImagesControl.HeightRequest = cafeVideoHeight + 40;

            // For the same 400-wide page, (400 - 32) * .75 = 276, so the height is 316.
            var storeVideoHeight = decimal.ToInt32((decimal)((AppSizesHelper.PageWidth - 2 * 16) * .75));
            StoreImagesControl.HeightRequest = storeVideoHeight + 40;

            // The rows are built by the other parts of the class.
            BindableLayout.SetItemTemplate(OpeningHoursLayout, new DataTemplate(LoadDataTemplate));
            CafeImagesControl.ItemTemplate = CreateImagePairTemplate();
            StoreImagesControl.ItemTemplate = new DataTemplate(new StoreImageTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }
    }
}
