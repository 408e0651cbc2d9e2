/*
 * Turns a payment method string into its localized label; only "creditcard" has one, from
 * AppResources.PaymentMethod_CreditCard.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Converters
{
    public class PaymentMethodToTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Non-string input gives null.
            if (value is not string)
                return null;

            string paymentMethod = (string)value;

            // Matching is exact, so "CreditCard" or any other method gives an empty string rather
            // than null or the raw value.
            switch (paymentMethod)
            {
                case "creditcard":
                    return AppResources.PaymentMethod_CreditCard;

                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
