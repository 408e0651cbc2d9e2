/*
 * View model for a page shown while no customer is stored, so the discount code cannot yet be
 * shown. Entering the page executes Refresh, and RefreshAsync reads the stored customer, sets the
 * login flags on the UI thread, and navigates back once a customer exists.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class LoginToViewDiscountCodeViewModel : PageBaseViewModel
    {
        #region MemberFields

        bool _isLoggedIn;

        #endregion MemberFields

        #region Properties

        // Controls what's visible
        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set
            {
                Set(ref _isLoggedIn, value);
                // IsNotLoggedIn is computed from IsLoggedIn and has no setter, so its change must
                // be raised here for bindings to update.
                RaisePropertyChanged(() => IsNotLoggedIn);
            }
        }

        public bool IsNotLoggedIn => !IsLoggedIn;

        #endregion Properties

        public LoginToViewDiscountCodeViewModel()
        {
            Title = AppResources.AppAreas_DiscountCode;
        }

        #region Override Lifecycle Methods

        protected override void WhenEnter()
        {
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {

        }

        #endregion Override Lifecycle Methods

        protected override async Task RefreshAsync(object parameter)
        {
            // ConfigureAwait(false) lets the rest of the method run off the UI thread, which is
            // why both updates below go through the dispatcher.
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);


            Dispatcher.RunOnUiThread(() =>
            {
                // If the customer is valid we're logged in
                IsLoggedIn = customer != null;
            });

            Dispatcher.RunOnUiThread(async () =>
            {
                if (customer != null)
                {
                    // Waits 200 ms before going back. With a null customer the page stays open.
                    await Task.Delay(200);
                    await NavigationHelper.NavigateBackAsync().ConfigureAwait(false);
                }
            });
        }
    }
}
