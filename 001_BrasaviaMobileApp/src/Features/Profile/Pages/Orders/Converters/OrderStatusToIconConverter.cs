/*
 * Picks an SVG icon resource name for an order status string, one distinct icon per known status.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Converters
{
    public class OrderStatusToIconConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Non-string input, including null, yields null rather than the help icon.
            if (value is not string status)
                return null;

            // Only the name string is returned; for example "DELIVERED" gives
            // "Icons.icon__check--circle.svg".
            switch (status)
            {
                case "DRAFT":
                    return "Icons.icon__file.svg";
                case "NEW":
                    return "Icons.icon__send.svg";
                case "PICKING":
                    return "Icons.icon__file--text.svg";
                case "READY":
                    return "Icons.icon__box.svg";
                case "DELIVERED":
                    return "Icons.icon__check--circle.svg";
                case "CANCELLED":
                    return "Icons.icon__close.svg";
               
                // Any status outside the six cases, including a lower-case spelling of one, gets
                // the help icon, so unknown values still show something.
                default:
                    return "Icons.icon__help.svg";
            }
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
