/*
 * Backs a popup where the user enters a redeem code. Each change to the code runs validation,
 * which marks the form as validated and raises change notifications for the validation state and
 * the overall validity. Validation is skipped until the base view model reports IsLoaded, so edits
 * made before then leave the state at NotValidated. The validate command only sets IsValidating
 * for the length of a three-second wait.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Enums;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    public class AddRedeemCodePopupViewModel : PopUpPageBaseViewModel
    {
        private readonly ICheckoutService _checkoutService;
        private string _redeemCode;
        private bool _isValidating;
        private bool _formIsValidated;
        private TapCommand _validateRedeemCode;
        public AddRedeemCodePopupViewModel(ICheckoutService checkoutService)
        {
            _checkoutService = checkoutService;
           
        }
        public string RedeemCode
        {
            get => _redeemCode;
            set
            {
                // Returning early on an unchanged value keeps a repeated set from marking the form
                // validated.
                if (value == _redeemCode)
                {
                    return;
                }
                Set(ref _redeemCode, value);
                Validate(nameof(RedeemCodeValidation));
            }
        }
        public ValidationState RedeemCodeValidation
        {
            get
            {
                if (!FormIsValidated)
                {
                    return ValidationState.NotValidated;
                }
                // The comparison ignores case, so "VALID" or "Valid" gives Valid. Once the form is
                // validated, any other text gives Invalid.
                if (RedeemCode.ToLowerInvariant() != "valid")
                {
                    return ValidationState.Invalid;   
                }
                return ValidationState.Valid;
            }
        }

        public bool IsValidating
        {
            get => _isValidating;
            set => Set(ref _isValidating, value);
        }

        public bool FormIsValidated
        {
            get => _formIsValidated;
            set => Set(ref _formIsValidated, value);
        }

        public bool FormIsValid => FormIsValidated
                                   && RedeemCodeValidation == ValidationState.Valid;
        
        /// <summary>
        /// The command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public TapCommand ValidateRedeemCode => _validateRedeemCode ?? (_validateRedeemCode = new TapCommand(async () =>
                                                    {
                                                        IsValidating = true;
                                                        await Task.Delay(3 * 1000);
                                                        IsValidating = false;
                                                    }, false));

        protected void Validate(string propertyName = null)
        {
            if (!IsLoaded)
            {
                return;
            }

            // This is set before the notifications so that re-reading RedeemCodeValidation no
            // longer returns NotValidated.
            FormIsValidated = true;
            if (propertyName != null)
            {
                RaisePropertyChanged(propertyName);
            }
            else
            {
                // With no property name given, the redeem code validation state is the one
                // refreshed.
                RaisePropertyChanged(() => RedeemCodeValidation);
            }
            RaisePropertyChanged(() => FormIsValid);
        }

        protected override void WhenEnter()
        {
            // Runs the base Refresh command, if one is set, each time the popup is entered.
            Refresh?.Execute(null);
        }
    }
}
