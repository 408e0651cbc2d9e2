/*
 * Runs a product page that hooks up the top-section view for the current platform while the page
 * is visible, and unhooks it when the page goes away, so the two calls stay paired. List scroll
 * offsets go to the iOS top section once the view model has a top view.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductView : BaseContentPage<ProductViewModel>
    {
        public ProductView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Any platform other than Android takes the iOS branch.
            if (Device.RuntimePlatform == Device.Android)
            {
                AndroidTopSectionView.AttachListeners();
            }
            else
            {
                iOSTopSectionView.AttachListeners();
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                AndroidTopSectionView.DetachListeners();
            }
            else
            {
                iOSTopSectionView.DetachListeners();
            }

            base.OnDisappearing();
        }

        void ListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Scroll events that arrive before a view model or top view exists are dropped.
            if (ViewModel?.TopView == null)
            {
                return;
            }

            // The vertical offset goes to the iOS top section on every platform.
            iOSTopSectionView.OnScroll(e.ScrollY);
        }
    }
}
