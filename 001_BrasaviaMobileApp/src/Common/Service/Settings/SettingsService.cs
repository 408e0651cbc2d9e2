/*
 * Keeps the user's market, language, selected store and per-market campaign timestamp in a named
 * Preferences container, and identity and customer JSON in SecureStorage. Each getter reads
 * storage only while its in-memory cache is empty, so repeated reads are cheap once a value
 * exists. Setters write both storage and cache. The store, language, identity and customer setters
 * then broadcast an MvvmLight message so other components can react. The two Clear methods each
 * wipe one storage area and reset the matching caches.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Common.Service.Logging;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// Plain preference keys live in the "brasavia_user_" container; identity and customer are
        /// kept in SecureStorage instead.
        /// </summary>
        private const string MarketSettingsKey = "Market";
        private const string LanguageCodeSettingsKey = "LanguageCode";
        private const string StoreSettingsKey = "StoreModel";
        private const string IdentitySettingsKey = "Identity";
        private const string CustomerSettingsKey = "Customer";
        private const string CampaignsLastUpdatedKey = "CampaignsLastUpdated";

        private readonly IErrorLoggerService _errorLoggerService;
        private readonly IAnalyticsService _analyticsService;
        private SettingsStoreModel _selectedStore;
        private BrasaviaCustomerModel _customer;
        private BrasaviaIdentityModel _identity;
        private string _selectedLanguageCode;
        /// <summary>
        /// 0 means no market chosen, and the getter treats it as not cached.
        /// </summary>
        private int _selectedMarket;
        private readonly string _userSettingsSharedName = "brasavia_user_";

        public SettingsService(IErrorLoggerService errorLoggerService, IAnalyticsService analyticsService)
        {
            _errorLoggerService = errorLoggerService;
            _analyticsService = analyticsService;
        }

        public void ClearUserSettings()
        {
            // Only the in-memory caches for identity and customer are reset elsewhere; the cached
            // store, language and market are reset here.
            Preferences.Clear(_userSettingsSharedName);
            _selectedStore = null;
            _selectedLanguageCode = string.Empty;
            _selectedMarket = 0;
            // Only a language message is sent; listeners for the store get no notification of this
            // reset.
            Messenger.Default.Send(new LanguageCodeChangedMessage(string.Empty, this));
        }

        public void ClearSecureUserSettings()
        {
            // Removes every SecureStorage entry of the app, not only the identity and customer
            // keys.
            SecureStorage.RemoveAll();
            _identity = null;
            _customer = null;
            Messenger.Default.Send(new BrasaviaIdentityChangedMessage(null, this));
            Messenger.Default.Send(new BrasaviaCustomerChangedMessage(null, this));
        }

        /// <summary>
        /// When a store is selected, its Id is returned. Otherwise a virtual store id is derived
        /// from the market; with no market set (0), the error is logged and ArgumentException is
        /// thrown.
        /// </summary>
        public int SelectedStoreId
        {
            get
            {
                if (SelectedStore?.Id != null)
                    return SelectedStore.Id;

                if (SelectedMarket == 0)
                {
                    _errorLoggerService.TrackError(new Exception("Market is not set!"));
                    throw new ArgumentException("Market is not set!");
                }

                return StoreHelper.CreateVirtualStoreId(SelectedMarket);
            }
        }

        public SettingsStoreModel SelectedStore
        {
            get
            {
                if (_selectedStore != null)
                {
                    return _selectedStore;
                }

                var selectedStoreString = GetUserSetting(StoreSettingsKey);
                // An empty value or the literal text "null" means no store; that null result is
                // not cached, so each read checks storage again.
                if (string.IsNullOrEmpty(selectedStoreString) || selectedStoreString == "null")
                {
                    return null;
                }

                try
                {
                    _selectedStore = JsonConvert.DeserializeObject<SettingsStoreModel>(selectedStoreString);
                }
                catch (Exception exception)
                {
                    // Unreadable JSON is logged and reported as no store instead of throwing to
                    // the caller.
                    _errorLoggerService.TrackError(new Exception("Failed to deserialize SelectedStore", exception));
                    _selectedStore = null;
                }

                return _selectedStore;
            }
            set
            {
                if (value == null)
                {
                    _selectedStore = null;
                    // Clearing writes an empty string rather than removing the key, which the
                    // getter reads as no store.
                    SetUserSetting(StoreSettingsKey, string.Empty);
                    _analyticsService.Track("Virtual store selected", AnalyticsAreas.Settings, AnalyticsSeverity.Detailed);
                }
                else
                {
                    var jsonString = JsonConvert.SerializeObject(value);
                    SetUserSetting(StoreSettingsKey, jsonString);
                    _selectedStore = value;
                    _analyticsService.Track($"Set store {_selectedStore.Id}", AnalyticsAreas.Settings, AnalyticsSeverity.Detailed);
                }

                // Sent for both null and non-null values, so listeners also learn of a switch to
                // the virtual store.
                Messenger.Default.Send(new SettingsStoreChangedMessage(this, value));
            }
        }

        public string SelectedLanguageCode
        {
            get
            {
                // An empty cache triggers a reread, so with no language stored every read goes to
                // Preferences.
                if (string.IsNullOrEmpty(_selectedLanguageCode))
                {
                    try
                    {
                        _selectedLanguageCode = GetUserSetting(LanguageCodeSettingsKey);
                    }
                    catch
                    {
                        _selectedLanguageCode = string.Empty;
                    }
                }

                return _selectedLanguageCode;
            }
            set
            {
                // Storage and cache are updated before the message, so listeners that read
                // SelectedLanguageCode get the new value.
                SetUserSetting(LanguageCodeSettingsKey, value);
                _selectedLanguageCode = value;
                Messenger.Default.Send(new LanguageCodeChangedMessage(value, this));
            }
        }

        public int SelectedMarket
        {
            get
            {
                // A cached 0 is the same as unset, so with no market every access reads
                // Preferences again; non-numeric text falls back to 0.
                if (_selectedMarket != 0)
                {
                    return _selectedMarket;
                }

                var marketKeyString = GetUserSetting(MarketSettingsKey);
                if (string.IsNullOrEmpty(marketKeyString))
                {
                    _selectedMarket = 0;
                }
                else
                {
                    try
                    {
                        _selectedMarket = int.Parse(marketKeyString);
                    }
                    catch
                    {
                        _selectedMarket = 0;
                    }
                }
                return _selectedMarket;
            }
            set
            {
                // Stored as decimal text, e.g. 5 becomes "5", which the getter parses back.
                SetUserSetting(MarketSettingsKey, value.ToString());
                _selectedMarket = value;
            }
        }

        /// <summary>
        /// The key is per market, e.g. market 7 gives "CampaignsLastUpdated7", so each market keeps
        /// its own timestamp.
        /// </summary>
        private string GetCampaignsLastUpdatedKey(int marketId)
        {
            return $@"{CampaignsLastUpdatedKey}{marketId}";
        }

        /// <summary>
        /// Both accessors go through SelectedMarket, so with no market set they use the key for
        /// market 0.
        /// </summary>
        public DateTime? CampaignsLastUpdated
        {
            get
            {
                var campaignsLastUpdatedKey = GetCampaignsLastUpdatedKey(SelectedMarket);
                var campaignsLastUpdated = GetUserSetting(campaignsLastUpdatedKey);
                if (string.IsNullOrEmpty(campaignsLastUpdated)) return null;
                // Written with DateTime.ToString and read with TryParse, both in the current
                // culture; text that does not parse yields null rather than an exception.
                var timeSuccess = DateTime.TryParse(campaignsLastUpdated, out var time);
                return timeSuccess ? time : (DateTime?)null;
            }

            set
            {
                var campaignsLastUpdatedKey = GetCampaignsLastUpdatedKey(SelectedMarket);
                if (!value.HasValue)
                {
                    ClearUserSetting(campaignsLastUpdatedKey);
                }
                else
                {
                    SetUserSetting(campaignsLastUpdatedKey, value.Value.ToString());
                }
            }
        }

        /// <summary>
        /// The cache is set before the storage write, so GetIdentityAsync returns the new value at
        /// once, even while the write is pending or if it fails.
        /// </summary>
        public async Task SetIdentityAsync(BrasaviaIdentityModel value)
        {
            _identity = value;

            if (value == null)
            {
                SecureStorage.Remove(IdentitySettingsKey);
            }
            else
            {
                var json = JsonConvert.SerializeObject(value);
                await SecureStorage.SetAsync(IdentitySettingsKey, json).ConfigureAwait(false);
            }

            // Listeners receive the value passed in, null included.
            Messenger.Default.Send(new BrasaviaIdentityChangedMessage(value, this));
        }

        /// <summary>
        /// Only a non-null cache short-circuits, so when nothing is stored each call reads
        /// SecureStorage again; read or deserialization failures are logged and return null.
        /// </summary>
        public async Task<BrasaviaIdentityModel> GetIdentityAsync()
        {
            if (_identity != null)
            {
                return _identity;
            }

            try
            {
                var identityString = await SecureStorage.GetAsync(IdentitySettingsKey).ConfigureAwait(false);
                if (string.IsNullOrEmpty(identityString) || identityString == "null")
                    return null;

                _identity = JsonConvert.DeserializeObject<BrasaviaIdentityModel>(identityString);
            }
            catch (Exception ex)
            {
                _errorLoggerService.TrackError(new Exception("Failed to deserialize Identity", ex));
                _identity = null;
            }

            return _identity;
        }

        /// <summary>
        /// Same cache-then-SecureStorage lookup as GetIdentityAsync, for the customer key.
        /// </summary>
        public async Task<BrasaviaCustomerModel> GetCustomerAsync()
        {
            if (_customer != null)
            {
                return _customer;
            }

            try
            {
                var customerString = await SecureStorage.GetAsync(CustomerSettingsKey).ConfigureAwait(false);
                if (string.IsNullOrEmpty(customerString) || customerString == "null")
                    return null;

                _customer = JsonConvert.DeserializeObject<BrasaviaCustomerModel>(customerString);
            }
            catch (Exception ex)
            {
                _errorLoggerService.TrackError(new Exception("Failed to deserialize Customer", ex));
                _customer = null;
            }

            return _customer;
        }

        /// <summary>
        /// Mirrors SetIdentityAsync: cache first, then storage, then a message carrying the cached
        /// value.
        /// </summary>
        public async Task SetCustomerAsync(BrasaviaCustomerModel value)
        {
            _customer = value;

            if (value == null)
            {
                SecureStorage.Remove(CustomerSettingsKey);
            }
            else
            {
                var json = JsonConvert.SerializeObject(value);
                await SecureStorage.SetAsync(CustomerSettingsKey, json).ConfigureAwait(false);
            }

            Messenger.Default.Send(new BrasaviaCustomerChangedMessage(_customer, this));
        }

        private bool HasUserSetting(string key)
        {
            return Preferences.ContainsKey(key, _userSettingsSharedName);
        }

        /// <summary>
        /// Missing keys return an empty string, which callers treat as unset.
        /// </summary>
        private string GetUserSetting(string key)
        {
            if (!HasUserSetting(key))
            {
                return string.Empty;
            }

            return Preferences.Get(key, string.Empty, _userSettingsSharedName);
        }

        private void SetUserSetting(string key, string value)
        {
            Preferences.Set(key, value, _userSettingsSharedName);
        }

        /// <summary>
        /// Removing only when present makes clearing a missing key a no-op.
        /// </summary>
        private void ClearUserSetting(string key)
        {
            if (HasUserSetting(key))
            {
                Preferences.Remove(key, _userSettingsSharedName);
            }
        }
    }
}
