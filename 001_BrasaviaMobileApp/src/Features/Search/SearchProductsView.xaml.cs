/*
 * Sets up and runs a search page on which the typeahead and search-result lists share one template
 * selector, and the recent-search and suggestion layouts use the same button template. While the
 * page is shown, the search control's listeners are attached and Android resizes the window around
 * the soft keyboard. When focus is gained, both lists subscribe to scroll events. The first real
 * vertical scroll then asks the view model to close the keyboard and unsubscribes, and a one-slot
 * semaphore keeps that work to a single handler at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Search.Message;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search
{
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        /// <summary>
        /// Set and cleared by OnFocusChanged, and cleared again once a scroll has closed the
        /// keyboard.
        /// </summary>
        private bool _keyboardIsOpen;
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);

        public SearchProductsView()
        {
            InitializeComponent();

            // Rows and recent-search buttons are built by the other parts of the class.
            var itemTemplate = new SearchResultItemTemplateSelector
            {
                ProductTemplate = new DataTemplate(LoadProductItemTemplate),
                CategoryTemplate = new DataTemplate(() => ((ViewCell)CreateCategoryResultCell()).View),
                HeaderTemplate = (DataTemplate)Resources["HeaderTemplate"]
            };
            TypeaheadCollectionViewInstance.ItemTemplate = itemTemplate;
            SearchCollectionViewInstance.ItemTemplate = itemTemplate;
            BindableLayout.SetItemTemplate(RecentSearchesLayout, CreateRecentSearchTemplate());
            BindableLayout.SetItemTemplate(SuggestionsLayout, CreateRecentSearchTemplate());
        }

        protected override void OnAppearing()
        {
            SearchControl.AttachListeners();

            // Resize shrinks the window above the soft keyboard while this page is visible.
            if (Device.RuntimePlatform == Device.Android)
            {
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            SearchControl.DetachListeners();

            if (Device.RuntimePlatform == Device.Android)
            {
                // Switches back to Pan once the page is no longer shown.
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Pan);
            }

            base.OnDisappearing();
        }

        private void Button_OnClicked(object sender, EventArgs e)
        {
            // Clicks from non-buttons and buttons whose text is null or empty are ignored.
            if (!(sender is Button button)) return;
            var text = button.Text;
            if (string.IsNullOrEmpty(text)) return;
            Messenger.Default.Send(new ForceSearchTextMessage(text, this));
        }

        private void OnFocusChanged(object sender, FocusEventArgs e)
        {
            // Scroll handlers exist only while focused, so scrolling has no effect once focus is
            // lost.
            if (e.IsFocused)
            {
                _keyboardIsOpen = true;
                TypeaheadCollectionViewInstance.Scrolled += OnCollectionScrolled;
                SearchCollectionViewInstance.Scrolled += OnCollectionScrolled;
            }
            else
            {
                _keyboardIsOpen = false;
                TypeaheadCollectionViewInstance.Scrolled -= OnCollectionScrolled;
                SearchCollectionViewInstance.Scrolled -= OnCollectionScrolled;
            }
        }

        private async void OnCollectionScrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // A zero vertical delta, such as a purely horizontal scroll, never closes the
            // keyboard.
            if (e.VerticalDelta == 0)
            {
                return;
            }
            
            // Events arriving while another handler holds the semaphore are dropped rather than
            // queued.
            if (_semaphoreSlim.CurrentCount == 0)
            {
                return;
            }
            
            try
            {
                await _semaphoreSlim.WaitAsync().ConfigureAwait(false);

                // Checked again after acquiring, since a handler that ran first may already have
                // closed the keyboard.
                if (!_keyboardIsOpen)
                {
                    return;
                }

                ViewModel?.CloseKeyboard();

                _keyboardIsOpen = false;

                // Scrolling stays inert until the next focus subscribes the handlers again.
                TypeaheadCollectionViewInstance.Scrolled -= OnCollectionScrolled;
                SearchCollectionViewInstance.Scrolled -= OnCollectionScrolled;
            }
            finally
            {
                // Runs on every path, including the early return above, so the slot is always
                // freed.
                _semaphoreSlim.Release();
            }
        }
    }
}
