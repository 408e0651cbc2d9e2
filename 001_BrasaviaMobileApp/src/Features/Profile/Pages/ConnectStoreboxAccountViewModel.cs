/*
 * View model for the page that connects a Storebox account. It sets a localized title and offers a
 * cancel command that navigates back. It overrides the base step that moves on to adding a card.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
	public class ConnectStoreboxAccountViewModel : StoreboxAccountBaseViewModel
	{
        #region Properties, indexers

        private readonly ICustomerService _customerService;

        /// <summary>
        /// Built lazily on first read and cached, so bindings reuse one instance.
        /// </summary>
        public TapCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new TapCommand(async () =>
        {
            await NavigationHelper.NavigateBackAsync(true);
        }, false));
        private TapCommand _cancelCommand;

        #endregion

        #region Constructors

        public ConnectStoreboxAccountViewModel(ICustomerService customerService) : base(customerService)
		{
            _customerService = customerService;

            Title = AppResources.ConnectStoreboxAccountView_Title;
        }

        #endregion

        #region Methods (protected)

        protected override Task ResolveNavigateToAddCard()
        {
            // The three navigation calls start in argument order without awaiting each other: two
            // back steps without animation, then an animated push of the add-card wizard page.
            // WhenAll completes once all three tasks finish.
            return Task.WhenAll(
                NavigationHelper.NavigateBackAsync(false),
                NavigationHelper.NavigateBackAsync(false),
                NavigationHelper.NavigateToAsync(NavigationHelper.AddCardInWizardPath, true)
            );
        }

        #endregion
    }
}
