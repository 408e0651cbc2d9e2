/*
 * Drives the checkout payment step. A CheckoutContext is restored from cached navigation JSON. On
 * refresh, the checkout HTML (with a viewport meta tag put in front) and the base URL are
 * published as bindable properties, and an InitializeCheckoutMessage carrying this view model is
 * sent. The three URL predicates classify a navigated URL as the success page, a browser link or a
 * launcher link. UseNavigationCache must supply a context before RefreshAsync does any work, and
 * back navigation is always blocked.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Messages;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Features.Checkout
{
    public class CheckoutOverviewAndPayViewModel : PageBaseViewModel
    {
        private readonly IArticleService _articleService;
        private readonly IStockService _stockService;
        private readonly IWishListService _wishListService;
        private readonly ICheckoutService _checkoutService;
        /// <summary>
        /// Set only by UseNavigationCache. While null, RefreshAsync does nothing and every
        /// predicate except ShouldOpenUrlInLauncher returns false.
        /// </summary>
        private CheckoutContext _context;

        private string _checkoutHtml;
        private string _checkoutUrl;
        private TapCommand<string> _nextStepCommand;

        public CheckoutOverviewAndPayViewModel(
            IArticleService articleService,
            IStockService stockService,
            IWishListService wishListService,
            ICheckoutService checkoutService)
        {
            _articleService = articleService;
            _stockService = stockService;
            _wishListService = wishListService;
            _checkoutService = checkoutService;

            Title = AppResources.Common_Payment;
        }

        public string CheckoutHtml
        {
            get => _checkoutHtml;
            set => Set(ref _checkoutHtml, value);
        }

        public string CheckoutUrl
        {
            get => _checkoutUrl;
            set => Set(ref _checkoutUrl, value);
        }

        /// <summary>
        /// Created once on first access. The url argument is ignored, and navigation runs on the UI
        /// thread with whatever context is current at tap time.
        /// </summary>
        public TapCommand<string> NextStepCommand =>
            _nextStepCommand ?? (_nextStepCommand = new TapCommand<string>(url => { Dispatcher.RunOnUiThread(async () => { await NavigationHelper.NavigateToCheckoutConfirmationPageAsync(_context); }); }, false));

        public bool IsSuccessfulUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;

            // This is an exact, case-sensitive comparison, so the same address with an added query
            // string or trailing slash is not treated as success.
            var confirmationUrl = _context?.CheckoutData?.MerchantConfirmationUrl;

            return confirmationUrl == url;
        }

        public bool ShouldOpenUrlInBrowser(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;

            // Matches against the dictionary's values, not its keys. "== true" turns a null from
            // any link of the conditional chain into false.
            return _context?.CheckoutData?.HtmlUrls?.ContainsValue(url) == true;
        }

        public bool ShouldOpenUrlInLauncher(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;

            // The comparison is case-sensitive, so "MAILTO:a@b" returns false.
            return url.StartsWith("mailto:") ||
                   url.StartsWith("tel:");
        }

        protected override Task GoBackAsync(bool animate)
        {
            // when webview has completed the checkout process and
            // user navigates back, cart will be empty, so we should
            // not allow to go back.
            return Task.CompletedTask;
        }

        protected override void UseNavigationCache(string cachedModelJson)
        {
            if (string.IsNullOrWhiteSpace(cachedModelJson)) return;

            // The JSON text "null" deserializes to null and reaches the throw. Whitespace-only
            // input has already returned without touching an existing context.
            var context = JsonConvert.DeserializeObject<CheckoutContext>(cachedModelJson);

            if (context != null)
                _context = context;
            else
                throw new Exception("Checkout data is null.");
        }

        protected override void WhenEnter()
        {
            // Refresh runs only while IsLoaded is false, so re-entering a loaded page keeps its
            // current checkout content.
            if (!IsLoaded)
                Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            if (_context?.CheckoutData == null) return;

            // Values are computed before dispatching, so the UI-thread lambda only assigns the
            // bound properties.
            var checkoutUrl = _context?.CheckoutData?.CheckoutWebAppBaseUrl;
            var checkoutHtml = AppendViewportSettings(_context?.CheckoutData?.CheckoutHtml);

            Dispatcher.RunOnUiThread(() =>
            {
                CheckoutUrl = checkoutUrl;
                CheckoutHtml = checkoutHtml;
            });

            Messenger.Default.Send(new InitializeCheckoutMessage(this));
        }

        private string AppendViewportSettings(string htmlContent)
        {
            // Empty content yields null rather than a page holding only the meta tag. Otherwise
            // "<html>…" becomes "<meta name=\"viewport\" …><html>…", which fixes the width to the
            // device and disables zooming.
            if (string.IsNullOrWhiteSpace(htmlContent)) return null;

            const string viewportText = "<meta name=\"viewport\" content=\"width=device-width,initial-scale=1,maximum-scale=1,user-scalable=no\">";
            return $"{viewportText}{htmlContent}";
        }
    }
}
