/*
 * Hosts the checkout payment page in a web view that is rebuilt on demand. While the page is
 * visible, an InitializeCheckoutMessage builds a fresh CustomWebView on the UI thread, bound to
 * the view model's CheckoutHtml and CheckoutUrl. Each navigation is checked against view model
 * predicates to decide whether to open a launcher or browser, or to advance to the next step. The
 * back button walks web history first, then reloads the web view or leaves the page.
 */
using System;

using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Checkout.Messages;

using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    using Brasavia.Mobile.App.Common.Controls.Navigation;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutOverviewAndPayView : BaseContentPage<CheckoutOverviewAndPayViewModel>
    {
        private Common.Controls.CustomWebView _webView;

        public CheckoutOverviewAndPayView()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Registered on appear and removed on disappear, so messages are handled only while
            // the page is visible.
            Messenger.Default.Register<InitializeCheckoutMessage>(
                this,
                x =>
                    {
                        // The message may arrive off the UI thread, but the web view must be
                        // created on it.
                        ViewModelLocator.Dispatcher.RunOnUiThread(InitWebView);
                    });

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            Messenger.Default.Unregister<InitializeCheckoutMessage>(this);

            base.OnDisappearing();
        }

        private void InitWebView()
        {
            if (this._webView != null)
            {
                // Detaches the old view so it no longer drives navigation after it is replaced.
                this._webView.Navigating -= this.WebView_Navigating;
            }

            this._webView = new Common.Controls.CustomWebView();
            this._webView.SetBinding(Common.Controls.CustomWebView.HtmlProperty, nameof(CheckoutOverviewAndPayViewModel.CheckoutHtml));
            this._webView.SetBinding(Common.Controls.CustomWebView.UrlProperty, nameof(CheckoutOverviewAndPayViewModel.CheckoutUrl));
            this._webView.Navigating += this.WebView_Navigating;

            this.WebViewContainer.Content = this._webView;
        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The checks run in order and the first match wins: launcher, then browser, then
            // success.
            if (this.ViewModel != null)
            {
                if (this.ViewModel.ShouldOpenUrlInLauncher(e.Url))
                {
                    e.Cancel = true;

                    await App.OpenLauncherAsync(e.Url);
                }
                else if (this.ViewModel.ShouldOpenUrlInBrowser(e.Url))
                {
                    e.Cancel = true;

                    await App.OpenBrowserAsync(e.Url);
                }
                else if (this.ViewModel.IsSuccessfulUrl(e.Url))
                {
                    e.Cancel = true;

                    // The success URL goes to the next step instead of loading in the page.
                    this.ViewModel.NextStepCommand.Execute(e.Url);
                }
            }
        }

        private async void BackButton_Tapped(object sender, EventArgs e)
        {
            if (this._webView == null)
            {
                // With no web view yet, the page is left only while the model is still loading;
                // otherwise the tap does nothing.
                if (this.ViewModel.IsBusy && !this.ViewModel.IsLoaded)
                {
                    await NavigationHelper.NavigateBackAsync(true);
                }

                return;
            }

            if (this._webView.CanGoBack)
            {
                this._webView.GoBack();
            }
            else
            {
                // At the start of history and still on the bound URL, the page is left; otherwise
                // a new web view reloads the bound content.
                if (this._webView.CurrentUrl == this._webView.Url)
                {
                    await NavigationHelper.NavigateBackAsync(true);
                }
                else
                {
                    this.InitWebView();
                }
            }
        }
    }
}
