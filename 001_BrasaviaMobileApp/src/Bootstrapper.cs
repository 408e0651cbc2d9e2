/*
 * Builds the app's dependency container at startup. Initialize first lets the platform layer run
 * its own setup, then registers core infrastructure, then domain services, then view models in the
 * shared SimpleIoc.Default container, and finally records an analytics event. Two DeveloperTool
 * flags choose implementations: DebugMode picks debug analytics and logging over the production
 * loggers, and FakeMode swaps in fake data services for store, find, category, product image and
 * product lookups. SimpleIoc builds instances lazily on first request, so registration order
 * matters only where this code itself resolves something, such as the HTTP client factory.
 */
using System.Collections.Generic;
using Akavache;
using Akavache.Sqlite3;
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Dev;
using Brasavia.Mobile.App.Common.Scan;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Map;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Common.Service.Thread;
using Brasavia.Mobile.App.Common.Service.Network;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Car.Find;
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Features.Checkout;
using Brasavia.Mobile.App.Features.Discover;
using Brasavia.Mobile.App.Features.Discover.ProductList;
using Brasavia.Mobile.App.Features.Find;
using Brasavia.Mobile.App.Features.Home;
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
using Brasavia.Mobile.App.Features.Store.Popup;
using Flurl.Http.Configuration;
using GalaSoft.MvvmLight.Ioc;

namespace Brasavia.Mobile.App
{
    public sealed class Bootstrapper
    {
        /// <summary>
        /// The four steps run in a fixed order because platform setup must come first:
        /// RegisterCoreServices resolves IHttpClientFactory, which nothing in this class registers,
        /// so it has to be in the container before that method runs.
        /// </summary>
        public static void Initialize()
        {
            // GetInstanceWithoutCaching builds a fresh IPlatformBootstrapper that SimpleIoc does
            // not keep, so it lives only for this Init call; resolving it fails if no
            // IPlatformBootstrapper has been registered yet.
            SimpleIoc.Default.GetInstanceWithoutCaching<IPlatformBootstrapper>().Init();
            RegisterCoreServices();
            RegisterServices();
            RegisterViewModels();
            // Runs after every registration, so the event is tracked with the full container in
            // place; it is tagged with the Developer area and Detailed severity.
            ViewModelLocator.Analytics.Track("Bootstrapper initalized", AnalyticsAreas.Developer, AnalyticsSeverity.Detailed);
        }
        
        /// <summary>
        /// Registers infrastructure: dispatching, settings, maps, two persistent caches and an
        /// in-memory cache, connectivity, HTTP, and the analytics and error logging pair chosen by
        /// DeveloperTool.DebugMode.
        /// </summary>
        static void RegisterCoreServices()
        {
            SimpleIoc.Default.Register<IDispatcherService, DispatcherService>();
            SimpleIoc.Default.Register<ISettingsService, SettingsService>();
            SimpleIoc.Default.Register<IMapService, MapService>();
            SimpleIoc.Default.Register<ILocalMachineCache, LocalMachineCache>();
            SimpleIoc.Default.Register<IUserAccountCache, UserAccountCache>();
            SimpleIoc.Default.Register<IMemoryCache, Common.Service.Cache.MemoryCache>();
            SimpleIoc.Default.Register<IConnectivityService, ConnectivityService>();

            // This service is resolved here, not registered. The instance is captured once and
            // handed to Flurl's global settings, so every later Flurl request in the process
            // builds its HttpClient through this factory.
            IHttpClientFactory httpClientFactory = SimpleIoc.Default.GetInstance<IHttpClientFactory>();
            Flurl.Http.FlurlHttp.Configure(settings => settings.HttpClientFactory = httpClientFactory);

            // The flag is read only here, so changing it after Initialize has no effect on
            // services already registered.
            if (DeveloperTool.DebugMode)
            {
                // Registered through a factory lambda rather than a type so DebugAnalyticsService
                // can be built with explicit arguments: an empty list of areas and Detailed
                // severity. SimpleIoc calls the lambda on first request and caches the result.
                SimpleIoc.Default.Register<IAnalyticsService>(() => { return new DebugAnalyticsService(new List<AnalyticsAreas>(), AnalyticsSeverity.Detailed); });

                SimpleIoc.Default.Register<IErrorLoggerService, DebugLoggingService>();
            }
            else
            {
                // The production path registers three separate analytics log services and makes
                // CombinedAnalyticsService the IAnalyticsService. Whichever branch runs, exactly
                // one IAnalyticsService and one IErrorLoggerService are registered.
                SimpleIoc.Default.Register<IFirebaseAnalyticsLogService, FirebaseAnalyticsLogService>();
                SimpleIoc.Default.Register<IFacebookAnalyticsLogService, FacebookAnalyticsLogService>();
                SimpleIoc.Default.Register<IAppCenterAnalyticsService, AppCenterAnalytics>();

                SimpleIoc.Default.Register<IAnalyticsService, CombinedAnalyticsService>();
                SimpleIoc.Default.Register<IErrorLoggerService, AppCenterLogger>();
            }
        }

        /// <summary>
        /// Registers the domain services. IMarketLanguageService, IAppAreaService and
        /// IAppContentService get the same implementation in either mode.
        /// </summary>
        static void RegisterServices()
        {
            SimpleIoc.Default.Register<IMarketLanguageService, MarketLanguageService>();

            // FakeMode replaces only five services with fakes: store, find, category, product
            // image and product. The other ten registrations are identical in both branches, so a
            // change to one of them has to be made in both.
            if (DeveloperTool.FakeMode)
            {
                SimpleIoc.Default.Register<IStoreService, FakeStoreService>();
                SimpleIoc.Default.Register<IFindService, FakeFindService>();
                SimpleIoc.Default.Register<ICategoryService, FakeCategoryService>();
                SimpleIoc.Default.Register<IProductImageService, FakeProductImageService>();
                SimpleIoc.Default.Register<IProductService, FakeProductService>();
                SimpleIoc.Default.Register<IArticleService, ArticleService>();
                SimpleIoc.Default.Register<IWishListService, WishListService>();
                SimpleIoc.Default.Register<IDocumentService, DocumentService>();
                SimpleIoc.Default.Register<ICustomerService, CustomerService>();
                SimpleIoc.Default.Register<IIdentityService, IdentityService>();
                SimpleIoc.Default.Register<IStockService, StockService>();
                SimpleIoc.Default.Register<ILorderenService, LorderenService>();
                SimpleIoc.Default.Register<IDiscoverService, DiscoverService>();
                SimpleIoc.Default.Register<ICheckoutService, CheckoutService>();
                SimpleIoc.Default.Register<ICartService, CartService>();
            }
            else
            {
                SimpleIoc.Default.Register<IStoreService, StoreService>();
                SimpleIoc.Default.Register<IFindService, FindService>();
                SimpleIoc.Default.Register<ICategoryService, CategoryService>();
                SimpleIoc.Default.Register<IProductImageService, ProductImageService>();
                SimpleIoc.Default.Register<IProductService, ProductService>();
                SimpleIoc.Default.Register<IArticleService, ArticleService>();
                SimpleIoc.Default.Register<IWishListService, WishListService>();
                SimpleIoc.Default.Register<IDocumentService, DocumentService>();
                SimpleIoc.Default.Register<ICustomerService, CustomerService>();
                SimpleIoc.Default.Register<IIdentityService, IdentityService>();
                SimpleIoc.Default.Register<IStockService, StockService>();
                SimpleIoc.Default.Register<ILorderenService, LorderenService>();
                SimpleIoc.Default.Register<IDiscoverService, DiscoverService>();
                SimpleIoc.Default.Register<ICheckoutService, CheckoutService>();
                SimpleIoc.Default.Register<ICartService, CartService>();
            }

            SimpleIoc.Default.Register<IAppAreaService, AppAreaService>();
            SimpleIoc.Default.Register<IAppContentService, AppContentService>();
        }

        /// <summary>
        /// Registers view models as concrete types with no interface. SimpleIoc caches the instance
        /// it creates for the default key, so each view model resolved without a key is shared
        /// across the app rather than recreated.
        /// </summary>
        static void RegisterViewModels()
        {
            // Profile
            SimpleIoc.Default.Register<SignInViewModel>();
            SimpleIoc.Default.Register<CreateAccountViewModel>();
            SimpleIoc.Default.Register<EditProfileViewModel>();
            SimpleIoc.Default.Register<EditProfileFormViewModel>();
            
            // Misc
            SimpleIoc.Default.Register<SelectMarketViewModel>();
            SimpleIoc.Default.Register<SelectStoreViewModel>();
            SimpleIoc.Default.Register<StoreListViewModel>();
            
            SimpleIoc.Default.Register<BoardingViewModel>();
            SimpleIoc.Default.Register<SignUpViewModel>();
            SimpleIoc.Default.Register<ProfileViewModel>();
            SimpleIoc.Default.Register<SearchProductsViewModel>();
            SimpleIoc.Default.Register<HomeViewModel>();
            SimpleIoc.Default.Register<DiscoverViewModel>();
            SimpleIoc.Default.Register<DiscoverProductListViewModel>();
            SimpleIoc.Default.Register<FindViewModel>();

            // Find
            SimpleIoc.Default.Register<ScanViewModel>();
            SimpleIoc.Default.Register<GenericScanViewModel>();
            SimpleIoc.Default.Register<ProductListViewModel>();
            SimpleIoc.Default.Register<ProductViewModel>();
            SimpleIoc.Default.Register<ReceiptsViewModel>();
            SimpleIoc.Default.Register<ReceiptViewModel>();
            SimpleIoc.Default.Register<OrdersViewModel>();
            SimpleIoc.Default.Register<OrderViewModel>();
            SimpleIoc.Default.Register<CarsViewModel>();
            SimpleIoc.Default.Register<HomeSettingsViewModel>();

            // WishLists
            SimpleIoc.Default.Register<WishListsViewModel>();
            SimpleIoc.Default.Register<WishListViewModel>();
            SimpleIoc.Default.Register<SelectWishListPopupViewModel>();

            SimpleIoc.Default.Register<SelectStorePopupViewModel>();
            SimpleIoc.Default.Register<SelectStorePopupV2ViewModel>();
            SimpleIoc.Default.Register<MyStoreViewModel>();

            SimpleIoc.Default.Register<CarSelectorViewModel>();
            SimpleIoc.Default.Register<CarPartsFindViewModel>();
            SimpleIoc.Default.Register<CarPartsProductListViewModel>();
            SimpleIoc.Default.Register<CarInfoViewModel>();
            SimpleIoc.Default.Register<CarPartsProductViewModel>();
            SimpleIoc.Default.Register<CarViewModel>();
            SimpleIoc.Default.Register<SimpleProductListViewModel>();
            SimpleIoc.Default.Register<NotificationSettingsViewModel>();

            SimpleIoc.Default.Register<SubscribeToNewsletterViewModel>();
            SimpleIoc.Default.Register<FeedBackViewModel>();
            SimpleIoc.Default.Register<CommonQuestionsViewModel>();
            SimpleIoc.Default.Register<CreateStoreboxAccountViewModel>();
            SimpleIoc.Default.Register<ConnectStoreboxAccountViewModel>();
            SimpleIoc.Default.Register<CreateStoreboxAccountValidationViewModel>();

            SimpleIoc.Default.Register<AddCardViewModel>();
            SimpleIoc.Default.Register<AddReceiptViewModel>();
            SimpleIoc.Default.Register<LoginToViewDiscountCodeViewModel>();

            SimpleIoc.Default.Register<CheckoutViewModel>();
            SimpleIoc.Default.Register<CheckoutOverviewAndPayViewModel>();
            SimpleIoc.Default.Register<CheckoutConfirmationViewModel>();
            SimpleIoc.Default.Register<CartViewModel>();
        }
    }
}
