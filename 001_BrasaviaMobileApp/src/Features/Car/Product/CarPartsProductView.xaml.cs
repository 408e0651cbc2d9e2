/*
 * Code-behind for a car parts product page that ties a platform-specific top section to the page
 * lifecycle. It attaches the section's listeners when the page appears and detaches them when it
 * disappears, picking the section by runtime platform. List scroll offsets go to the iOS section
 * once the view model has a top view.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsProductView: BaseContentPage<CarPartsProductViewModel>
    {
        public CarPartsProductView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Any platform other than Android uses the iOS section.
            if (Device.RuntimePlatform == Device.Android)
            {
                this.AndroidTopSectionView.AttachListeners();
            }
            else
            {
                this.iOSTopSectionView.AttachListeners();
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // The same platform check as on appearing, so the detached section is the one that was
            // attached.
            if (Device.RuntimePlatform == Device.Android)
            {
                this.AndroidTopSectionView.DetachListeners();
            }
            else
            {
                this.iOSTopSectionView.DetachListeners();
            }
            base.OnDisappearing();
        }

        void ListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Scroll events are ignored while the view model or its TopView is null.
            if (ViewModel?.TopView == null)
            {
                return;
            }

            var scrollY = e.ScrollY;
            // The vertical offset goes to the iOS section only.
            this.iOSTopSectionView.OnScroll(scrollY);
        }
    }
}
