/*
 * Drives a form that creates a Storebox account from the signed-in customer's e-mail and phone.
 * Refresh fills both fields from the stored customer, and every field setter reruns validation,
 * which sets the per-field states, the error message and IsValid. GoToNextStepCommand either goes
 * straight to the add-card step when the customer already has a Storebox user id, or creates the
 * user and then moves to code validation or the add-card step depending on the result. Derived
 * pages supply the add-card navigation by overriding ResolveNavigateToAddCard. Work after
 * ConfigureAwait(false) can resume off the UI thread, so bound state is changed through
 * Dispatcher.RunOnUiThread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Command;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class StoreboxAccountBaseViewModel : PageBaseViewModel
    {
        #region Service
        private readonly ICustomerService _customerService;
        #endregion

        #region Binding Properties
        private bool _isBusyResolvingNextStep;
        private RelayCommand _validate;
        private RelayCommand _acceptStoreboxConditionsCommand;
        private RelayCommand _acceptStoreboxPersonalConditionsCommand;
        private TapCommand _openStoreboxConditions;
        private TapCommand _openStoreboxPersonalDataPolicy;
        private TapCommand _goToNextStepCommand;
        #endregion

        #region Constructors
        public StoreboxAccountBaseViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
        }
        #endregion

        public bool IsBusyResolvingNextStep
        {
            get
            {
                return _isBusyResolvingNextStep;
            }

            set
            {
                if (IsBusyResolvingNextStep == value)
                    return;

                Set(ref _isBusyResolvingNextStep, value);
            }
        }

        #region Bindings
        /// <summary>
        /// With MvvmLight's RelayCommand, the second argument false means the command does not keep
        /// its action's target alive. The command is built on first read and reused after that.
        /// </summary>
        public RelayCommand Validate => _validate ??= new RelayCommand(DoValidate, false);

        public RelayCommand AcceptStoreboxConditionsCommand => _acceptStoreboxConditionsCommand ??= new RelayCommand(() =>
        {
            AcceptStoreboxConditions = !AcceptStoreboxConditions;
        }, false);

        public RelayCommand AcceptStoreboxPersonalConditionsCommand => _acceptStoreboxPersonalConditionsCommand ??= new RelayCommand(() => 
        {
            AcceptStoreboxPersonalConditions = !AcceptStoreboxPersonalConditions;
        }, false);

        public TapCommand OpenStoreboxConditions => _openStoreboxConditions ??= new TapCommand(async () =>
        {
            var url = Localizer.GetString("CreateStoreboxAccountView_StoreboxConditionsLink", true);

            if (string.IsNullOrEmpty(url))
                return;

            await Browser.OpenAsync(url, new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred });
        }, false);

        public TapCommand OpenStoreboxPersonalDataPolicy => _openStoreboxPersonalDataPolicy ??= new TapCommand(async () =>
        {
            var url = Localizer.GetString("CreateStoreboxAccountView_StoreboxPersonalDataPolicyLink", true);
            
            if (string.IsNullOrEmpty(url))
                return;

            await Browser.OpenAsync(url, new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred });
        }, false);

        /// <summary>
        /// The busy flag is set before any awaits and cleared on every path that returns, including
        /// both error returns, so the view can show progress for the whole step.
        /// </summary>
        public TapCommand GoToNextStepCommand => _goToNextStepCommand ??= new TapCommand(async () =>
        {
            if (!IsConnected(true))
                return;

            Dispatcher.RunOnUiThread(() =>
            {
                IsBusyResolvingNextStep = true;
            });

            // Because of ConfigureAwait(false), the rest of this method may run off the UI thread,
            // which is why busy-flag changes and navigation go through the dispatcher.
            var customerModel = await Settings.GetCustomerAsync().ConfigureAwait(false);

            // A customer who already has a Storebox user id skips account creation and goes
            // directly to the add-card step.
            if (!string.IsNullOrEmpty(customerModel?.StoreboxUserId))
            {
                Dispatcher.RunOnUiThread(async () =>
                {
                    await ResolveNavigateToAddCard().ConfigureAwait(false);

                });

                // This is queued separately from the navigation above, so the flag is cleared
                // without waiting for ResolveNavigateToAddCard to finish.
                Dispatcher.RunOnUiThread(() =>
                {
                    IsBusyResolvingNextStep = false;
                });

                return;
            }

            // A leading plus is stripped from a copy before sending, so "+4512345678" becomes
            // "4512345678", while the bound Phone keeps its plus.
            var phone = Phone;

            if (phone.StartsWith("+"))
                phone = phone.Remove(0, 1);

            if (customerModel == null)
            {
                ErrorMessage = AppResources.ErrorMessage_Default;

                Dispatcher.RunOnUiThread(() =>
                {
                    IsBusyResolvingNextStep = false;
                });

                return;
            }

            // The e-mail is sent as already validated while the phone is not.
            var storeboxUser = new StoreboxUserDto()
            {
                Email = Email,
                EmailValidated = true,
                FirstName = customerModel.FirstName,
                LastName = customerModel.LastName,
                GreenProfile = false,
                Language = Settings.SelectedLanguageCode,
                MobileNumber = phone,
                MobileNumberValidated = false,
            };

            var identity = await Settings.GetIdentityAsync();

            // The customer id goes in as a string. The result decides the next step: Error stops
            // with a message, GotoValidateCode opens the validation page, and any other value
            // continues to the add-card step.
            var createResult = await _customerService.AddStoreboxUserAsync(storeboxUser, identity.Username, customerModel.CustomerId.ToString(), true, CancellationToken.None);

            if(createResult == CreateStoreboxUserResult.Error)
            {
                ErrorMessage = AppResources.ErrorMessage_Default;

                Dispatcher.RunOnUiThread(() =>
                {
                    IsBusyResolvingNextStep = false;
                });

                return;
            }

            if (createResult == CreateStoreboxUserResult.GotoValidateCode)
            {
                // The e-mail is passed on so the validation page knows which address the code
                // belongs to.
                await NavigationHelper.NavigateToCreateStoreboxAccountValidationPageAsync(Email);

                Dispatcher.RunOnUiThread(() =>
                {
                    IsBusyResolvingNextStep = false;
                });

                return;
            }

            Dispatcher.RunOnUiThread(async () =>
            {
                await ResolveNavigateToAddCard().ConfigureAwait(false);

            });

            Dispatcher.RunOnUiThread(() =>
            {
                IsBusyResolvingNextStep = false;
            });

            return;
        }, false);
        #endregion 

        #region Validation
        /// <summary>
        /// Returns NotValidated until the first validation run. A valid number whose normalized
        /// form differs is written back to Phone. That setter runs DoValidate again, which reads
        /// this property once more, and that pass finds Phone already equal to the normalized
        /// value.
        /// </summary>
        public ValidationState PhoneValidation
        {
            get
            {
                if (!FormIsValidated)
                    return ValidationState.NotValidated;

                if (string.IsNullOrWhiteSpace(Phone))
                    return ValidationState.Invalid;

                var result = Phone.ValidatePhone(true);

                if (!result.success)
                    return ValidationState.Invalid;

                if (Phone != result.value)
                    Phone = result.value;

                return ValidationState.Valid;
            }
        }

        /// <summary>
        /// Works like PhoneValidation: a valid address is replaced by the normalized value
        /// ValidateEmail returns when the two differ.
        /// </summary>
        public ValidationState EmailValidation
        {
            get
            {
                if (!FormIsValidated)
                    return ValidationState.NotValidated;

                if (string.IsNullOrWhiteSpace(Email))
                    return ValidationState.Invalid;

                var result = Email.ValidateEmail();

                if (!result.success)
                    return ValidationState.Invalid;

                if (Email != result.value)
                    Email = result.value;

                return ValidationState.Valid;
            }
        }

        private bool _formIsValidated;
        /// <summary>
        /// Stays false until DoValidate first runs after loading, so fields show no error state
        /// before then.
        /// </summary>
        public bool FormIsValidated
        {
            get
            {
                return _formIsValidated;
            }

            set
            {
                Set(ref _formIsValidated, value);
            }
        }

        /// <summary>
        /// Needs a valid phone, a valid e-mail and both sets of conditions accepted. Reading it can
        /// normalize Phone or Email through the validation getters.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!FormIsValidated)
                    return false;

                if (PhoneValidation != ValidationState.Valid)
                    return false;

                if (EmailValidation != ValidationState.Valid)
                    return false;

                return AcceptStoreboxConditions && AcceptStoreboxPersonalConditions;
            }
        }

        /// <summary>
        /// This is skipped until the page is loaded, so setting Email and Phone during refresh
        /// validates only once IsLoaded is true. The error message shows one problem at a time: the
        /// phone first, then a missing e-mail, then an invalid e-mail. It is cleared when neither
        /// field is invalid.
        /// </summary>
        private void DoValidate()
        {
            if (!IsLoaded)
                return;

            FormIsValidated = true;
            // Raising these makes bound views read the getters again, and that read also applies
            // any normalization.
            RaisePropertyChanged(() => PhoneValidation);
            RaisePropertyChanged(() => EmailValidation);

            if (PhoneValidation == ValidationState.Invalid)
                ErrorMessage = AppResources.Validation_NoPhone;
            else if (EmailValidation == ValidationState.Invalid)
            {
                if (string.IsNullOrWhiteSpace(Email))
                    ErrorMessage = AppResources.Validation_NoEmail;
                else
                    ErrorMessage = AppResources.Validation_InvalidEmail;
            }
            else
                ErrorMessage = string.Empty;

            // Raised last, so IsValid is read after both fields have been normalized.
            RaisePropertyChanged(() => IsValid);
        }
        #endregion

        #region Bindable Properties
        private bool _acceptStoreboxConditions;
        public bool AcceptStoreboxConditions
        {
            get
            {
                return _acceptStoreboxConditions;
            }

            set
            {
                if (value == AcceptStoreboxConditions)
                    return;

                Set(ref _acceptStoreboxConditions, value);
                // Ticking or unticking a condition changes IsValid, so validation runs again.
                DoValidate();
            }
        }

        private bool _acceptStoreboxPersonalConditions;
        public bool AcceptStoreboxPersonalConditions
        {
            get
            {
                return _acceptStoreboxPersonalConditions;
            }

            set
            {
                if (value == AcceptStoreboxPersonalConditions)
                    return;

                Set(ref _acceptStoreboxPersonalConditions, value);
                DoValidate();
            }
        }

        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                if (value == Email)
                    return;

                Set(ref _email, value);
                DoValidate();
            }
        }

        private string _phone;
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                if (value == Phone)
                    return;

                Set(ref _phone, value);
                // Every edit validates again, so error messages update while the user types.
                DoValidate();
            }
        }
        #endregion

        #region Overrides
        protected override void WhenEnter()
        {
            // The form is filled only on first entry, which keeps values the user has already
            // edited when they return to the page.
            if (!IsLoaded)
                Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            // Clearing the message on leave means an old error is not shown when the page is
            // entered again.
            ErrorMessage = null;
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            // With no stored customer, both fields are set to null.
            Dispatcher.RunOnUiThread(() =>
            {
                Email = customer?.Email;
                Phone = customer?.PhoneNumber;
            });
        }
        #endregion

        #region Virtual Methods

        /// <summary>
        /// The default does nothing, so with this base class alone the add-card paths only clear
        /// the busy flag.
        /// </summary>
        protected virtual Task ResolveNavigateToAddCard()
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
