/*
 * Sets up the store list page: the map is sized to half the screen height, the scrollable locked
 * control starts at that height, and the toolbar shows only during onboarding. The search
 * listeners and the focus-message handler are registered on appearing and removed on disappearing.
 * After each size allocation, the list's bottom padding is recomputed from its first-seen value.
 */
using Brasavia.Mobile.App.Common.Controls.Search.Message;
using Brasavia.Mobile.App.Features.AppShell;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Store
{
    public partial class StoreListView
    {
        /// <summary>
        /// Bottom padding recorded before any change, so repeated size allocations add to this base
        /// instead of compounding.
        /// </summary>
        private double? _baseBottomPadding;

        public StoreListView()
        {
            InitializeComponent();

            var halfWindow = AppSizesHelper.ScreenHeight / 2;
            var mapHeight = halfWindow;
            const string iOS = "iOS";
            if (Device.RuntimePlatform == iOS)
            {
                // On iOS the map also gains the safe-area and navigation-bar height, added twice.
                mapHeight += AppSizesHelper.SafeAreaTopAndNavigationBar + AppSizesHelper.SafeAreaTopAndNavigationBar;
            }

            MapControl.HeightRequest = mapHeight;

            LockedControlInstance.TopHeight = halfWindow;

            ToolbarItems.Clear();
            ToolBarInstance.IsVisible = App.AppShell.InBoarding;
        }

        protected override void OnAppearing()
        {
            SearchBox.AttachListeners();
            // Only a message with SetFocus true scrolls the locked control to the top, on the UI
            // thread.
            Messenger.Default.Register<ChangeSearchFocusMessage>(this, (x) =>
            {
                ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                {
                    if (x.SetFocus)
                    {
                        await LockedControlInstance.ScrollToTopAsync();
                    }
                });
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            Messenger.Default.Unregister<ChangeSearchFocusMessage>(this);
            SearchBox.DetachListeners();
            base.OnDisappearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (LockedControlInstance.BodyContent.Parent is Layout layout && layout.Padding.Top > 0)
            {
                if (_baseBottomPadding == null)
                {
                    _baseBottomPadding = StoresListContainer.Padding.Bottom;
                }
                // For example, a base of 10 and a layout top padding of 20 give 10 + 20 + 99 =
                // 129.
                var targetBottom = _baseBottomPadding.Value + layout.Padding.Top + 78 + 30 - 9;
                // Assigning only when the value differs avoids setting the same padding on every
                // allocation.
                if (StoresListContainer.Padding.Bottom != targetBottom)
                {
                    var newPaddings = new Thickness(
                        StoresListContainer.Padding.Left,
                        StoresListContainer.Padding.Top,
                        StoresListContainer.Padding.Right,
                        targetBottom);
                    StoresListContainer.Padding = newPaddings;
                }
            }
        }
    }
}
