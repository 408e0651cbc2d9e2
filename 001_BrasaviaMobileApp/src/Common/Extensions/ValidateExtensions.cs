/*
 * Normalizes and checks phone country codes, phone numbers and e-mail addresses. Each check
 * returns a success flag plus the normalized value on success, or null on failure. Phone inputs
 * have their spaces removed before being matched against anchored digit patterns, and e-mails are
 * parsed with MailAddress.
 */
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class ValidateExtensions
    {
        /// <summary>
        /// A plus sign followed by one to three digits.
        /// </summary>
        private static readonly Regex PhoneCountryCode =
            new Regex("^(\\+[0-9]{1,3})$", RegexOptions.Compiled);

        /// <summary>
        /// Six to fourteen digits, with no plus sign.
        /// </summary>
        private static readonly Regex Phone =
            new Regex("^([0-9]{6,14})$", RegexOptions.Compiled);

        /// <summary>
        /// A plus sign followed by 6 to 14 digits, with the country code counted among those
        /// digits.
        /// </summary>
        private static readonly Regex PhoneWithPhoneCountryCode =
            new Regex("^(\\+[0-9]{6,14})$", RegexOptions.Compiled);

        public static (bool success, string value) ValidatePhoneCountryCode(this string phoneCountryCodeString)
        {
            if (string.IsNullOrWhiteSpace(phoneCountryCodeString))
            {
                return (false, null);
            }

            if (phoneCountryCodeString.Contains(" "))
            {
                phoneCountryCodeString = phoneCountryCodeString.Replace(" ", "");
            }

            if (!phoneCountryCodeString.StartsWith("+"))
            {
                // A plus is added when missing, so "47", "+47" and "4 7" all give "+47".
                phoneCountryCodeString = phoneCountryCodeString.Insert(0, "+");
            }

            var result = PhoneCountryCode.Match(phoneCountryCodeString);
            return result.Success ? (true, result.Value) : (false, null);
        }

        public static (bool success, string value) ValidatePhone(this string phoneNumberString, bool allowStartingZeros)
        {
            if (string.IsNullOrWhiteSpace(phoneNumberString))
            {
                return (false, null);
            }

            if (phoneNumberString.Contains(" "))
            {
                phoneNumberString = phoneNumberString.Replace(" ", "");
            }

            if (!allowStartingZeros)
            {
                // When leading zeros are not allowed, a leading "00" or else a single leading "0"
                // is dropped; for example, "0047 123456" becomes "47123456", which then matches
                // the plain pattern.
                if (phoneNumberString.Length >= 2 && phoneNumberString.Substring(0, 2) == "00")
                {
                    phoneNumberString = phoneNumberString.Substring(2);
                }
                else if (phoneNumberString.Substring(0, 1) == "0")
                {
                    phoneNumberString = phoneNumberString.Substring(1);
                }
            }

            // A plus-prefixed number that fails the international pattern falls through to the
            // plain pattern, which has no plus and so also fails.
            if (phoneNumberString.StartsWith("+"))
            {
                var resultWithPhoneCountryCode = PhoneWithPhoneCountryCode.Match(phoneNumberString);
                if (resultWithPhoneCountryCode.Success)
                {
                    return (true, resultWithPhoneCountryCode.Value);
                }
            }

            var result = Phone.Match(phoneNumberString);
            return result.Success ? (true, result.Value) : (false, null);
        }

        public static (bool success, string value) ValidateEmail(this string emailString)
        {
            if (string.IsNullOrWhiteSpace(emailString))
            {
                return (false, null);
            }

            try
            {
                var emailAddress = new MailAddress(emailString);
                return emailAddress?.Address == emailString ? (true, emailString) : (false, null);
            }
            catch (FormatException)
            {
                // Malformed addresses make MailAddress throw FormatException, which is turned into
                // a failure result.
                return (false, null);
            }
        }
    }
}
