/*
 * App settings: the selected store, market and language, the last campaign check time,
 * asynchronous identity and customer access, and two separate clears for user and secure user
 * settings.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;

namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public interface ISettingsService
    {
        /// <summary>
        /// Gets or sets when campaigns have been checked for the last time.
        /// </summary>
        DateTime? CampaignsLastUpdated { get; set; }

        void ClearUserSettings();
        void ClearSecureUserSettings();

        SettingsStoreModel? SelectedStore { get; set; }
        string SelectedLanguageCode { get; set; }
        int SelectedMarket { get; set; }
        /// <summary>
        /// Get-only, unlike SelectedStore and SelectedMarket, so the store id cannot be set
        /// directly through this property.
        /// </summary>
        int SelectedStoreId { get; }
        /// <summary>
        /// Identity and customer are read and written only through async methods, unlike the plain
        /// properties above, and both accept null.
        /// </summary>
        Task<BrasaviaIdentityModel?> GetIdentityAsync();
        Task SetIdentityAsync(BrasaviaIdentityModel? value);
        Task<BrasaviaCustomerModel?> GetCustomerAsync();
        Task SetCustomerAsync(BrasaviaCustomerModel? value);
    }
}
