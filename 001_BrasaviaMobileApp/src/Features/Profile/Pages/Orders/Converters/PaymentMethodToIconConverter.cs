/*
 * Maps a payment method string to an SVG icon resource name; only "creditcard" is recognised.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Converters
{
    public class PaymentMethodToIconConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Non-string input gives null, whereas an unrecognised string gives an empty string,
            // so a binding sees the two cases differently.
            if (value is not string)
                return null;

            string paymentMethod = (string)value;

            switch (paymentMethod)
            {
                case "creditcard":
                    return "Icons.icon__creditcard.svg";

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
