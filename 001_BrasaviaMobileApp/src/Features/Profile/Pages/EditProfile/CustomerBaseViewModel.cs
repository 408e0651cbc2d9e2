/*
 * Gives edit-profile view models a shared way to read the stored customer and save edits. Saving
 * sends the customer to the customer service, stores the returned model through Settings, then
 * stamps the service's last-update time, so a failed request changes neither of them.
 */
using Brasavia.Mobile.App.Business.Common;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Flurl.Http;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    public abstract class CustomerBaseViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;

        protected CustomerBaseViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
        }

        protected async Task<BrasaviaCustomerModel?> GetCustomerAsync()
        {
            // Reads through Settings, the same store that SaveProfileAsync writes to after a
            // successful update.
            return await Settings.GetCustomerAsync().ConfigureAwait(false);
        }

        protected async Task SaveProfileAsync(BrasaviaCustomerModel customer)
        {
            try
            {
                BrasaviaCustomerModel? updatedCustomer = await _customerService.UpdateBrasaviaCustomerAsync(customer, CancellationToken.None).ConfigureAwait(false);

                // Stores the model the service returned, not the argument that was sent, and
                // passes it on as given even when it is null.
                await Settings.SetCustomerAsync(updatedCustomer).ConfigureAwait(false);
                _customerService.CustomerLastUpdated = DateTime.Now;
            }
            catch (FlurlHttpException)
            {
                // HTTP failures are shown to the user and rethrown, so callers can tell
                // success from failure. Other exception types still propagate.
                ShowWebServiceExceptionMessage();
                throw;
            }
        }
    }
}
