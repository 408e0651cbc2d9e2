/*
 * Hosts the app's Xamarin.Forms Shell and moves the user out of a splash section. When no market
 * is selected, it goes into a boarding (tutorial) flow; otherwise it opens the main tabs and then
 * loads app content, customer data and the cart count in the background. Messenger subscriptions
 * set up in the constructor handle two events: a language change retitles the tabs and pops them
 * to root, and a cart update resets the cart tab badge. InSplash and InBoarding record which phase
 * the shell is in, and they gate back-button handling and the popping done on a language change.
 * Background work runs on Task.Run and returns to the UI thread through the dispatcher before it
 * touches shell items or badges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Find;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Lists;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Startup;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.AppShell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell
    {
        /// <summary>
        /// Filled once from Application.Current the first time AppAssembly is read; default means
        /// it has not been resolved yet.
        /// </summary>
        private static Assembly _appAssembly = default;

        public AppShell()
        {
            InitializeComponent();
            // With the shell as its own binding context, bindings in the shell's XAML resolve
            // against the public properties of this class.
            BindingContext = this;

            CacheBetweenNavigation = new Dictionary<string, string>();

            // The handler ignores the message contents and calls LanguageChangedAsync, which
            // itself posts its work to the UI thread again.
            Messenger.Register<LanguageCodeChangedMessage>(
                this,
                message =>
                {
                    ViewModelLocator.Dispatcher.RunOnUiThread(
                        async () =>
                        {
                            await LanguageChangedAsync().ConfigureAwait(false);
                        });
                });
            // The count carried by the message is passed on, so RefreshCartTabBadge skips its call
            // to the cart service.
            Messenger.Register<CartUpdatedMessage>(
                this,
                x =>
                {
                    RefreshCartTabBadge(x.Count);
                });

            // Routes are registered before any NavigateToAsync call, including the one
            // LeaveSplashScreen makes to the main URL.
            NavigationHelper.RegisterRoutes();

            ViewModelLocator.Analytics.Track("Created", AnalyticsAreas.AppShell);
        }

        public IPopupNavigation PopUp => PopupNavigation.Instance;

        public Dictionary<string, string> CacheBetweenNavigation { get; }

        public bool InSplash { get; private set; } = true;

        public bool InBoarding { get; private set; } = false;

        public int DiscoverBadgeCount { get; private set; }

        public int CartBadgeCount { get; private set; }

        /// <summary>
        /// Each read returns a new WeakReference around the static field, which keeps a strong
        /// reference, so the target stays alive.
        /// </summary>
        public static WeakReference<Assembly> AppAssembly
        {
            get
            {
                if (_appAssembly == default(Assembly))
                    _appAssembly = Application.Current.GetType().Assembly;

                var result = new WeakReference<Assembly>(_appAssembly);
                return result;
            }
        }

        #region Splash screen handlers

        /// <summary>
        /// Only the first call does any work. InSplash is cleared before the dispatched work is
        /// queued, so a second call made while that work is still pending also returns early.
        /// </summary>
        public void LeaveSplashScreen()
        {
            if (!InSplash)
            {
                return;
            }

            InSplash = false;

            ViewModelLocator.Dispatcher.RunOnUiThread(
                async () =>
                {
                    // Market.None means no market has been chosen yet, so the boarding flow is
                    // shown instead of the main tabs.
                    if (ViewModelLocator.Settings.SelectedMarket == Market.None)
                    {
                        InBoarding = true;
                        // Boarding routes are registered here and unregistered in
                        // RemoveBoardingPages, so they exist only while InBoarding is true.
                        NavigationHelper.RegisterBoardingRoutes();

                        // The shell is moved off the splash section before that section is taken
                        // out of Items; the other branch does the same by navigating first.
                        CurrentItem = BoardingShellItem;
                        Items.Remove(SplashSection);

                        ViewModelLocator.Analytics.TrackEvent(AnalyticsEventName.BeginTutorial);
                    }
                    else
                    {
                        InBoarding = false;
                        // Users who already have a market skip boarding, and its item and routes
                        // are removed.
                        RemoveBoardingPages();

                        var currentLanguageCode = ViewModelLocator.Settings.SelectedLanguageCode;
                        if (!string.IsNullOrEmpty(currentLanguageCode))
                        {
                            ViewModelLocator.Analytics.Track("HideBoardingPages", AnalyticsAreas.AppShell);
                        }

                        // The stored language code is applied even when it is empty; only the
                        // analytics event above depends on it being non-empty.
                        ViewModelLocator.MarketLanguageService.SetMarketLanguage(currentLanguageCode);
                        UpdateLanguage();

                        await NavigationHelper.NavigateToAsync(
                                NavigationHelper.MainUrlFullsUrl);
                        Items.Remove(SplashSection);

                        // Each of these three calls starts its own background task without
                        // awaiting it, so content, customer and cart data arrive after the splash
                        // section is gone.
                        GetAppContent();
                        RefreshCustomer();
                        RefreshCartTabBadge();
                    }
                });
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called when boarding finishes. Any failure in migrating the old shopping list is
        /// swallowed, so it never keeps the user in boarding.
        /// </summary>
        public async Task LeaveBoardingAsync()
        {
            try
            {
                await ViewModelLocator.WishListService.TryMigrateOldShoppingListAsync()
                    .ConfigureAwait(false);
            }
            catch (Exception)
            {
                // nop
            }

            // Navigation and boarding removal are queued as two separate UI-thread actions. The
            // removal does not wait for the navigation to complete, because the first action is
            // async and is not awaited.
            ViewModelLocator.Dispatcher.RunOnUiThread(
                async () =>
                {
                    await NavigationHelper.NavigateToAsync(
                            NavigationHelper.MainUrlFullsUrl)
                        .ConfigureAwait(false);
                });
            ViewModelLocator.Dispatcher.RunOnUiThread(RemoveBoardingPages);

            ViewModelLocator.Analytics.TrackEvent(AnalyticsEventName.CompleteTutorial);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Clearing InBoarding turns back on the tab popping done on a language change and the
        /// normal Android back handling.
        /// </summary>
        private void RemoveBoardingPages()
        {
            InBoarding = false;
            Items.Remove(BoardingShellItem);

            NavigationHelper.UnRegisterBoardingRoutes();
        }

        /// <summary>
        /// Runs off the UI thread and fetches content for the selected market and language. If the
        /// content carries a home background URL, it is broadcast so the home screen can change its
        /// image. Errors are logged, not shown.
        /// </summary>
        private void GetAppContent()
        {
            Task.Run(async () =>
            {
                try
                {
                    var settingsService = ViewModelLocator.Settings;
                    var contentService = ViewModelLocator.AppContentService;
                    var content = await contentService.GetAppContentDataAsync(
                            settingsService.SelectedMarket,
                            settingsService.SelectedLanguageCode)
                        .ConfigureAwait(false);

                    if (!string.IsNullOrEmpty(content?.HomeBackgroundUrl))
                    {
                        Messenger.Send(
                            new UpdateHomeScreenImageMessage(
                                content.HomeBackgroundUrl,
                                this));
                    }
                }
                catch (Exception e)
                {
                    ViewModelLocator.Logger.TrackError(e);
                }
            });
        }

        /// <summary>
        /// Runs off the UI thread and does nothing unless a customer is already cached. The cache
        /// is rewritten only when the server copy is non-null and differs from it by Equals. Flurl
        /// HTTP failures show the web-service error message, and any other exception is only
        /// logged.
        /// </summary>
        private void RefreshCustomer()
        {
            Task.Run(async () =>
            {
                try
                {
                    var settingsService = ViewModelLocator.Settings;
                    var cachedCustomer = await settingsService.GetCustomerAsync()
                        .ConfigureAwait(false);
                    if (cachedCustomer != default(BrasaviaCustomerModel))
                    {
                        var customerService = ViewModelLocator.CustomerService;
                        var refreshedCustomer = await
                            customerService.GetBrasaviaCustomerByUsernameAsync()
                                .ConfigureAwait(false);

                        if (refreshedCustomer != default(BrasaviaCustomerModel) &&
                            !cachedCustomer.Equals(refreshedCustomer))
                        {
                            await settingsService.SetCustomerAsync(refreshedCustomer)
                                .ConfigureAwait(false);
                        }
                    }
                }
                catch (Flurl.Http.FlurlHttpException)
                {
                    await App.ShowWebServiceExceptionMessage();
                }
                catch (Exception e)
                {
                    ViewModelLocator.Logger.TrackError(e);
                }
            });
        }

        /// <summary>
        /// A supplied count, as sent by CartUpdatedMessage, is used directly; otherwise the count
        /// is read from the cart service. A count of 3 gives the badge text "3", while 0 or a
        /// negative count gives null.
        /// </summary>
        private void RefreshCartTabBadge(int? count = default(int?))
        {
            Task.Run(async () =>
            {
                try
                {
                    if (!count.HasValue)
                    {
                        var cartCount = await ViewModelLocator.CartService
                            .GetCartItemsCountAsync()
                            .ConfigureAwait(false);

                        count = cartCount;
                    }

                    var badgeValue = count.HasValue && count.Value > 0 ? $"{count.Value}" : null;

                    ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                    {
                        await SetTabBadge(3, badgeValue).ConfigureAwait(false);
                    });
                }
                catch (Exception e)
                {
                    ViewModelLocator.Logger.TrackError(e);
                }
            });
        }

        /// <summary>
        /// Resets the five section titles from AppResources, so the resources must already reflect
        /// the newly selected language.
        /// </summary>
        private void UpdateLanguage()
        {
            HomeSection.Title = AppResources.AppShell_Home;
            FindSection.Title = AppResources.AppShell_Find;
            ListSection.Title = AppResources.AppShell_Lists;
            CartSection.Title = AppResources.AppShell_Cart;
            ProfileSection.Title = AppResources.AppShell_Profile;

            ViewModelLocator.Analytics.Track("Set language", AnalyticsAreas.AppShell);
        }

        /// <summary>
        /// Returns a completed task at once. The retitling and popping run later on the UI thread,
        /// so awaiting this method does not wait for them.
        /// </summary>
        private Task LanguageChangedAsync()
        {
            ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
            {
                UpdateLanguage();
                // During boarding the tab stacks are left as they are and only the titles change.
                if (!InBoarding)
                {
                    await HomeSection.Navigation.PopToRootAsync(false).ConfigureAwait(true);
                    await FindSection.Navigation.PopToRootAsync(false).ConfigureAwait(true);
                    await ListSection.Navigation.PopToRootAsync(false).ConfigureAwait(true);
                    await CartSection.Navigation.PopToRootAsync(false).ConfigureAwait(true);
                }
            });

            ViewModelLocator.Analytics.Track("Language changed", AnalyticsAreas.AppShell);
            return Task.CompletedTask;
        }

        #endregion
        
        /// <summary>
        /// Does nothing when Tabs or its items are null or there is no tab at tabIndex.
        /// </summary>
        public Task SetTabBadge(int tabIndex, string value)
        {
            if (Tabs?.Items?.ElementAtOrDefault(tabIndex) is Tab tab)
            {
                Badge.SetText(tab, value);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Looks for the tab whose Route equals route and pops it to root on the UI thread; a route
        /// with no matching tab yields a completed task.
        /// </summary>
        public Task PopTabToRootAsync(string route, bool animated)
        {
            var targetElement = Tabs?.Items?.FirstOrDefault(t => t.Route == route);
            if (targetElement is Tab tab)
            {
                return ViewModelLocator.Dispatcher.RunOnUiThreadAsync(async () =>
                {
                    await tab.Navigation.PopToRootAsync(animated).ConfigureAwait(false);
                });
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Open popups are closed first and consume the press. On Android, the current section's
        /// stack is popped, or a root page other than Home sends the user to the Home tab;
        /// returning false hands the press back to the system. Other platforms use the base
        /// behavior.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopUp.PopupStack.Any())
            {
                // The popups are closed without awaiting, so the method can return true
                // synchronously as the back-button override requires.
                var newTask = Task.Run(async () =>
                {
                    await PopUp.PopAllAsync(true).ConfigureAwait(false);
                });

                return true;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                var currentTab = CurrentItem?.CurrentItem;
                if (currentTab != default(ShellSection))
                {
                    // Boarding has no redirect to Home, so on the first boarding page the press
                    // goes to the system.
                    if (InBoarding)
                    {
                        if (currentTab.Stack.Count > 1)
                        {
                            // The pop is started and not awaited, because the override must return
                            // its result synchronously.
                            currentTab.Navigation.PopAsync(false);
                            return true;
                        }

                        return false;
                    }

                    if (currentTab.Stack.Count > 1)
                    {
                        currentTab.Navigation.PopAsync(false);
                        return true;
                    }

                    if (currentTab.Stack.Count == 1 &&
                        currentTab.Route != NavigationHelper.HomeTabUrl)
                    {
                        ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                        {
                            await NavigationHelper.NavigateToAsync(
                                    NavigationHelper.HomeTabFullUrl,
                                    false)
                                .ConfigureAwait(false);
                        });

                        return true;
                    }
                }

                return false;
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Acts only on tab switches. Landing on the checkout confirmation URL resets the cart tab.
        /// Re-selecting the tab already shown pops the current item's stack to root when it holds
        /// more than one page.
        /// </summary>
        private async void Shell_Navigating(object sender, ShellNavigatingEventArgs e)
        {
            if (e.Source == ShellNavigationSource.ShellSectionChanged)
            {
                if (e.Target.Location.OriginalString.Contains(NavigationHelper.CheckoutConfirmationUrl))
                {
                    await NavigationHelper.PopCartTabToRootAsync(false);
                }
                else if (e.Current.Location == e.Target.Location)
                {
                    if (CurrentItem?.Navigation?.NavigationStack?.Count > 1)
                    {
                        await CurrentItem.Navigation.PopToRootAsync(animated: false);
                    }
                }
            }
        }

        private void Shell_Navigated(object sender, ShellNavigatedEventArgs e)
        {
        }
    }
}
