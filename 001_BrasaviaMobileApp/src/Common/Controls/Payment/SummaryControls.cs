/*
 * Builds totals blocks from a two-column grid. Each subclass constructor calls AddRow once per
 * line, in display order, and each call binds the new labels back to a string bindable property on
 * the control itself. Setting a property such as DiscountText therefore updates both the value
 * text and whether that line is shown, with no extra code. Subclasses differ only in which
 * properties they declare and in the header texts and order of their rows.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Payment
{
    /// <summary>
    /// Totals as header/value rows; a row whose value is empty is hidden.
    /// </summary>
    public abstract class SummaryControlBase : ContentView
    {
        /// <summary>
        /// Column 0 takes the remaining width for the header and column 1 sizes to the value, so
        /// the end-aligned values line up at the right edge.
        /// </summary>
        private readonly Grid _grid = new Grid { Padding = new Thickness(16, 8), ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } } };

        protected SummaryControlBase()
        {
            Content = _grid;
        }

        /// <summary>
        /// Every summary property is a string with a null default, and its owner is the subclass
        /// given as T, so each subclass registers its own properties.
        /// </summary>
        protected static BindableProperty Create<T>(string name) => BindableProperty.Create(name, typeof(string), typeof(T));

        /// <summary>
        /// Adds a row: a fixed header, or one bound to headerProperty, and the value bound to valueProperty.
        /// </summary>
        protected void AddRow(string header, BindableProperty valueProperty, BindableProperty headerProperty = null, bool bold = false)
        {
            // The next row index is the current row count, so rows stack in call order starting at
            // 0.
            var row = _grid.RowDefinitions.Count;
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var headerLabel = new Label { Text = header, FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None };
            // A bound header replaces the fixed text once the binding applies, which is why the
            // calls that give a headerProperty pass null as the header.
            if (headerProperty != null)
                headerLabel.SetBinding(Label.TextProperty, new Binding(headerProperty.PropertyName, source: this));
            // The value label copies the header's font attributes, so bold covers the whole row.
            var valueLabel = new Label { HorizontalTextAlignment = TextAlignment.End, FontAttributes = headerLabel.FontAttributes };
            valueLabel.SetBinding(Label.TextProperty, new Binding(valueProperty.PropertyName, source: this));
            // Both labels take their visibility from the value, not the header, so a row that has
            // a header but no value is still hidden.
            foreach (var label in new[] { headerLabel, valueLabel })
                label.SetBinding(IsVisibleProperty, new Binding(valueProperty.PropertyName, source: this, converter: new Converters.StringToBoolConverter()));
            _grid.Children.Add(headerLabel, 0, row);
            _grid.Children.Add(valueLabel, 1, row);
        }
    }

    /// <summary>
    /// Cart totals strip: sum, discount and service.
    /// </summary>
    public class SmallSummaryControl : SummaryControlBase
    {
        public static readonly BindableProperty SumTextProperty = Create<SmallSummaryControl>(nameof(SumText));
        public static readonly BindableProperty DiscountTextProperty = Create<SmallSummaryControl>(nameof(DiscountText));
        public static readonly BindableProperty ServiceHeaderTextProperty = Create<SmallSummaryControl>(nameof(ServiceHeaderText));
        public static readonly BindableProperty ServiceTextProperty = Create<SmallSummaryControl>(nameof(ServiceText));

        public SmallSummaryControl()
        {
            // The service row's header comes from ServiceHeaderText, so both of its labels get
            // their text from bindings.
            AddRow(null, ServiceTextProperty, ServiceHeaderTextProperty);
            AddRow(Service.Localization.AppResources.Common_Discount, DiscountTextProperty);
            AddRow(Service.Localization.AppResources.Common_TotalSum, SumTextProperty, bold: true);
        }

        public string SumText { get => (string)GetValue(SumTextProperty); set => SetValue(SumTextProperty, value); }
        public string DiscountText { get => (string)GetValue(DiscountTextProperty); set => SetValue(DiscountTextProperty, value); }
        public string ServiceHeaderText { get => (string)GetValue(ServiceHeaderTextProperty); set => SetValue(ServiceHeaderTextProperty, value); }
        public string ServiceText { get => (string)GetValue(ServiceTextProperty); set => SetValue(ServiceTextProperty, value); }
    }

    /// <summary>
    /// Order totals block: sum, discount, add-ons, VAT and the total price.
    /// </summary>
    public class SummaryControl : SummaryControlBase
    {
        public static readonly BindableProperty SumTextProperty = Create<SummaryControl>(nameof(SumText));
        public static readonly BindableProperty DiscountTextProperty = Create<SummaryControl>(nameof(DiscountText));
        public static readonly BindableProperty AddonsTextProperty = Create<SummaryControl>(nameof(AddonsText));
        public static readonly BindableProperty VatTextProperty = Create<SummaryControl>(nameof(VatText));
        public static readonly BindableProperty TotalPriceTextProperty = Create<SummaryControl>(nameof(TotalPriceText));
        public static readonly BindableProperty TotalPriceHeaderTextProperty = Create<SummaryControl>(nameof(TotalPriceHeaderText));

        public SummaryControl()
        {
            // Rows appear top to bottom in the order of these calls, with sum first and total
            // last.
            AddRow(Service.Localization.AppResources.Common_Sum, SumTextProperty);
            AddRow(Service.Localization.AppResources.Common_Discount, DiscountTextProperty);
            AddRow(Service.Localization.AppResources.Common_Addons, AddonsTextProperty);
            AddRow(Service.Localization.AppResources.Common_Vat, VatTextProperty);
            // Only the total price row is bold, and its header is bound, like the service header
            // in the small control.
            AddRow(null, TotalPriceTextProperty, TotalPriceHeaderTextProperty, true);
        }

        public string SumText { get => (string)GetValue(SumTextProperty); set => SetValue(SumTextProperty, value); }
        public string DiscountText { get => (string)GetValue(DiscountTextProperty); set => SetValue(DiscountTextProperty, value); }
        public string AddonsText { get => (string)GetValue(AddonsTextProperty); set => SetValue(AddonsTextProperty, value); }
        public string VatText { get => (string)GetValue(VatTextProperty); set => SetValue(VatTextProperty, value); }
        public string TotalPriceText { get => (string)GetValue(TotalPriceTextProperty); set => SetValue(TotalPriceTextProperty, value); }
        public string TotalPriceHeaderText { get => (string)GetValue(TotalPriceHeaderTextProperty); set => SetValue(TotalPriceHeaderTextProperty, value); }
    }
}
