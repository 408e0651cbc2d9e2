/*
 * Gives bindings and other code one place to get view models and shared services, each looked up
 * on demand from the MVVM Light SimpleIoc default container. A static constructor runs
 * Bootstrapper.Initialize once before any member of the class is first used, so whatever it sets
 * up is in place before any lookup below. Find comes from the container's cache, so repeated reads
 * return the same object, while every other view model property asks for a fresh, uncached
 * instance on each read. The static properties expose services through the cached lookup, so all
 * callers share one instance per service interface.
 */
using Polly;
using GalaSoft.MvvmLight.Ioc;
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Features.Find;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Profile.Pages;
using Brasavia.Mobile.App.Features.Profile.Pages.Cars;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders;
using Brasavia.Mobile.App.Features.Profile.Pages.Receipts;
using Brasavia.Mobile.App.Features.Profile.Pages.EditProfile;
using Brasavia.Mobile.App.Features.Checkout;
using Brasavia.Mobile.App.Features.Startup;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Common.Service.Thread;
using Brasavia.Mobile.App.Common.Service.Network;
using Brasavia.Mobile.App.Common.Service.ActionSheet;
using Brasavia.Mobile.App.Common.Service.AppStore;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Car.Find;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Features.Discover;
using Brasavia.Mobile.App.Features.Store;
using Brasavia.Mobile.App.Features.Store.Popup;
using Brasavia.Mobile.App.Features.Lists;
using Brasavia.Mobile.App.Features.Search;
using Brasavia.Mobile.App.Features.Search.Scan;
using Brasavia.Mobile.App.Common.Scan;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Sections;
using Brasavia.Mobile.App.Features.Discover.ProductList;

namespace Brasavia.Mobile.App
{
    /// <summary>
    /// This class contains references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// The runtime runs a static constructor exactly once, before the first locator is created
        /// or the first static service property is read, whichever comes first, and makes those
        /// members wait until it completes. That is what keeps every getter here from reaching the
        /// container before Bootstrapper.Initialize has run.
        /// </summary>
        static ViewModelLocator()
        {
            // If this call throws, the runtime wraps the exception in a
            // TypeInitializationException and every later use of this class fails the same way.
            // One failure here therefore breaks every binding and service lookup that goes through
            // the locator.
            Bootstrapper.Initialize();
        }

        /// <summary>
        /// Find is the only view model property here that uses the cached lookup. The first read
        /// builds a FindViewModel, and every later read returns that same object, so its state
        /// carries over between separate reads and bindings. Switching it to the uncached call
        /// would give each reader a fresh object and drop that state.
        /// </summary>
        public FindViewModel Find
        {
            get
            {
                return SimpleIoc.Default.GetInstance<FindViewModel>();
            }
        }
        /// <summary>
        /// Each read builds a new HomeViewModel that the container does not keep. Two bindings to
        /// Home therefore get two independent objects, and code that needs to share one must hold
        /// on to the reference it first received.
        /// </summary>
        public HomeViewModel Home
        {
            get
            {
                // No null check is needed on the result, because SimpleIoc throws when it cannot
                // resolve the requested type rather than returning null.
                return SimpleIoc.Default.GetInstanceWithoutCaching<HomeViewModel>();
            }
        }
        public CarsViewModel Cars
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarsViewModel>();
            }
        }
        /// <summary>
        /// Car, CarSelector, CarPartsFind and CarPartsProductList each yield a separate, newly
        /// built object per read. Reading Car again does not return the instance another page is
        /// already bound to.
        /// </summary>
        public CarViewModel Car
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarViewModel>();
            }
        }
        public CarSelectorViewModel CarSelector
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarSelectorViewModel>();
            }
        }
        public CarPartsFindViewModel CarPartsFind
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarPartsFindViewModel>();
            }
        }
        public CarPartsProductListViewModel CarPartsProductList
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarPartsProductListViewModel>();
            }
        }
        /// <summary>
        /// The property name and the returned type differ: the property is SelectStartup, but the
        /// object is a SelectMarketViewModel. Bindings refer to the property name, so renaming
        /// either one needs the other side checked.
        /// </summary>
        public SelectMarketViewModel SelectStartup
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SelectMarketViewModel>();
            }
        }
        public SelectStoreViewModel SelectStore
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SelectStoreViewModel>();
            }
        }
        public StoreListViewModel StoreList
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<StoreListViewModel>();
            }
        }
        public BoardingViewModel Boarding
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<BoardingViewModel>();
            }
        }
        /// <summary>
        /// SignIn, CreateAccount, SignUp and the edit-profile view models start from their initial
        /// state on every read. Form input left on one instance is not seen by the next reader.
        /// </summary>
        public SignInViewModel SignIn
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SignInViewModel>();
            }
        }
        public CreateAccountViewModel CreateAccount
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CreateAccountViewModel>();
            }
        }
        public EditProfileViewModel EditProfile
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<EditProfileViewModel>();
            }
        }
        public EditProfileFormViewModel EditProfileForm
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<EditProfileFormViewModel>();
            }
        }
        public SignUpViewModel SignUp
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SignUpViewModel>();
            }
        }
        public ProfileViewModel Profile
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ProfileViewModel>();
            }
        }
        public MyStoreViewModel MyStore
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<MyStoreViewModel>();
            }
        }
        public DiscoverViewModel Discover
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<DiscoverViewModel>();
            }
        }
        public DiscoverProductListViewModel DiscoverProductList
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<DiscoverProductListViewModel>();
            }
        }
        public SearchProductsViewModel SearchProducts
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SearchProductsViewModel>();
            }
        }

        /// <summary>
        /// WishLists and WishList resolve two different types, and each read of either one gives a
        /// new object.
        /// </summary>
        public WishListsViewModel WishLists
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<WishListsViewModel>();
            }
        }
        public WishListViewModel WishList
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<WishListViewModel>();
            }
        }
        /// <summary>
        /// Scan and GenericScan come from different namespaces and are separate types, each created
        /// fresh per read.
        /// </summary>
        public ScanViewModel Scan
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ScanViewModel>();
            }
        }
        public GenericScanViewModel GenericScan
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<GenericScanViewModel>();
            }
        }
        public ProductViewModel Product
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ProductViewModel>();
            }
        }
        public ProductListViewModel ProductList
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ProductListViewModel>();
            }
        }
        public SimpleProductListViewModel SimpleProductList
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SimpleProductListViewModel>();
            }
        }

        public ReceiptsViewModel Receipts
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ReceiptsViewModel>();
            }
        }
        public ReceiptViewModel Receipt
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ReceiptViewModel>();
            }
        }

        public OrdersViewModel Orders
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<OrdersViewModel>();
            }
        }

        public OrderViewModel Order
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<OrderViewModel>();
            }
        }
        /// <summary>
        /// SettingsView returns a HomeSettingsViewModel, so the property name does not match the
        /// type name.
        /// </summary>
        public HomeSettingsViewModel SettingsView
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<HomeSettingsViewModel>();
            }
        }
        public SelectStorePopupViewModel SelectStorePopup
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SelectStorePopupViewModel>();
            }
        }
        /// <summary>
        /// Both popup variants are exposed side by side, and each one resolves its own type
        /// independently of the other.
        /// </summary>
        public SelectStorePopupV2ViewModel SelectStorePopupV2
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SelectStorePopupV2ViewModel>();
            }
        }

        public CarInfoViewModel CarInfo
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarInfoViewModel>();
            }
        }

        /// <summary>
        /// CarProduct returns a CarPartsProductViewModel, not the ProductViewModel behind Product
        /// or the list type behind CarPartsProductList.
        /// </summary>
        public CarPartsProductViewModel CarProduct
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CarPartsProductViewModel>();
            }
        }


        public NotificationSettingsViewModel NotificationSettings
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<NotificationSettingsViewModel>();
            }
        }

        public SubscribeToNewsletterViewModel SubscribeToNewsletter
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<SubscribeToNewsletterViewModel>();
            }
        }

        public FeedBackViewModel FeedBack
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<FeedBackViewModel>();
            }
        }

        public CommonQuestionsViewModel CommonQuestions
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CommonQuestionsViewModel>();
            }
        }
        /// <summary>
        /// The three Storebox view models are separate uncached instances. Values entered in one
        /// are not carried into the next by reading these properties again.
        /// </summary>
        public CreateStoreboxAccountViewModel CreateStoreboxAccount
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CreateStoreboxAccountViewModel>();
            }
        }

        public ConnectStoreboxAccountViewModel ConnectStoreboxAccount
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<ConnectStoreboxAccountViewModel>();
            }
        }

        public CreateStoreboxAccountValidationViewModel CreateStoreboxAccountValidation
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CreateStoreboxAccountValidationViewModel>();
            }
        }

        public AddCardViewModel AddCard
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<AddCardViewModel>();
            }
        }

        public AddReceiptViewModel AddReceipt
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<AddReceiptViewModel>();
            }
        }

        public LoginToViewDiscountCodeViewModel LoginToViewDiscountCode
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<LoginToViewDiscountCodeViewModel>();
            }
        }

        /// <summary>
        /// Checkout, CheckoutOverviewAndPay and CheckoutConfirmation are each rebuilt on every
        /// read. Data that must flow from one checkout step to the next cannot rely on reading the
        /// previous step's property again, since that returns a new, empty instance.
        /// </summary>
        public CheckoutViewModel Checkout
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CheckoutViewModel>();
            }
        }

        public CheckoutOverviewAndPayViewModel CheckoutOverviewAndPay
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CheckoutOverviewAndPayViewModel>();
            }
        }

        public CheckoutConfirmationViewModel CheckoutConfirmation
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CheckoutConfirmationViewModel>();
            }
        }

        /// <summary>
        /// CartViewModel is recreated per read like the others, so state that must outlast one
        /// reader cannot be kept on the view model object itself.
        /// </summary>
        public CartViewModel Cart
        {
            get
            {
                return SimpleIoc.Default.GetInstanceWithoutCaching<CartViewModel>();
            }
        }

        /// <summary>
        /// The static service properties use the cached lookup, so each read returns the one
        /// instance the container holds for that interface. Because they are static, code can use
        /// them without creating a locator, and the first such read still triggers the static
        /// constructor. Which concrete class backs each interface is decided where it is
        /// registered, not here.
        /// </summary>
        public static IErrorLoggerService Logger
        {
            get { return SimpleIoc.Default.GetInstance<IErrorLoggerService>(); }
        }

        public static IAnalyticsService Analytics
        {
            get { return SimpleIoc.Default.GetInstance<IAnalyticsService>(); }
        }

        /// <summary>
        /// There is no backing field, so every read goes back to the container. Code that reads a
        /// service in a tight loop can keep the returned reference in a local instead.
        /// </summary>
        public static IDispatcherService Dispatcher
        {
            get { return SimpleIoc.Default.GetInstance<IDispatcherService>(); }
        }

        public static ISettingsService Settings
        {
            get { return SimpleIoc.Default.GetInstance<ISettingsService>(); }
        }

        /// <summary>
        /// The property is named NetworkConnection, while the interface it resolves is
        /// IConnectivityService.
        /// </summary>
        public static IConnectivityService NetworkConnection
        {
            get { return SimpleIoc.Default.GetInstance<IConnectivityService>(); }
        }

        public static IMarketLanguageService MarketLanguageService
        {
            get { return SimpleIoc.Default.GetInstance<IMarketLanguageService>(); }
        }

        /// <summary>
        /// LorderenService, DiscoverService and the services below follow the same pattern: one
        /// shared instance per interface, resolved again on each read.
        /// </summary>
        public static ILorderenService LorderenService
        {
            get { return SimpleIoc.Default.GetInstance<ILorderenService>(); }
        }

        public static IDiscoverService DiscoverService
        {
            get { return SimpleIoc.Default.GetInstance<IDiscoverService>(); }
        }
        public static INativeUIService NativeUIService
        {
            get { return SimpleIoc.Default.GetInstance<INativeUIService>(); }
        }
        public static ICustomerService CustomerService
        {
            get { return SimpleIoc.Default.GetInstance<ICustomerService>(); }
        }

        public static IWishListService WishListService
        {
            get { return SimpleIoc.Default.GetInstance<IWishListService>(); }
        }

        /// <summary>
        /// Because the lookup is cached, every caller of CartService shares one instance, so state
        /// it holds is seen by all view models that read it here.
        /// </summary>
        public static ICartService CartService
        {
            get { return SimpleIoc.Default.GetInstance<ICartService>(); }
        }
        public static IActionSheetService ActionSheetService
        {
            get { return SimpleIoc.Default.GetInstance<IActionSheetService>(); }
        }
        public static IAppContentService AppContentService
        {
            get { return SimpleIoc.Default.GetInstance<IAppContentService>(); }
        }
        public static IStoreService StoreService
        {
            get { return SimpleIoc.Default.GetInstance<IStoreService>(); }
        }
        public static IDocumentService DocumentService
        {
            get { return SimpleIoc.Default.GetInstance<IDocumentService>(); }
        }
        /// <summary>
        /// Although written on a single line, this getter behaves exactly like the other static
        /// service properties: a cached, shared IAppStoreService is returned on each read.
        /// </summary>
        public static IAppStoreService AppStoreService { get { return SimpleIoc.Default.GetInstance<IAppStoreService>(); } }
    }
}
