// Stands in for Xamarin.CommunityToolkit.Markup: the fluent helpers that the code-built layouts call, each
// setting what its name says, as the library documents. They sit in one static class Markup so that both
// "using Xamarin.CommunityToolkit.Markup;" and "using static Xamarin.CommunityToolkit.Markup.Markup;" reach
// them. TextCenterHorizontal/Vertical are for Label only: the app defines the Entry ones itself.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Markup
{
    public static class Markup
    {
        public static T Row<T>(this T bindable, int row) where T : BindableObject
        {
            Grid.SetRow(bindable, row);
            return bindable;
        }

        public static T Column<T>(this T bindable, int column) where T : BindableObject
        {
            Grid.SetColumn(bindable, column);
            return bindable;
        }

        public static T ColumnSpan<T>(this T bindable, int span) where T : BindableObject
        {
            Grid.SetColumnSpan(bindable, span);
            return bindable;
        }

        public static T Width<T>(this T element, double request) where T : VisualElement
        {
            element.WidthRequest = request;
            return element;
        }

        public static T Height<T>(this T element, double request) where T : VisualElement
        {
            element.HeightRequest = request;
            return element;
        }

        public static T Margins<T>(this T view, double left = 0, double top = 0, double right = 0, double bottom = 0) where T : View
        {
            view.Margin = new Thickness(left, top, right, bottom);
            return view;
        }

        public static T Paddings<T>(this T layout, double left = 0, double top = 0, double right = 0, double bottom = 0) where T : Layout
        {
            layout.Padding = new Thickness(left, top, right, bottom);
            return layout;
        }

        public static T FillExpandHorizontal<T>(this T view) where T : View
        {
            view.HorizontalOptions = LayoutOptions.FillAndExpand;
            return view;
        }

        public static T FillExpandVertical<T>(this T view) where T : View
        {
            view.VerticalOptions = LayoutOptions.FillAndExpand;
            return view;
        }

        public static T CenterHorizontal<T>(this T view) where T : View
        {
            view.HorizontalOptions = LayoutOptions.Center;
            return view;
        }

        public static T CenterVertical<T>(this T view) where T : View
        {
            view.VerticalOptions = LayoutOptions.Center;
            return view;
        }

        public static T TopExpand<T>(this T view) where T : View
        {
            view.VerticalOptions = LayoutOptions.StartAndExpand;
            return view;
        }

        public static T BottomExpand<T>(this T view) where T : View
        {
            view.VerticalOptions = LayoutOptions.EndAndExpand;
            return view;
        }

        public static T TextCenterHorizontal<T>(this T label) where T : Label
        {
            label.HorizontalTextAlignment = TextAlignment.Center;
            return label;
        }

        public static T TextCenterVertical<T>(this T label) where T : Label
        {
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }

        /// <summary>
        /// Only a Label, Entry, Picker or Button is accepted here; any other view, such as an
        /// Editor or a SearchBar, fails at run time with ArgumentException. The toolkit's FontSize
        /// instead takes any element with a font size, and the compiler enforces that limit.
        /// </summary>
        public static T FontSize<T>(this T view, double size) where T : View
        {
            switch (view)
            {
                case Label label:
                    label.FontSize = size;
                    break;
                case Entry entry:
                    entry.FontSize = size;
                    break;
                case Picker picker:
                    picker.FontSize = size;
                    break;
                case Button button:
                    button.FontSize = size;
                    break;
                default:
                    throw new ArgumentException(view.GetType().Name + " has no font size");
            }
            return view;
        }

        public static T DynamicResources<T>(this T element, params (BindableProperty property, string key)[] resources) where T : Element
        {
            foreach (var (property, key) in resources)
            {
                element.SetDynamicResource(property, key);
            }
            return element;
        }

        public static T Bind<T>(this T bindable, BindableProperty targetProperty, string path = ".", BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null) where T : BindableObject
        {
            bindable.SetBinding(targetProperty, new Binding(path, mode, converter, converterParameter, stringFormat, source));
            return bindable;
        }

        public static T Assign<T, TVariable>(this T bindable, out TVariable variable) where T : BindableObject, TVariable
        {
            variable = bindable;
            return bindable;
        }

        public static T Invoke<T>(this T bindable, Action<T> action) where T : BindableObject
        {
            action?.Invoke(bindable);
            return bindable;
        }

        public static T TapGesture<T>(this T view, Action<TapGestureRecognizer> init) where T : View
        {
            var gesture = new TapGestureRecognizer();
            init?.Invoke(gesture);
            view.GestureRecognizers.Add(gesture);
            return view;
        }
    }

    public static class GridRowsColumns
    {
        public static GridLength Auto => GridLength.Auto;

        public static GridLength Star => GridLength.Star;

        public static class Rows
        {
            public static RowDefinitionCollection Define(params GridLength[] heights)
            {
                var rows = new RowDefinitionCollection();
                foreach (var height in heights)
                {
                    rows.Add(new RowDefinition { Height = height });
                }
                return rows;
            }
        }

        public static class Columns
        {
            public static ColumnDefinitionCollection Define(params GridLength[] widths)
            {
                var columns = new ColumnDefinitionCollection();
                foreach (var width in widths)
                {
                    columns.Add(new ColumnDefinition { Width = width });
                }
                return columns;
            }
        }
    }
}
