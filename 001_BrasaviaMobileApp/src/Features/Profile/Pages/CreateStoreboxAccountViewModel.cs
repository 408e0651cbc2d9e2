/*
 * View model for the create-account page: it passes the customer service to its base, sets the
 * localized title and replaces the base step that leads to adding a card.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class CreateStoreboxAccountViewModel : StoreboxAccountBaseViewModel
    {
        readonly ICustomerService _customerService;

        public CreateStoreboxAccountViewModel(ICustomerService customerService) : base(customerService)
        {
            _customerService = customerService;

            Title = Common.Service.Localization.AppResources.CreateStoreboxAccountView_Title;
        }

        protected override Task ResolveNavigateToAddCard()
        {
            // Starts the back navigation and the navigation to AddCardInWizardPath together; the
            // returned task completes only when both have finished.
            return Task.WhenAll(
                NavigationHelper.NavigateBackAsync(false),
                NavigationHelper.NavigateToAsync(NavigationHelper.AddCardInWizardPath, true));
        }
    }
}
