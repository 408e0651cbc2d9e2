/*
 * Turns an order status string into its localized label from AppResources.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Converters
{
    public class OrderStatusToTextConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Null or non-string values give null, not the Unknown label.
            if (value is not string status)
                return null;

            // Each known status maps to its own resource, e.g. "PICKING" gives
            // AppResources.OrderStatus_Picking; the culture argument is not used, the text is
            // whatever AppResources returns.
            switch (status)
            {
                case "DRAFT":
                    return AppResources.OrderStatus_Draft;
                case "NEW":
                    return AppResources.OrderStatus_New;
                case "PICKING":
                    return AppResources.OrderStatus_Picking;
                case "READY":
                    return AppResources.OrderStatus_Ready;
                case "DELIVERED":
                    return AppResources.OrderStatus_Delivered;
                case "CANCELLED":
                    return AppResources.OrderStatus_Cancelled;

                // Statuses outside the six cases, including differently cased ones, show
                // OrderStatus_Unknown instead of the raw code.
                default:
                    return AppResources.OrderStatus_Unknown;
            }
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
