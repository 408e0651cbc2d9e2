// Stands in for Xamarin.CommunityToolkit's Helpers.XCT (its Init, which the Android head calls) and the
// Converters.IsNotNullOrEmptyConverter that a code-built layout uses.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>The toolkit needs no setting up here.</summary>
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    /// <summary>True when the value is neither null nor an empty or blank string.</summary>
    public class IsNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null && !(value is string text && string.IsNullOrWhiteSpace(text));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
