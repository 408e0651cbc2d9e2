using System;
using System.Collections;
using System.Globalization;
using Brasavia.Mobile.App.Styles;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Converters
{
    /// <summary>
    /// Base of the one-way converters below: ConvertBack is not supported.
    /// </summary>
    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>value != null.</summary>
    public class IsNotNullConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
    }

    /// <summary>value == null.</summary>
    public class IsNullConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value == null;
    }

    /// <summary>Negates a bool, both ways; anything that is not true counts as false.</summary>
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }

    /// <summary>The value's text in upper case (current culture); null stays null.</summary>
    public class ToUpperValueConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value?.ToString().ToUpper(culture ?? CultureInfo.CurrentCulture);
    }

    /// <summary>True when the value's text is neither null nor blank.</summary>
    public class StringToBoolConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !string.IsNullOrWhiteSpace(value?.ToString());
    }

    /// <summary>True (disabled, e.g. a picked row) gives the dimmed DisabledOpacity, otherwise full opacity.</summary>
    public class DisableConverter : OneWayConverter
    {
        public const double DisabledOpacity = 0.4;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool b && b ? DisabledOpacity : 1d;
    }

    /// <summary>Black or white, whichever reads on the given background colour.</summary>
    public class ContrastTextColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            StyleHelper.GetContrastColor(value is Color c ? c : Color.Transparent);
    }

    /// <summary>Item count times the row height given as parameter.</summary>
    public class ListItemsAutoSizeConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            System.Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture) * System.Convert.ToDouble(parameter ?? 0, CultureInfo.InvariantCulture);
    }

    /// <summary>True when the number is greater than the parameter (0 when none is given).</summary>
    public class IsGreaterThanConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null && System.Convert.ToDouble(value, CultureInfo.InvariantCulture) > System.Convert.ToDouble(parameter ?? 0, CultureInfo.InvariantCulture);
    }

    /// <summary>True when the collection (or text) contains the parameter.</summary>
    public class ContainsConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string s)
                return parameter != null && s.Contains(parameter.ToString());
            if (value is IEnumerable items)
            {
                foreach (var item in items)
                {
                    if (Equals(item, parameter) || (item != null && parameter != null && item.ToString() == parameter.ToString()))
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>A category with sub categories shows the chevron, a leaf category no icon.</summary>
    public class SubCategoryIconConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            HasSubCategories(value) ? "Icons.icon__arrow--chevron.svg" : null;

        internal static bool HasSubCategories(object value) =>
            value is bool b ? b : value is int n ? n > 0 : value is ICollection c && c.Count > 0;
    }

    /// <summary>A category with sub categories shows their number, a leaf category nothing.</summary>
    public class SubCategoryTextConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is ICollection c && c.Count > 0 ? c.Count.ToString(culture) : value is int n && n > 0 ? n.ToString(culture) : string.Empty;
    }

    /// <summary>An editable value that is set shows the pen (edit), an empty one the plus (add).</summary>
    public class ValueToIconConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrEmpty(value?.ToString()) ? "Icons.icon__plus.svg" : "Icons.icon__pen.svg";
    }
}
