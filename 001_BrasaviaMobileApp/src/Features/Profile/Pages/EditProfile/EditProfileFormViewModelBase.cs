/*
 * Holds the shared state and validation for the profile edit forms: five editable fields, a
 * per-field ValidationState, an overall IsValid and an ErrorMessage. A derived class decides which
 * field groups are shown, and the checks, notifications and messages mostly consider only those
 * groups. Every field setter re-runs Validate on a real change. Validate marks the form as
 * validated once the model is loaded, raises notifications for the shown states, picks one error
 * message and raises IsValid. Until that first validation every state reads NotValidated and
 * IsValid is false.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    public abstract class EditProfileFormViewModelBase : CustomerBaseViewModel
    {
        #region Fields

        private string _firstName;
        private string _lastName;
        private string _phone;
        private string _email;
        private string _zipCode;
        /// <summary>
        /// False until Validate first runs after IsLoaded, and nothing here resets it. While it is
        /// false every ValidationState is NotValidated.
        /// </summary>
        private bool _formIsValidated;

        #endregion

        #region Constructor

        public EditProfileFormViewModelBase(ICustomerService customerService) : base(customerService)
        {
        }

        #endregion

        #region Properties

        #region Show

        /// <summary>
        /// A derived class sets these flags; IsValid and Validate skip the checks for groups whose
        /// flag is false.
        /// </summary>
        public abstract bool ShowName { get; }
        public abstract bool ShowEmail { get; }
        public abstract bool ShowPhone { get; }
        public abstract bool ShowZipCode { get; }
        public abstract bool PageSpecificIsInvalid { get; }

        #endregion

        #region Validation

        public string FirstName
        {
            get => _firstName;
            set
            {
                // Assigning an equal value returns early, so normalised write-backs from the
                // validation getters do not loop through Validate again.
                if (value == _firstName)
                    return;

                Set(ref _firstName, value);
                Validate();
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                if (value == _lastName)
                    return;

                Set(ref _lastName, value);
                Validate();
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                if (value == _phone)
                    return;

                Set(ref _phone, value);
                Validate();
            }
        }

        public string Email

        {
            get => _email;
            set
            {
                if (value == _email)
                    return;

                Set(ref _email, value);
                Validate();
            }
        }

        public string ZipCode

        {
            get => _zipCode;
            set
            {
                if (value == _zipCode)
                    return;

                Set(ref _zipCode, value);
                Validate();
            }
        }

        /// <summary>
        /// Invalid only when the name section is shown and the value is blank. For example, "  "
        /// with ShowName true gives Invalid, and with ShowName false gives Valid.
        /// </summary>
        public ValidationState FirstNameValidation => !FormIsValidated
            ? ValidationState.NotValidated
            : string.IsNullOrWhiteSpace(FirstName) &&
              ShowName
                ? ValidationState.Invalid
                : ValidationState.Valid;

        /// <summary>
        /// Unlike the first name, this ignores ShowName, but IsValid and Validate read it only when
        /// ShowName is true.
        /// </summary>
        public ValidationState LastNameValidation => !FormIsValidated
            ? ValidationState.NotValidated
            : string.IsNullOrWhiteSpace(LastName)
                ? ValidationState.Invalid
                : ValidationState.Valid;

        public ValidationState EmailValidation
        {
            get
            {
                if (!FormIsValidated)
                    return ValidationState.NotValidated;

                if (string.IsNullOrWhiteSpace(Email))
                    return ValidationState.Invalid;

                // ValidateEmail returns a validity flag and a rewritten address. If the address
                // differs, this getter writes it back through the Email setter, so reading the
                // state can change Email and re-run Validate.
                var (isValid, newEmail) = ValidateExtensions.ValidateEmail(Email);

                if (!isValid)
                    return ValidationState.Invalid;

                if (Email != newEmail)
                    Email = newEmail;

                return ValidationState.Valid;
            }
        }

        public ValidationState PhoneValidation
        {
            get
            {
                if (!FormIsValidated)
                    return ValidationState.NotValidated;

                // An empty phone counts as Valid, so the field is optional. A whitespace-only
                // value is not empty and goes to ValidatePhone.
                if (string.IsNullOrEmpty(Phone))
                    return ValidationState.Valid;

                var (isValid, newPhoneNumber) = ValidateExtensions.ValidatePhone(Phone, true);

                if (!isValid)
                    return ValidationState.Invalid;

                // As with email, a reformatted number is written back through the setter, which
                // re-runs Validate when it differs.
                if (Phone != newPhoneNumber)
                    Phone = newPhoneNumber;

                return ValidationState.Valid;
            }
        }

        /// <summary>
        /// Postal code is never marked Invalid, and neither IsValid nor Validate checks it.
        /// </summary>
        public ValidationState ZipCodeValidation => !FormIsValidated
            ? ValidationState.NotValidated
            : ValidationState.Valid;

        public bool FormIsValidated
        {
            get => _formIsValidated;
            set => Set(ref _formIsValidated, value);
        }

        /// <summary>
        /// Only groups whose Show flag is true are checked. For example, on the email form an empty
        /// Email gives EmailValidation Invalid, so IsValid returns false.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!FormIsValidated)
                    return false;

                if (ShowName)
                {
                    if (FirstNameValidation == ValidationState.Invalid ||
                        LastNameValidation == ValidationState.Invalid)
                        return false;
                }

                if (ShowEmail &&
                    EmailValidation == ValidationState.Invalid)
                    return false;

                if (ShowPhone &&
                    PhoneValidation == ValidationState.Invalid)
                    return false;

                if (PageSpecificIsInvalid)
                    return false;

                return true;
            }
        }

        #endregion

        #endregion

        #region Functions

        /// <summary>
        /// Before IsLoaded this returns at once, so setter calls made then leave every state at
        /// NotValidated.
        /// </summary>
        protected void Validate()
        {
            if (!IsLoaded)
                return;

            FormIsValidated = true;

            if (ShowName)
            {
                RaisePropertyChanged(() => FirstNameValidation);
                RaisePropertyChanged(() => LastNameValidation);
            }

            if (ShowEmail)
                RaisePropertyChanged(() => EmailValidation);

            if (ShowPhone)
                RaisePropertyChanged(() => PhoneValidation);

            // Only one message is chosen, with the name taking priority over the email. An invalid
            // phone alone clears ErrorMessage, while IsValid still reports false.
            if (ShowName &&
                (FirstNameValidation == ValidationState.Invalid ||
                 LastNameValidation == ValidationState.Invalid))
            {
                ErrorMessage = AppResources.Validation_NoName;
            }
            else if (ShowEmail &&
                     EmailValidation == ValidationState.Invalid)
            {
                ErrorMessage = string.IsNullOrWhiteSpace(Email)
                    ? AppResources.Validation_NoEmail
                    : AppResources.Validation_InvalidEmail;
            }
            else
            {
                ErrorMessage = string.Empty;
            }

            // Raised last so bindings read IsValid after the field states and ErrorMessage are
            // updated.
            RaisePropertyChanged(() => IsValid);
        }

        #endregion
    }
}
