/*
 * Maps an order status string to the background colour of its status icon.
 */
using Brasavia.Mobile.App.Styles;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Converters
{
    public class OrderStatusToIconBackgroundColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null or non-string values give null rather than a colour.
            if (value is not string status)
                return null;

            // Matching is exact and case-sensitive: "READY" gives BrasaviaBlueLightColor, while
            // "ready" falls through to the default.
            switch (status)
            {
                case "DRAFT":
                    return StyleHelper.BrasaviaBlueLight2Color;
                case "NEW":
                    return StyleHelper.BrasaviaBlueLight2Color;
                case "PICKING":
                    return StyleHelper.BrasaviaBlueLight2Color;
                case "READY":
                    return StyleHelper.BrasaviaBlueLightColor;
                case "DELIVERED":
                    return StyleHelper.BrasaviaBlueLightColor;
                case "CANCELLED":
                    return StyleHelper.BrasaviaMessageRedDarkColor;

                // Unlisted statuses get the same colour as DRAFT, NEW and PICKING, so any unknown
                // value is still drawn with a colour instead of none.
                default:
                    return StyleHelper.BrasaviaBlueLight2Color;
            }
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
