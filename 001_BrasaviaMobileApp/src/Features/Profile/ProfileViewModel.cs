/*
 * Builds the profile page's state from four section view models, each created from injected
 * services, and keeps them current. The constructor wires customer-changed and customer-deleted
 * messages to reload the page or show a confirmation. Entering the page subscribes to language
 * changes and runs Refresh when the page is not loaded; leaving unsubscribes and clears the
 * confirmation message. A refresh first shows the stored customer and identity, then asks the
 * customer service for a current copy and stores and shows it only when it differs.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Features.Profile.Messages;
using Brasavia.Mobile.App.Features.Profile.Sections;
using Flurl.Http;
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.AppStore;

namespace Brasavia.Mobile.App.Features.Profile
{
    public class ProfileViewModel : PageBaseViewModel
    {
        #region Private members

        /// <summary>
        /// Kept beyond construction because RefreshAsync uses it to fetch the current customer; the
        /// same instance is also given to the MyBrasavia section.
        /// </summary>
        private readonly ICustomerService _customerService;

        #endregion
        #region Public properties

        public MyBrasaviaSectionViewModel MyBrasavia { get; }
        public AppInfoSectionViewModel AppInfoSection { get; }
        public AppSettingsSectionViewModel AppSettingsSection { get; }
        public CustomerSectionViewModel CustomerServiceSection { get; }

        #endregion

        public ProfileViewModel(ICustomerService customerService, IMarketLanguageService marketLanguageService, ILocalMachineCache cache, IUserAccountCache userCache, IAppStoreService appStoreService)
            : base()
        {
            _customerService = customerService;
            Title = AppResources.ProfileView_Title;

            MyBrasavia = new MyBrasaviaSectionViewModel(customerService);
            AppInfoSection = new AppInfoSectionViewModel(cache, userCache);
            AppSettingsSection = new AppSettingsSectionViewModel(marketLanguageService);
            CustomerServiceSection = new CustomerSectionViewModel(marketLanguageService, appStoreService);

            // A changed customer clears IsLoaded before Refresh runs on the UI thread, so a later
            // WhenEnter also sees the page as not loaded.
            Messenger.Register<BrasaviaCustomerChangedMessage>(this, (x) =>
            {
                Dispatcher.RunOnUiThread(() =>
                {
                    IsLoaded = false;
                    Refresh?.Execute(null);
                });
            }, false);

            // Deletion only sets the confirmation text and does not refresh; WhenLeave clears it
            // again.
            Messenger.Register<BrasaviaCustomerDeletedMessage>(this, (x) =>
            {
                Dispatcher.RunOnUiThread(() =>
                {
                    ConfirmationMessage = AppResources.ProfileView_BrasaviaCustomerDeleted_ConfirmationMessage;
                });
            }, false);
        }

        #region Lifecycle

        protected override async Task RefreshAsync(object parameter)
        {
            // The stored customer and identity reach the section before the service call, so the
            // page shows saved data even when that call fails.
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);

            BrasaviaIdentityModel identity = await Settings.GetIdentityAsync().ConfigureAwait(false);

            MyBrasavia.ChangeUser(customer, identity);
            AppSettingsSection.RefreshUI();

            try
            {
                // With no stored customer there is nothing to look up, and the section keeps
                // whatever ChangeUser received above.
                if (customer != null)
                {
                    var updatedCustomer = await _customerService.GetBrasaviaCustomerByUsernameAsync(CancellationToken.None).ConfigureAwait(false);

                    // A null result or one that Equals the stored customer leaves both the
                    // settings and the section unchanged; only a differing customer is saved and
                    // shown.
                    if (updatedCustomer != null && !customer.Equals(updatedCustomer))
                    {
                        await Settings.SetCustomerAsync(updatedCustomer).ConfigureAwait(false);
                        MyBrasavia.ChangeUser(updatedCustomer, identity);
                    }
                }
            }
            catch (FlurlHttpException)
            {
                // Flurl HTTP failures show the web service message to the user; any other
                // exception is only logged below.
                ShowWebServiceExceptionMessage();
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex, false);
            }
        }

        protected override void WhenEnter()
        {
            // Registered on every enter and removed in WhenLeave, so language changes reach this
            // page only while it is shown.
            GalaSoft.MvvmLight.Messaging.Messenger
                .Default
                .Register<LanguageCodeChangedMessage>(this, (message) =>
                {
                    LanguageChanged();
                });

            // Only a page that is not yet loaded refreshes on entry; returning to a loaded page
            // keeps its current data.
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
        }

        protected override void WhenLeave()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<LanguageCodeChangedMessage>(this);

            Dispatcher.RunOnUiThread(() =>
            {
                ConfirmationMessage = null;
            });
        }

        protected override void LanguageChanged()
        {
            // The title is read from the resources again so it follows the new language, then each
            // section updates itself before the base class runs.
            Title = AppResources.ProfileView_Title;

            MyBrasavia?.OnLanguageChanged();
            AppInfoSection?.OnLanguageChanged();
            AppSettingsSection?.OnLanguageChanged();
            CustomerServiceSection?.OnLanguageChanged();

            base.LanguageChanged();
        }

        #endregion
    }
}
