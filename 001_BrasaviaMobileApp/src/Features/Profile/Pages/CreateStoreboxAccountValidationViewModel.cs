/*
 * Drives a page where the user types a code to link a Storebox account for the signed-in identity.
 * The email shown on the page comes in as a navigation query parameter. Each new code value is
 * checked locally once the page is loaded: an empty or whitespace code is Invalid, anything else
 * is Valid. The complete command sends the code and the stored username to the customer service.
 * If a user id comes back, it leaves this page for the add-card wizard; otherwise it shows a
 * warning. IsBusyValidating is set and cleared on the UI thread around that call.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Service.Localization;
using Flurl.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    /// <summary>
    /// Shell navigation writes the "email" query value into EmailParameter.
    /// </summary>
    [QueryProperty(nameof(EmailParameter), "email")]
    public class CreateStoreboxAccountValidationViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;

        private string _headerText;
        private string _emailParameter;
        private string _email;
        private string _description;
        private bool _isBusyValidating;
        private string _code;
        private bool _formIsValidated;

        public CreateStoreboxAccountValidationViewModel(ICustomerService customerService)
        {
            _customerService = customerService;

            Title = AppResources.CreateStoreboxAccountValidationView_Title;
            HeaderText = AppResources.CreateStoreboxAccountValidationView_Header;
            Description = AppResources.CreateStoreboxAccountValidationView_Description;
        }

        #region Bindable properties

        public string HeaderText
        {
            get => _headerText;
            set => Set(ref _headerText, value);
        }

        public string EmailParameter
        {
            get => _emailParameter;
            set
            {
                _emailParameter = value;

                // Only a non-null parameter overwrites Email, so a navigation without the query
                // value keeps the current Email.
                if (value != null)
                {
                    Email = value;
                    RaisePropertyChanged(nameof(Email));
                }
            }
        }

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        public bool IsBusyValidating
        {
            get => _isBusyValidating;
            set
            {
                if (IsBusyValidating == value)
                {
                    return;
                }

                Set(ref _isBusyValidating, value);
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                // Writing back the same value returns early, so re-binding an unchanged code does
                // not trigger validation.
                if (value == _code)
                {
                    return;
                }
                Set(ref _code, value);
                // Each distinct edit validates at once, so the form counts as validated from the
                // first change made after load.
                DoValidate();
            }
        }

        /// <summary>
        /// Computed with no backing field, so DoValidate must raise its change. Before the first
        /// validation it is NotValidated; after that, a code of "   " gives Invalid and "1234"
        /// gives Valid.
        /// </summary>
        public ValidationState CodeValidation
        {
            get
            {
                if (!FormIsValidated)
                {
                    return ValidationState.NotValidated;
                }
                else if (string.IsNullOrWhiteSpace(Code))
                {
                    return ValidationState.Invalid;
                }
                return ValidationState.Valid;
            }
        }

        public bool FormIsValidated
        {
            get => _formIsValidated;
            set => Set(ref _formIsValidated, value);
        }

        #endregion Bindable properties

        #region Behaviour

        /// <summary>
        /// Returns false while the form is unvalidated or the code is blank, which makes it true
        /// only when CodeValidation is Valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!FormIsValidated)
                {
                    return false;
                }

                if (CodeValidation == ValidationState.Invalid)
                {
                    return false;
                }
                return true;
            }
        }

        protected void DoValidate()
        {
            // Code changes that arrive before the page is loaded are ignored here, so they do not
            // mark the form as validated.
            if (!IsLoaded)
            {
                return;
            }

            FormIsValidated = true;

            RaisePropertyChanged(() => CodeValidation);
            RaisePropertyChanged(() => IsValid);
        }

        #endregion Behaviour

        #region Command - Send validation

        private TapCommand _completeCommand;

        public TapCommand CompleteCommand
        {
            get
            {
                // Created lazily on first access and then reused for every later binding.
                return _completeCommand ??= new TapCommand(async () =>
                {
                    Dispatcher.RunOnUiThread(() => IsBusyValidating = true);

                    // The username from the stored identity identifies which customer the code is
                    // checked against.
                    var identityInfo = await Settings.GetIdentityAsync();

                    try
                    {
                        // Check if code is valid
                        var storeboxLinkedAccountResponse = await _customerService.ValidateStoreboxLinkAsync(Code, identityInfo.Username, CancellationToken.None);

                        // A null response or a blank UserId counts as a wrong code. The busy flag
                        // is cleared before returning so the page does not stay busy.
                        if (string.IsNullOrWhiteSpace(storeboxLinkedAccountResponse?.UserId))
                        {
                            WarningMessage = AppResources.CreateStoreboxAccountValidationView_WrongCodeWarningMessage;
                            Dispatcher.RunOnUiThread(() => IsBusyValidating = false);
                            return;
                        }

                        // Two back navigations without animation remove this page and the one
                        // beneath it, then the add-card wizard path opens with animation. All
                        // three start together on the UI thread.
                        Dispatcher.RunOnUiThread(async () =>
                        {
                            // Remove this stack page
                            await Task.WhenAll(NavigationHelper.NavigateBackAsync(false),
                                                                                        NavigationHelper.NavigateBackAsync(false),
                                                                                        NavigationHelper.NavigateToAsync(NavigationHelper.AddCardInWizardPath, true)).ConfigureAwait(false);
                        });

                        // Cleared as soon as the navigation is queued, not after it finishes.
                        Dispatcher.RunOnUiThread(() => IsBusyValidating = false);
                    }
                    catch (FlurlHttpException)
                    {
                        // Only Flurl HTTP failures are handled here; they show the generic web
                        // service message and clear the busy state.
                        ShowWebServiceExceptionMessage();
                        Dispatcher.RunOnUiThread(() => IsBusyValidating = false);
                    }
                }, false);
            }
        }

        #endregion Command - Send validation

        #region Command - Cancel

        private TapCommand _cancelCommand;

        // Commands defined in view model
        public TapCommand CancelCommand
        {
            get
            {
                return _cancelCommand ??= new TapCommand(async () =>
                {
                    await NavigationHelper.NavigateBackAsync(true);
                }, false);
            }
        }

        #endregion Command - Cancel

        protected override void WhenEnter()
        {
            // Entering the page runs the inherited Refresh command.
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            // Clears the warning when leaving, so a wrong-code message is not still shown when the
            // page is entered again.
            WarningMessage = null;
        }
    }
}
