/*
 * Holds the checkout section for naming someone else to collect the order: a toggle, first and
 * last name, a phone country code and number, and a flag for sending that person an SMS. Field
 * setters store a changed value and call Validate with the matching validation property name.
 * Validate marks the form as validated, but only once the base reports IsLoaded, and then raises
 * change notifications for that state and for IsValid. The validation getters work out their state
 * from the current fields on each read, and the phone getters also write the formatted value back.
 * GetModuleData then packs the fields under fixed keys.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using static Brasavia.Mobile.App.Business.Startup.Market.MarketLanguageService;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Enums;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    public class OtherPickupPersonViewModel : CheckoutSectionBase
    {
        public OtherPickupPersonViewModel()
        {
            // Only the placeholder is seeded from the selected market;
            // OtherPickupPersonPhoneCountryCode itself stays unset until the user or the
            // validation write-back assigns it.
            PhoneCountryCodePlaceholder = GetPhoneCountryCodeForMarket(Settings.SelectedMarket);
        }

        /// <summary>
        /// Keys of the dictionary built by GetModuleData.
        /// </summary>
        private const string MODULE_DATA_FIRSTNAME = "MODULE_DATA_FIRSTNAME";
        private const string MODULE_DATA_LASTNAME = "MODULE_DATA_LASTNAME";
        private const string MODULE_DATA_TELEPHONE = "MODULE_DATA_TELEPHONE";

        private bool _useOtherPickupPerson;
        private string _otherPickupPersonFirstName;
        private string _otherPickupPersonLastName;
        private string _phoneCountryCodePlaceholder;
        private string _otherPickupPersonPhoneCountryCode;
        private string _otherPickupPersonPhone;
        private bool _sendSmsToOtherPickupPerson;
        private RelayCommand _sendSmsToOtherPickupPersonCommand;
        private bool _formIsValidated;

        #region Properties

        public bool UseOtherPickupPerson
        {
            get => _useOtherPickupPerson;
            set
            {
                // Reassigning the current value returns early, so no change notification is
                // raised.
                if (value == _useOtherPickupPerson)
                {
                    return;
                }

                // This setter does not call Validate, so switching the section on or off leaves
                // the name and phone states unrefreshed until the next Validate call.
                Set(ref _useOtherPickupPerson, value);
            }
        }

        public string OtherPickupPersonFirstName
        {
            get => _otherPickupPersonFirstName;
            set
            {
                if (value == _otherPickupPersonFirstName)
                {
                    return;
                }

                Set(ref _otherPickupPersonFirstName, value);
                // Refreshes only this field's validation state and IsValid, not the other fields.
                Validate(nameof(OtherPickupPersonFirstNameValidation));
            }
        }

        public string OtherPickupPersonLastName
        {
            get => _otherPickupPersonLastName;
            set
            {
                if (value == _otherPickupPersonLastName)
                {
                    return;
                }

                Set(ref _otherPickupPersonLastName, value);
                Validate(nameof(OtherPickupPersonLastNameValidation));
            }
        }

        public string PhoneCountryCodePlaceholder
        {
            get => _phoneCountryCodePlaceholder;
            set
            {
                if (value == _phoneCountryCodePlaceholder)
                {
                    return;
                }

                Set(ref _phoneCountryCodePlaceholder, value);
            }
        }

        public string OtherPickupPersonPhoneCountryCode
        {
            get => _otherPickupPersonPhoneCountryCode;
            set
            {
                if (value == _otherPickupPersonPhoneCountryCode)
                {
                    return;
                }

                Set(ref _otherPickupPersonPhoneCountryCode, value);
                Validate(nameof(OtherPickupPersonPhoneCountryCodeValidation));
            }
        }

        public string OtherPickupPersonPhone
        {
            get => _otherPickupPersonPhone;
            set
            {
                if (value == _otherPickupPersonPhone)
                {
                    return;
                }

                Set(ref _otherPickupPersonPhone, value);
                Validate(nameof(OtherPickupPersonPhoneValidation));
            }
        }

        /// <summary>
        /// Like UseOtherPickupPerson, this setter does not trigger validation.
        /// </summary>
        public bool SendSmsToOtherPickupPerson
        {
            get => _sendSmsToOtherPickupPerson;
            set
            {
                if (value == _sendSmsToOtherPickupPerson)
                {
                    return;
                }

                Set(ref _sendSmsToOtherPickupPerson, value);
            }
        }

        /// <summary>
        /// Created on first access and cached in the field. Each run flips the flag through the
        /// property setter, so bindings get the change notification.
        /// </summary>
        public RelayCommand SendSmsToOtherPickupPersonCommand => _sendSmsToOtherPickupPersonCommand ??
                                                                 (_sendSmsToOtherPickupPersonCommand =
                                                                     new RelayCommand(() =>
                                                                     {
                                                                         SendSmsToOtherPickupPerson =
                                                                             !SendSmsToOtherPickupPerson;
                                                                     }));

        public ValidationState OtherPickupPersonFirstNameValidation
        {
            get
            {
                // Before any validation pass the field shows no error, even when it is empty.
                if (!FormIsValidated)
                {
                    return ValidationState.NotValidated;
                }

                // Names are only required while the section is switched on.
                if (!UseOtherPickupPerson)
                {
                    return ValidationState.NotValidated;
                }

                // Whitespace counts as empty, so a first name of "  " gives Invalid.
                if (UseOtherPickupPerson && string.IsNullOrWhiteSpace(OtherPickupPersonFirstName))
                {
                    return ValidationState.Invalid;
                }

                return ValidationState.Valid;
            }
        }

        public ValidationState OtherPickupPersonLastNameValidation
        {
            get
            {
                if (!FormIsValidated)
                {
                    return ValidationState.NotValidated;
                }

                if (!UseOtherPickupPerson)
                {
                    return ValidationState.NotValidated;
                }

                if (UseOtherPickupPerson && string.IsNullOrWhiteSpace(OtherPickupPersonLastName))
                {
                    return ValidationState.Invalid;
                }

                return ValidationState.Valid;
            }
        }

        public ValidationState OtherPickupPersonPhoneCountryCodeValidation
        {
            get
            {
                // Before validation, a code that already passes is shown as Valid and anything
                // else as NotValidated. The user gets positive feedback while typing, but errors
                // appear only after validation.
                if (!FormIsValidated)
                {
                    if (OtherPickupPersonPhoneCountryCode.ValidatePhoneCountryCode().success)
                    {
                        return ValidationState.Valid;
                    }

                    return ValidationState.NotValidated;
                }

                // Phone fields are only checked when both the section and the SMS option are on.
                if (!UseOtherPickupPerson || !SendSmsToOtherPickupPerson)
                {
                    return ValidationState.NotValidated;
                }

                var (phoneCountryCodeIsValid, formattedPhoneCountryCode) =
                    OtherPickupPersonPhoneCountryCode.ValidatePhoneCountryCode();
                if (!phoneCountryCodeIsValid)
                {
                    return ValidationState.Invalid;
                }

                // The getter has a side effect. Assigning the formatted code goes through the
                // setter, which raises notifications and calls Validate for this property again.
                // The inequality check keeps an already formatted value from being reassigned.
                if (OtherPickupPersonPhoneCountryCode != formattedPhoneCountryCode)
                {
                    OtherPickupPersonPhoneCountryCode = formattedPhoneCountryCode;
                }

                return ValidationState.Valid;
            }
        }

        public ValidationState OtherPickupPersonPhoneValidation
        {
            get
            {
                // Same pattern as the country code: before validation only a passing number is
                // marked, as Valid.
                if (!FormIsValidated)
                {
                    if (OtherPickupPersonPhone.ValidatePhone(false).success)
                    {
                        return ValidationState.Valid;
                    }

                    return ValidationState.NotValidated;
                }

                if (!UseOtherPickupPerson || !SendSmsToOtherPickupPerson)
                {
                    return ValidationState.NotValidated;
                }

                // The phone is checked with the same extension the pre-validation branch uses, and
                // its formatted result is written back below.
                var (phoneIsValid, formattedPhone) = OtherPickupPersonPhone.ValidatePhone(false);
                if (!phoneIsValid)
                {
                    return ValidationState.Invalid;
                }

                if (OtherPickupPersonPhone != formattedPhone)
                {
                    // Reassigning through the setter reruns Validate for this property, which
                    // raises the notification again. The comparison stops a repeat write once the
                    // value matches the formatted result.
                    OtherPickupPersonPhone = formattedPhone;
                }

                return ValidationState.Valid;
            }
        }

        public bool FormIsValidated
        {
            get => _formIsValidated;
            set => Set(ref _formIsValidated, value);
        }

        /// <summary>
        /// Stays false until a validation pass has run. When the section is off, it is true
        /// whatever the fields hold. For example, with the section on, SMS off and names "Ana" and
        /// "Silva", it is true even with an empty phone, because the phone checks are skipped.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!FormIsValidated)
                {
                    return false;
                }

                if (UseOtherPickupPerson)
                {
                    // At this point FormIsValidated and UseOtherPickupPerson are both true, so
                    // each name getter returns Valid or Invalid. Reading the phone getters below
                    // can also reformat the phone fields.
                    if (OtherPickupPersonFirstNameValidation == ValidationState.Invalid ||
                        OtherPickupPersonLastNameValidation == ValidationState.Invalid)
                    {
                        return false;
                    }

                    if (SendSmsToOtherPickupPerson)
                    {
                        if (OtherPickupPersonPhoneCountryCodeValidation ==
                            ValidationState.Invalid ||
                            OtherPickupPersonPhoneValidation == ValidationState.Invalid)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Refreshes all four states and IsValid, then returns IsValid. If the section is not yet
        /// loaded, the inner call does nothing, so the result stays false unless an earlier pass
        /// set FormIsValidated.
        /// </summary>
        public bool Validate()
        {
            Validate(null);
            return IsValid;
        }

        #endregion

        /// <summary>
        /// Values are included even when UseOtherPickupPerson is false. The telephone entry joins
        /// code and number with no separator; for example "+55" and "11987654321" give
        /// "+5511987654321". A null part adds nothing, so two nulls give an empty string.
        /// </summary>
        public Dictionary<string, string> GetModuleData()
        {
            return new Dictionary<string, string>
            {
                {MODULE_DATA_FIRSTNAME, OtherPickupPersonFirstName},
                {MODULE_DATA_LASTNAME, OtherPickupPersonLastName},
                {MODULE_DATA_TELEPHONE, OtherPickupPersonPhoneCountryCode + OtherPickupPersonPhone}
            };
        }

        /// <summary>
        /// Does nothing until the base reports IsLoaded, so edits made before loading neither flag
        /// the form nor show errors.
        /// </summary>
        protected void Validate(string propertyName = null)
        {
            if (!IsLoaded)
            {
                return;
            }

            // Nothing in this class sets the flag back to false, so one validation pass leaves all
            // later reads in validated mode.
            FormIsValidated = true;

            // A named property refreshes just that state; null refreshes all four states.
            if (propertyName != null)
            {
                RaisePropertyChanged(propertyName);
            }
            else
            {
                RaisePropertyChanged(() => OtherPickupPersonFirstNameValidation);
                RaisePropertyChanged(() => OtherPickupPersonLastNameValidation);
                RaisePropertyChanged(() => OtherPickupPersonPhoneCountryCodeValidation);
                RaisePropertyChanged(() => OtherPickupPersonPhoneValidation);
            }

            // Raised last so that IsValid is recomputed after the individual states have been
            // announced.
            RaisePropertyChanged(() => IsValid);
        }

        /// <summary>
        /// Nothing is refreshed on a language change, and the placeholder keeps the market value
        /// set in the constructor.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
        }
    }
}
