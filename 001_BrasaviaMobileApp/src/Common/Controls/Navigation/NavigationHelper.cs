/*
 * Builds the Xamarin.Forms Shell route names, registers them against page types, and performs
 * navigation and back navigation. Each Navigate method composes a route plus query string; objects
 * that can't travel in a query are JSON-serialized into the shell's CacheBetweenNavigation under a
 * new GUID key, passed as cachekey, and read once with GetAndDeleteFromNavigationCache. Route
 * navigation goes through DoNavigationAsync, which first asks the app content service whether the
 * route is limited for the selected market and language, may show an alert, and only then calls
 * GoToAsync on the UI thread. Back navigation pops the current shell item's stack directly and
 * disables animation on Android. RegisterRoutes must run before any relative route is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common.Controls.Car;
using Brasavia.Mobile.App.Common.Scan;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Car.Find;
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Checkout;
using Brasavia.Mobile.App.Features.Checkout.Popup;
using Brasavia.Mobile.App.Features.Checkout.Sections;
using Brasavia.Mobile.App.Features.Discover;
using Brasavia.Mobile.App.Features.Discover.ProductList;
using Brasavia.Mobile.App.Features.Find;
using Brasavia.Mobile.App.Features.Lists;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Sections;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Profile.Pages;
using Brasavia.Mobile.App.Features.Profile.Pages.Cars;
using Brasavia.Mobile.App.Features.Profile.Pages.EditProfile;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders;
using Brasavia.Mobile.App.Features.Profile.Pages.Receipts;
using Brasavia.Mobile.App.Features.Search;
using Brasavia.Mobile.App.Features.Search.Scan;
using Brasavia.Mobile.App.Features.Startup;
using Brasavia.Mobile.App.Features.Store;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
    public static class NavigationHelper
    {
        /// <summary>
        /// Appended to a base name to form shell item and tab route names, so "home" becomes
        /// "home_shelltab" and "main" becomes "main_shellitem".
        /// </summary>
        private static readonly string _shellItemSuffix = "_shellitem";
        private static readonly string _shellTabSuffix = "_shelltab";

        #region Boarding url's

        /// <summary>
        /// Static field initializers run in declaration order, so these two work only because the
        /// suffix fields are declared above them; moved higher, the suffix would still be null and
        /// interpolation would give just "splashScreen".
        /// </summary>
        public static readonly string SplashScreenShellItemUrl = $"splashScreen{_shellItemSuffix}";
        public static readonly string BoardingShellItemUrl = $"firsttime{_shellItemSuffix}";

        #endregion Boarding url's

        #region Main Url's

        /// <summary>
        /// Expression-bodied properties are recomputed on each read, so unlike the readonly fields
        /// they don't depend on declaration order.
        /// </summary>
        public static string MainShellItemUrl => "main" + _shellItemSuffix;
        public static string HomeUrl => "home";
        public static string HomeTabUrl => HomeUrl + _shellTabSuffix;
        /// <summary>
        /// The "///" prefix makes an absolute Shell route, here "///home_shelltab", so navigation
        /// goes to the home tab itself rather than pushing a page onto the current stack.
        /// </summary>
        public static string HomeTabFullUrl => "///" + HomeTabUrl;
        public static string DiscoverUrl => "discover";
        public static string DiscoverTabUrl => DiscoverUrl + _shellTabSuffix;
        public static string FindUrl => "find";
        public static string FindTabUrl => FindUrl + _shellTabSuffix;
        public static string WishListsUrl => "wishlists";
        public static string WishListsTabUrl => WishListsUrl + _shellTabSuffix;
        public static string CartUrl => "cart";
        public static string CartTabUrl => CartUrl + _shellTabSuffix;
        public static string ProfileUrl => "profile";
        public static string ProfileTabUrl => ProfileUrl + _shellTabSuffix;

        /// <summary>
        /// Evaluates to "///main_shellitem/wishlists_shelltab", an absolute route naming both the
        /// shell item and the tab.
        /// </summary>
        public static string WishListsFullsUrl => "///" + MainShellItemUrl + "/" + WishListsTabUrl;
        private static string WishListUrl => "wishlist";

        #endregion Main Url's

        #region Start Url's

        public static string SelectMarketUrl => "selectmarket";
        public static string CreateAccountUrl => "createaccount";

        #endregion Start Url's

        #region Profile Url's

        /// <summary>
        /// A readonly field, so it is computed once at type initialization as
        /// "profile_shelltab/profile"; this relies on _shellTabSuffix being declared and
        /// initialized earlier in the class.
        /// </summary>
        private static readonly string FullProfilePath = ProfileTabUrl + "/" + ProfileUrl;

        /// <summary>
        /// Each profile page route is a multi-segment path under the profile tab, e.g.
        /// "profile_shelltab/profile/editprofile", and RegisterRoutes registers these full paths.
        /// </summary>
        public static string EditProfileUrl => FullProfilePath + "/editprofile";
        public static string HomeSettingsUrl => FullProfilePath + "/homesettings";
        public static string NotificationUrl => FullProfilePath + "/notification";
        public static string SubscribeToNewsletterUrl => FullProfilePath + "/newsletter";
        public static string FeedbackUrl => FullProfilePath + "/feedback";
        public static string CommonQuestionsUrl => FullProfilePath + "/commonquestions";

        /// <summary>
        /// Receipts are registered under the short "receipts" route; this full form gives
        /// "profile_shelltab/profile/receipts" for callers that need the complete path.
        /// </summary>
        public static string ReceiptsFullUrl => FullProfilePath + "/" + ReceiptsUrl;
        public static string ReceiptsUrl => "receipts";

        /// <summary>
        /// Gives "profile_shelltab/profile/receipts/receipt", while NavigateReceiptPageAsync uses
        /// the short ReceiptUrl.
        /// </summary>
        private static string ReceiptFullUrl => ReceiptsFullUrl + "/" + ReceiptUrl;
        private static string ReceiptUrl => "receipt";

        public static string CarsFullUrl => FullProfilePath + "/" + CarsUrl;
        public static string CarsUrl => "cars";

        /// <summary>
        /// Gives "profile_shelltab/profile/cars/car", while RegisterRoutes and
        /// NavigateToCarPageAsync use the short "car".
        /// </summary>
        private static string CarFullUrl => CarsFullUrl + "/car";
        public static string CarUrl => "car";

        /// <summary>
        /// Unlike receipts and cars, orders use the full profile path both for registration and for
        /// navigation; OrderUrl is "profile_shelltab/profile/orders/order".
        /// </summary>
        public static string OrdersUrl => FullProfilePath + "/orders";
        public static string OrderUrl => OrdersUrl + "/order";

        public static string AddCardUrl => "addcard";
        public static string AddReceiptUrl => "addreceipt";

        public static string CreateStoreBoxAccountUrl => "storeboxaccount";
        public static string ConnectStoreBoxAccountUrl => "connectstoreboxaccount";
        public static string CreateStoreBoxAccountValidationUrl => "storeboxaccountvalidation";

        #endregion Profile Url's

        #region Store Url's

        private static string StoreListUrl => "storelist";
        public static string SelectStoreUrl => "selectstore";
        public static string MyStoreUrl => "mystore";

        #endregion Store Url's

        #region Login and sign in Url's

        public static string BoardingUrl => "boarding";
        private static string SignInUrl => "signin";

        #endregion Login and sign in Url's

        #region Scan Url's

        public static string SignUpUrl => "signup";
        public static string GlobalScanUrl => "scan";
        private static string GlobalGenericScanUrl => "genericscan";

        #endregion Scan Url's

        #region Global Url's

        public static string GlobalSearchUrl => "search";
        private static string ProductList => "productlist";
        private static string GlobalProductUrl => "product";
        private static string GlobalProductsUrl => "products";
        private static string GlobalSimpleProductListUrl => "simpleproductlist";

        #endregion Global Url's

        #region Lorderen Url's

        /// <summary>
        /// The find, service and category routes all open the same page type; the service and
        /// category routes are sub-paths "carfind/carservice" and "carfind/sub", and the query
        /// parameters their Navigate methods send differ.
        /// </summary>
        private static string LorderenFindUrl => "carfind";
        private static string LorderenServiceUrl => LorderenFindUrl + "/carservice";
        private static string LorderenCategoryUrl => LorderenFindUrl + "/sub";
        private static string LorderenProductList => "carproductlist";
        private static string LorderenProductUrl => "carproduct";
        private static string LorderenCarInfoUrl => "carinfo";
        public static string LorderenSelectCarUrl => "selectcar";

        #endregion Lorderen Url's

        #region Other Urls

        /// <summary>
        /// The "//" prefix gives the root route "//main_shellitem".
        /// </summary>
        public static string MainUrlFullsUrl => "//" + MainShellItemUrl;
        /// <summary>
        /// Carries its query in the route string, so callers get "addcard?wizard=true".
        /// </summary>
        public static string AddCardInWizardPath => AddCardUrl + "?wizard=true";
        private static string DiscoverProductListUrl => "discoverproductlist";

        /// <summary>
        /// The id is the discount key constant from DiscoverService, read each time the property is
        /// accessed.
        /// </summary>
        public static string DiscoverMyBrasaviaProductListUrl =>
            DiscoverProductListUrl + "?id=" + DiscoverService.DiscoverMyBrasaviaDiscountKey;

        #endregion Other Urls

        #region Edit profile Url's

        private static string EditProfileFormViewUrl => "editprofileform";

        /// <summary>
        /// The form type value comes from the public static fields at the end of the class; as a
        /// property this is evaluated at read time, so it reflects whatever those mutable fields
        /// hold then, e.g. "editprofileform?formtype=name".
        /// </summary>
        public static string EditProfileFormNameViewUrl =>
            EditProfileFormViewUrl + "?formtype=" + EditProfileFormTypeNameParameter;

        public static string EditProfileFormEmailViewUrl =>
            EditProfileFormViewUrl + "?formtype=" + EditProfileFormTypeEmailParameter;

        public static string EditProfileFormPhoneViewUrl =>
            EditProfileFormViewUrl + "?formtype=" + EditProfileFormTypePhoneParameter;

        public static string EditProfileFormZipCodeViewUrl =>
            EditProfileFormViewUrl + "?formtype=" + EditProfileFormTypeZipCodeParameter;

        #endregion Edit profile Url's

        #region LoginToViewDiscountCode Url's

        public static string LoginToViewDiscountCodeUrl => "logintoviewdiscountcode";

        #endregion LoginToViewDiscountCode Url's

        #region Checkout Url's

        public static string CheckoutUrl => "checkout";

        public static string CheckoutOverviewAndPayUrl => "checkoutoverviewandpay";

        public static string CheckoutConfirmationUrl => "checkoutconfirmation";

        #endregion Checkout Url's

        /// <summary>
        /// Boarding routes are kept separate so they can be added and later removed with
        /// UnRegisterBoardingRoutes, independent of the main route set.
        /// </summary>
        public static void RegisterBoardingRoutes()
        {
            Routing.RegisterRoute(BoardingUrl, typeof(BoardingView));
            Routing.RegisterRoute(SignUpUrl, typeof(SignUpView));
        }

        public static void UnRegisterBoardingRoutes()
        {
            Routing.UnRegisterRoute(BoardingUrl);
            Routing.UnRegisterRoute(SignUpUrl);
        }

        /// <summary>
        /// Maps each relative route to its page type so GoToAsync can resolve relative routes;
        /// Navigate methods that use these routes depend on this having been called first.
        /// </summary>
        public static void RegisterRoutes()
        {
            Routing.RegisterRoute(SignInUrl, typeof(SignInView));
            Routing.RegisterRoute(CreateAccountUrl, typeof(CreateAccountView));

            Routing.RegisterRoute(MyStoreUrl, typeof(MyStoreView));

            Routing.RegisterRoute(GlobalScanUrl, typeof(ScanView));
            Routing.RegisterRoute(GlobalGenericScanUrl, typeof(GenericScanView));


            // Two route names open the same product list page type; NavigateToProductListsAsync
            // uses one and NavigateToGlobalProductListPageAsync the other, both passing id and
            // title.
            Routing.RegisterRoute(ProductList, typeof(ProductListView));
            Routing.RegisterRoute(GlobalProductsUrl, typeof(ProductListView));
            Routing.RegisterRoute(GlobalSimpleProductListUrl, typeof(SimpleProductListView));
            Routing.RegisterRoute(GlobalProductUrl, typeof(ProductView));

            Routing.RegisterRoute(GlobalSearchUrl, typeof(SearchProductsView));

            Routing.RegisterRoute(LorderenSelectCarUrl, typeof(CarSelectorView));
            // Three routes share the car parts find page; NavigateToLorderenServicePageAsync adds
            // serviceview=true and NavigateToLorderenCategoryPageAsync adds categoryid, while the
            // plain find route sends only the cache key.
            Routing.RegisterRoute(LorderenFindUrl, typeof(CarPartsFindView));
            Routing.RegisterRoute(LorderenServiceUrl, typeof(CarPartsFindView));
            Routing.RegisterRoute(LorderenCategoryUrl, typeof(CarPartsFindView));
            Routing.RegisterRoute(LorderenProductList, typeof(CarPartsProductListView));
            Routing.RegisterRoute(LorderenCarInfoUrl, typeof(CarInfoView));
            Routing.RegisterRoute(LorderenProductUrl, typeof(CarPartsProductView));


            Routing.RegisterRoute(SelectStoreUrl, typeof(SelectStoreView));
            Routing.RegisterRoute(StoreListUrl, typeof(StoreListView));


            // Receipts are registered by short name while orders are registered by their full
            // profile-tab paths.
            Routing.RegisterRoute(ReceiptsUrl, typeof(ReceiptsView));
            Routing.RegisterRoute(ReceiptUrl, typeof(ReceiptView));
            Routing.RegisterRoute(OrdersUrl, typeof(OrdersView));
            Routing.RegisterRoute(OrderUrl, typeof(OrderView));

            Routing.RegisterRoute(CarsUrl, typeof(CarsView));
            Routing.RegisterRoute(CarUrl, typeof(CarView));
            // These profile settings routes are registered by their full
            // "profile_shelltab/profile/..." paths.
            Routing.RegisterRoute(HomeSettingsUrl, typeof(HomeSettingsView));
            Routing.RegisterRoute(EditProfileUrl, typeof(EditProfileView));
            Routing.RegisterRoute(NotificationUrl, typeof(NotificationSettingsView));
            Routing.RegisterRoute(SubscribeToNewsletterUrl, typeof(SubscribeToNewsletterView));
            Routing.RegisterRoute(FeedbackUrl, typeof(FeedBackView));
            Routing.RegisterRoute(CommonQuestionsUrl, typeof(CommonQuestionsView));

            Routing.RegisterRoute(WishListUrl, typeof(WishListView));

            Routing.RegisterRoute(AddCardUrl, typeof(AddCardView));
            Routing.RegisterRoute(AddReceiptUrl, typeof(AddReceiptView));

            Routing.RegisterRoute(CreateStoreBoxAccountUrl, typeof(CreateStoreboxAccountView));
            Routing.RegisterRoute(ConnectStoreBoxAccountUrl, typeof(ConnectStoreboxAccountView));
            Routing.RegisterRoute(CreateStoreBoxAccountValidationUrl, typeof(CreateStoreboxAccountValidationView));


            Routing.RegisterRoute(DiscoverUrl, typeof(DiscoverView));
            Routing.RegisterRoute(DiscoverProductListUrl, typeof(DiscoverProductListView));

            Routing.RegisterRoute(EditProfileFormViewUrl, typeof(EditProfileFormView));

            Routing.RegisterRoute(LoginToViewDiscountCodeUrl, typeof(LoginToViewDiscountCodeView));

            Routing.RegisterRoute(CheckoutUrl, typeof(CheckoutView));
            Routing.RegisterRoute(CheckoutOverviewAndPayUrl, typeof(CheckoutOverviewAndPayView));
            Routing.RegisterRoute(CheckoutConfirmationUrl, typeof(CheckoutConfirmationView));

            Routing.RegisterRoute(CartUrl, typeof(CartView));
        }

        /// <summary>
        /// Uses the absolute home tab route, so it goes to the home tab from anywhere in the shell.
        /// </summary>
        public static Task NavigateToHomeAsync()
            => DoNavigationAsync(HomeTabFullUrl);

        /// <summary>
        /// The id and title are appended without escaping, so they are sent exactly as given.
        /// </summary>
        public static Task NavigateToDiscoverProductListsAsync(string id, string title) =>
            DoNavigationAsync(DiscoverProductListUrl + "?id=" + id + "&title=" + title);

        public static Task NavigateToProductListsAsync(string id, string title) =>
            DoNavigationAsync(ProductList + "?id=" + id + "&title=" + title);

        /// <summary>
        /// The nullable Guid is JSON-serialized into the cache: a value becomes a quoted GUID
        /// string and null becomes the text null.
        /// </summary>
        public static Task NavigateToWishListAsync(Guid? wishListId, string title)
        {
            var key = AddToNavigationCache(wishListId);

            // Only the title is escaped, with null turned into an empty string first; "My list" is
            // sent as "My%20list".
            return DoNavigationAsync(WishListUrl + "?cachekey=" + key + "&title=" + Uri.EscapeDataString(title ?? string.Empty));
        }

        /// <summary>
        /// bool.ToString produces "True" or "False" in the query; animation is turned off only on
        /// Android.
        /// </summary>
        public static Task NavigateToStoreListAsync(bool useLocation) =>
            DoNavigationAsync(StoreListUrl + "?uselocation=" + useLocation, Device.RuntimePlatform != "Android");

        /// <summary>
        /// Both sign-in entries open the same page and differ only in the createaccount flag.
        /// </summary>
        public static Task CreateAccountAsync() => DoNavigationAsync(SignInUrl + "?createaccount=true");

        public static Task LogInAsync() => DoNavigationAsync(SignInUrl + "?createaccount=false");

        public static Task NavigateToAsync(string navigationUrl, bool animate = true) =>
            DoNavigationAsync(navigationUrl, animate);

        /// <summary>
        /// Always navigates without animation; the cache key here is supplied by the caller, not
        /// generated.
        /// </summary>
        public static Task NavigateToGenericScanAsync(string title, string cacheKeyToUse) =>
            DoNavigationAsync(GlobalGenericScanUrl + "?title=" + title + "&cacheKeyToUse=" + cacheKeyToUse, false);

        /// <summary>
        /// With the defaults the query reads
        /// "product?cachekey=&lt;guid&gt;&amp;preset=True&amp;productId=0", the model travelling
        /// through the cache and the other two values in the query.
        /// </summary>
        public static Task NavigateToProductPageAsync(ProductModel model, bool preset = true, int productId = 0)
        {
            var key = AddToNavigationCache(model);

            return DoNavigationAsync(GlobalProductUrl + "?cachekey=" + key + "&preset=" + preset +
                                     "&productId=" + productId);
        }

        public static Task NavigateToGlobalProductListPageAsync(string categoryId, string title) =>
            DoNavigationAsync(GlobalProductsUrl + "?id=" + categoryId + "&title=" + title);

        /// <summary>
        /// This overload and the next share one route; hasarticles=true tells the page that the
        /// cached JSON holds articles, false that it holds products.
        /// </summary>
        public static Task NavigateToGlobalSimpleProductListAsync(List<ArticleModel> articles, string title)
        {
            var key = AddToNavigationCache(articles);

            return DoNavigationAsync(GlobalSimpleProductListUrl + "?hasarticles=true" + "&title=" + title + "&cachekey=" +
                                     key);
        }

        public static Task NavigateToGlobalSimpleProductListAsync(List<ProductModel> products, string title)
        {
            var key = AddToNavigationCache(products);

            return DoNavigationAsync(GlobalSimpleProductListUrl + "?hasarticles=false" + "&title=" + title +
                                     "&cachekey=" + key);
        }

        public static Task NavigateToLorderenFindPageAsync(LorderenContext lorderenContext)
        {
            var key = AddToNavigationCache(lorderenContext);

            return DoNavigationAsync(LorderenFindUrl + "?cachekey=" + key);
        }

        public static Task NavigateToLorderenServicePageAsync(LorderenContext lorderenContext)
        {
            var key = AddToNavigationCache(lorderenContext);

            return DoNavigationAsync(LorderenServiceUrl + "?serviceview=true&cachekey=" + key);
        }

        public static Task NavigateToLorderenCategoryPageAsync(string categoryId, LorderenContext lorderenContext)
        {
            var key = AddToNavigationCache(lorderenContext);

            return DoNavigationAsync(LorderenCategoryUrl + "?categoryid=" + categoryId + "&cachekey=" + key);
        }

        /// <summary>
        /// Stores two separate cache entries, passed as cachekey and cachekey2, so the page can
        /// read the extended car info and the car item independently.
        /// </summary>
        public static Task NavigateToLorderenCarInfoPageAsync(ExtendedCarInfoModel extendedCarDto, CarItem carItem,
            string title)
        {
            var key = AddToNavigationCache(extendedCarDto);
            var key2 = AddToNavigationCache(carItem);

            return DoNavigationAsync(LorderenCarInfoUrl + "?title=" + title + "&cachekey=" + key + "&cachekey2=" + key2);
        }

        public static Task NavigateToCarPageAsync(CarItem car)
        {
            var key = AddToNavigationCache(car);

            return DoNavigationAsync(CarUrl + "?cachekey=" + key);
        }

        public static Task NavigateToLorderenProductListPageAsync(LorderenContext lorderenContext, string title, string categoryId,
            string categoryName)
        {
            var key = AddToNavigationCache(lorderenContext);

            return DoNavigationAsync(LorderenProductList + "?title=" + title + "&id=" + categoryId + "&categoryname=" +
                                     categoryName + "&cachekey=" + key);
        }

        public static Task NavigateToLorderenProductPageAsync(LorderenProductModel model, string licensePlateNumber)
        {
            var key = AddToNavigationCache(model);

            return DoNavigationAsync(LorderenProductUrl + "?licenseplatenumber=" + licensePlateNumber + "&cachekey=" + key);
        }

        public static Task NavigateReceiptPageAsync(string receiptId) =>
            DoNavigationAsync(ReceiptUrl + "?receiptId=" + receiptId);

        public static Task NavigateToCreateStoreboxAccountValidationPageAsync(string email) =>
            DoNavigationAsync(CreateStoreBoxAccountValidationUrl + "?email=" + email);

        /// <summary>
        /// Each checkout step passes its model through a new cache entry rather than the query
        /// string.
        /// </summary>
        public static Task NavigateToCheckoutPageAsync(CheckoutListModel checkoutList)
        {
            var key = AddToNavigationCache(checkoutList);

            return DoNavigationAsync(CheckoutUrl + "?cachekey=" + key);
        }

        public static Task NavigateToCheckoutOverviewAndPayPageAsync(CheckoutContext context)
        {
            var key = AddToNavigationCache(context);

            return DoNavigationAsync(CheckoutOverviewAndPayUrl + "?cachekey=" + key);
        }

        public static Task NavigateToCheckoutConfirmationPageAsync(CheckoutContext checkoutContext)
        {
            var key = AddToNavigationCache(checkoutContext);

            // Builds an absolute route into the cart tab,
            // "///cart_shelltab/checkoutconfirmation?cachekey=<guid>", instead of pushing relative
            // to the current page.
            return DoNavigationAsync("///" + CartTabUrl + "/" + CheckoutConfirmationUrl + "?cachekey=" + key);
        }

        public static Task NavigateToOrderPageAsync(string orderToken)
        {
            // The token is JSON-serialized like any model, so a plain string is stored with
            // surrounding quotes, unlike AddStringToNavigationCache which stores text as given.
            var key = AddToNavigationCache(orderToken);

            return DoNavigationAsync(OrderUrl + "?cachekey=" + key);
        }

        /// <summary>
        /// The identity provider name goes into the query unescaped.
        /// </summary>
        public static Task NavigateToCreateAccountPageAsync(string identityProvider)
        {
            return DoNavigationAsync(CreateAccountUrl + "?identityprovider=" + identityProvider);
        }

        /// <summary>
        /// Pops the current shell item's navigation stack directly, without the blockage check used
        /// for forward navigation; on Android the animate argument is ignored.
        /// </summary>
        public static Task NavigateBackAsync(bool animate = true)
        {
            if (Device.RuntimePlatform == "Android")
            {
                animate = false;
            }

            return App.AppShell.CurrentItem.Navigation.PopAsync(animate);
        }

        /// <summary>
        /// The first pop is never animated so only the final transition is visible; on Android the
        /// second pop is unanimated as well.
        /// </summary>
        public static async Task NavigateBackTwoPagesAsync(bool animate = true)
        {
            if (Device.RuntimePlatform == "Android")
            {
                animate = false;
            }

            await App.AppShell.CurrentItem.Navigation.PopAsync(false);
            await App.AppShell.CurrentItem.Navigation.PopAsync(animate).ConfigureAwait(false);
        }

        /// <summary>
        /// pagesToPop must be at least 1 and less than the stack count, since the root page can't
        /// be popped. With 5 pages and pagesToPop 3, the loop removes the page below the top twice,
        /// then PopAsync removes the top, leaving 2 pages.
        /// </summary>
        public static Task SkipBackMultiplePagesAsync(int pagesToPop, bool animate = true)
        {
            var nav = App.AppShell.CurrentItem.Navigation;

            if (pagesToPop < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(pagesToPop), pagesToPop, "Must be >= 1");
            }

            if (pagesToPop >= nav.NavigationStack.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(pagesToPop), pagesToPop,
                    $"Must be less than number of pages on stack ({nav.NavigationStack.Count})");
            }

            // Removing the page just beneath the top leaves the visible page untouched until the
            // final PopAsync, so the user sees a single transition; the post-decrement makes the
            // loop run pagesToPop - 1 times.
            while (pagesToPop-- > 1)
            {
                nav.RemovePage (nav.NavigationStack [nav.NavigationStack.Count - 2]);
            }

            if (Device.RuntimePlatform == "Android")
            {
                animate = false;
            }

            return nav.PopAsync(animate);
        }

        /// <summary>
        /// Delegates to the shell with the cart tab route, without the blockage check.
        /// </summary>
        public static Task PopCartTabToRootAsync(bool animate = true) => App.AppShell.PopTabToRootAsync(CartTabUrl, animate);

        /// <summary>
        /// BlockageAsync is awaited with ConfigureAwait(false), so the continuation may run off the
        /// UI thread; that is why GoToAsync is marshalled through the dispatcher.
        /// </summary>
        private static async Task DoNavigationAsync(string url, bool animate = true)
        {
            var blocked = await BlockageAsync(url).ConfigureAwait(false);

            if (!blocked)
            {
                await ViewModelLocator.Dispatcher.RunOnUiThreadAsync(async () =>
                    await App.AppShell.GoToAsync(url, animate).ConfigureAwait(false));
            }
        }

        /// <summary>
        /// A new GUID per call gives each navigation its own entry; the entry stays in the cache
        /// until GetAndDeleteFromNavigationCache is called with that key.
        /// </summary>
        private static string AddToNavigationCache(object model)
        {
            var key = Guid.NewGuid().ToString();

            AddToNavigationCache(key, model);

            return key;
        }

        private static void AddToNavigationCache(string key, object model)
        {
            // Serialized with Newtonsoft's default settings, so the receiving side gets JSON text,
            // and a null model is stored as the text null.
            var serializedItem = JsonConvert.SerializeObject(model);
            App.AppShell.CacheBetweenNavigation.Add(key, serializedItem);
        }

        /// <summary>
        /// Stores the string as given under a key the caller chooses, with no JSON serialization.
        /// </summary>
        public static void AddStringToNavigationCache(string key, string str)
        {
            App.AppShell.CacheBetweenNavigation.Add(key, str);
        }

        /// <summary>
        /// Reading removes the entry, so a second read with the same key returns an empty string; a
        /// missing key also returns an empty string, never null.
        /// </summary>
        public static string GetAndDeleteFromNavigationCache(string cacheKey)
        {
            var cache = App.AppShell.CacheBetweenNavigation;

            if (cache.ContainsKey(cacheKey))
            {
                var item = cache[cacheKey];
                cache.Remove(cacheKey);
                return item;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true when navigation to the url must be stopped. A TaskCompletionSource is used
        /// because the alert cases finish later in a UI-thread callback; the final await waits
        /// until the user dismisses the alert. The cancellation token reaches only the limitation
        /// lookup.
        /// </summary>
        private static async Task<bool> BlockageAsync(string url, CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                var appLimitation = await ViewModelLocator.AppContentService.GetAppLimitationAsync(url,
                        ViewModelLocator.Settings.SelectedMarket, ViewModelLocator.Settings.SelectedLanguageCode,
                        cancellationToken)
                    .ConfigureAwait(false);

                // No limitation for this url, market and language means navigation proceeds.
                if (appLimitation == null)
                {
                    tcs.SetResult(false);

                    return await tcs.Task;
                }

                if (appLimitation.IsBlocked)
                {
                    // The dispatcher call is not awaited; the result is only set after
                    // DisplayAlert completes, and the await on tcs.Task at the end of the method
                    // holds navigation until then. Empty friendly texts fall back to localized
                    // resources.
                    ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                    {
                        await App.AppShell.DisplayAlert(
                                !string.IsNullOrEmpty(appLimitation.FriendlyTitle)
                                    ? appLimitation.FriendlyTitle
                                    : AppResources.AppSetting_IsBlocked_FallbackTitle,
                                !string.IsNullOrEmpty(appLimitation.FriendlyText)
                                    ? appLimitation.FriendlyText
                                    : AppResources.AppSetting_IsBlocked_FallbackText,
                                AppResources.Alert_OK)
                            .ConfigureAwait(false);

                        tcs.SetResult(true);
                    });
                }
                else if (appLimitation.IsWarning)
                {
                    // A warning lets the user choose; the result is set after they pick a button.
                    ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                    {
                        var continueNavigation = await App.AppShell.DisplayAlert(
                                !string.IsNullOrEmpty(appLimitation.FriendlyTitle)
                                    ? appLimitation.FriendlyTitle
                                    : AppResources.AppSetting_IsWarning_FallbackTitle,
                                !string.IsNullOrEmpty(appLimitation.FriendlyText)
                                    ? appLimitation.FriendlyText
                                    : AppResources.AppSetting_IsWarning_FallbackText,
                                AppResources.Common_Continue,
                                AppResources.Button_Close)
                            .ConfigureAwait(false);

                        // DisplayAlert returns true for the accept button, here Continue, so
                        // Continue yields false (not blocked) and Close yields true.
                        tcs.SetResult(!continueNavigation);
                    });
                }
                else
                {
                    // Blocks silently, with no alert, when the required version is higher: minimum
                    // "2.5" against current "2.4.1" compares 2 = 2 then 5 > 4, so navigation
                    // stops. If either string fails to parse, navigation is allowed.
                    if (Version.TryParse(appLimitation.MinimumVersion, out var minimumVersion) &&
                        Version.TryParse(VersionTracking.CurrentVersion, out var currentVersion) &&
                        minimumVersion > currentVersion)
                    {
                        tcs.SetResult(true);

                        return await tcs.Task;
                    }

                    tcs.SetResult(false);
                }
            }
            catch (Exception)
            {
                // Any exception from the lookup lands here; the content service decides per url
                // whether to block with a generic error alert or let navigation continue.
                if (ViewModelLocator.AppContentService.ShouldFailOnException(url))
                {
                    ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                    {
                        await App.ShowErrorAlertAsync(string.Empty, string.Empty)
                            .ConfigureAwait(false);

                        tcs.SetResult(true);
                    });
                }
                else
                {
                    tcs.SetResult(false);
                }
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Pushes the popup without awaiting it and returns the view model's Completion task, so
        /// the caller's result arrives when the view model completes that task; this path skips the
        /// blockage check.
        /// </summary>
        public static Task<object> ShowAddRedeemCodePopupAsync(AddRedeemCodePopupViewModel bindingContext)
        {
            var page = new AddRedeemCodePopup {BindingContext = bindingContext};
            App.AppShell.PopUp.PushAsync(page).ConfigureAwait(false);

            return bindingContext.Completion.Task;
        }

        #region Url Parameters

        /// <summary>
        /// Public mutable fields used as formtype query values by the edit profile form URL
        /// properties; changing one changes the URL those properties build.
        /// </summary>
        public static string EditProfileFormTypeNameParameter = "name";
        public static string EditProfileFormTypeEmailParameter = "email";
        public static string EditProfileFormTypePhoneParameter = "phone";
        public static string EditProfileFormTypeZipCodeParameter = "postalcode";

        #endregion Url Parameters
    }
}
