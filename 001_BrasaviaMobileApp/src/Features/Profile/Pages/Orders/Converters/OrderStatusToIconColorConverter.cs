/*
 * Maps an order status string to the colour of its status icon, using the same six statuses as the
 * background converter.
 */
using Brasavia.Mobile.App.Styles;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Converters
{
    public class OrderStatusToIconColorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null or non-string values give null.
            if (value is not string status)
                return null;

            switch (status)
            {
                case "DRAFT":
                    return StyleHelper.BrasaviaBlueLightColor;
                case "NEW":
                    return StyleHelper.BrasaviaBlueLightColor;
                case "PICKING":
                    return StyleHelper.BrasaviaBlueLightColor;
                // READY, DELIVERED and CANCELLED turn white; these are exactly the three statuses
                // that the background converter does not give BrasaviaBlueLight2Color.
                case "READY":
                    return StyleHelper.BrasaviaWhiteColor;
                case "DELIVERED":
                    return StyleHelper.BrasaviaWhiteColor;
                case "CANCELLED":
                    return StyleHelper.BrasaviaWhiteColor;

                // Unmatched or differently cased statuses fall back to BrasaviaBlueLightColor, the
                // same as DRAFT, NEW and PICKING.
                default:
                    return StyleHelper.BrasaviaBlueLightColor;
            }
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
