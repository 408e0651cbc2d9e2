/*
 * Builds, in code, the list cell for one receipt line: a CustomViewCell holding a four-column grid
 * with six rows. Row 0 shows item number, quantity, unit price and total price. Row 1 holds a
 * translated heading and row 2 the name. Rows 3 and 4 repeat warranty and document templates
 * through BindableLayout, and row 5 is a one-unit separator. Styles and templates are looked up by
 * key, first through parentValues in array order and then in the application resources, so
 * parentValues must be set before LoadDataTemplate runs.
 */
namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    using Brasavia.Mobile.App.Common;
    using Brasavia.Mobile.App.Common.Controls;
    using Brasavia.Mobile.App.Common.Service.Localization;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ReceiptView : BaseContentPage<ReceiptViewModel>
    {
        private sealed partial class LineCellTemplate
        {
            /// <summary>
            /// Ordered chain of objects searched for resources; FindResource enumerates it with
            /// foreach, so a null array throws when the cell is built.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call returns a new cell whose bindings resolve against its BindingContext,
            /// mostly under its Model property.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var receiptCell = new CustomViewCell();
                receiptCell.SetValue(CustomViewCell.HideSelectionProperty, true);

                // The side padding is unboxed from the PageSideMargin resource; if no source has
                // that key, FindResource returns null and the cast to double throws.
                var receiptGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(
                        (double)FindResource("PageSideMargin"),
                        24d,
                        (double)FindResource("PageSideMargin"),
                        0d),
                };
                // The star column gets whatever width remains after the fixed 70 + 90 + 70 = 230
                // units. For example, a 360-wide grid with 16 padding per side leaves 360 - 32 -
                // 230 = 98 for the item number.
                receiptGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                receiptGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                receiptGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                receiptGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                // Three fixed 24-unit rows hold the price line, heading and name. Two Auto rows
                // size to the warranty and document lists, and the final 1-unit row holds the
                // separator.
                receiptGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
                receiptGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
                receiptGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
                receiptGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                receiptGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                receiptGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var itemNumberLabel = new Label();
                Grid.SetRow(itemNumberLabel, 0);
                Grid.SetColumn(itemNumberLabel, 0);
                itemNumberLabel.Style = (Style)FindResource("NormalSizeLabelStyle");
                itemNumberLabel.SetBinding(Label.TextProperty, "Model.ItemNumber");
                receiptGrid.Children.Add(itemNumberLabel);

                var quantityLabel = new Label();
                Grid.SetRow(quantityLabel, 0);
                Grid.SetColumn(quantityLabel, 1);
                quantityLabel.Style = (Style)FindResource("NormalSizeLabelStyle");
                // N0 shows the quantity with group separators and no decimals, e.g. 1234 becomes
                // "1,234" under an en-US culture.
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Model.Quantity", stringFormat: "{0:N0}"));
                receiptGrid.Children.Add(quantityLabel);

                var itemPriceLabel = new Label();
                Grid.SetRow(itemPriceLabel, 0);
                Grid.SetColumn(itemPriceLabel, 2);
                itemPriceLabel.Style = (Style)FindResource("NormalSizeLabelStyle");
                // The prices are bound without a format, so their text comes from the bound
                // value's own string conversion.
                itemPriceLabel.SetBinding(Label.TextProperty, "Model.ItemPrice");
                receiptGrid.Children.Add(itemPriceLabel);

                var totalPriceLabel = new Label();
                Grid.SetRow(totalPriceLabel, 0);
                Grid.SetColumn(totalPriceLabel, 3);
                totalPriceLabel.Style = (Style)FindResource("NormalSizeLabelStyle");
                totalPriceLabel.SetBinding(Label.TextProperty, "Model.TotalPrice");
                receiptGrid.Children.Add(totalPriceLabel);

                var descriptionLabel = new Label();
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetColumnSpan(descriptionLabel, 4);
                descriptionLabel.Style = (Style)FindResource("NormalSizeAndBoldLabelStyle");
                // The heading is resolved once, when the cell is built, through TranslateExtension
                // with a null service provider. It is a plain string rather than a binding, so it
                // stays the same for every item this cell shows.
                descriptionLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "ReceiptView_Description" }).ProvideValue(null);
                receiptGrid.Children.Add(descriptionLabel);

                var nameLabel = new Label();
                Grid.SetRow(nameLabel, 2);
                Grid.SetColumn(nameLabel, 0);
                Grid.SetColumnSpan(nameLabel, 4);
                nameLabel.Style = (Style)FindResource("NormalSizeLabelStyle");
                nameLabel.SetBinding(Label.TextProperty, "Model.Name");
                receiptGrid.Children.Add(nameLabel);

                var warrantiesLayout = new StackLayout();
                Grid.SetRow(warrantiesLayout, 3);
                Grid.SetColumn(warrantiesLayout, 0);
                Grid.SetColumnSpan(warrantiesLayout, 4);
                // Warranty rows use the WarrantyDataTemplate resource for each item of
                // Model.Warranties, and the whole list is shown only while Model.HasWarranties is
                // true.
                warrantiesLayout.SetValue(BindableLayout.ItemTemplateProperty, FindResource("WarrantyDataTemplate"));
                warrantiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Model.Warranties");
                warrantiesLayout.SetBinding(VisualElement.IsVisibleProperty, "Model.HasWarranties");
                receiptGrid.Children.Add(warrantiesLayout);

                var documentsLayout = new StackLayout();
                Grid.SetRow(documentsLayout, 4);
                Grid.SetColumn(documentsLayout, 0);
                Grid.SetColumnSpan(documentsLayout, 4);
                documentsLayout.Margin = new Thickness(0d, 0d, 0d, 8d);
                documentsLayout.SetValue(BindableLayout.ItemTemplateProperty, FindResource("DocumentDataTemplate"));
                // Unlike the other bindings, the documents come from the context's own Documents
                // property rather than from Model, while visibility still follows
                // Model.HasDocuments.
                documentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Documents");
                documentsLayout.SetBinding(VisualElement.IsVisibleProperty, "Model.HasDocuments");
                documentsLayout.Spacing = 8d;
                receiptGrid.Children.Add(documentsLayout);

                var separator = new BoxView();
                Grid.SetRow(separator, 5);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 4);
                separator.HeightRequest = 1d;
                separator.HorizontalOptions = LayoutOptions.FillAndExpand;
                separator.Color = Color.LightGray;
                receiptGrid.Children.Add(separator);

                receiptCell.View = receiptGrid;
                return receiptCell;
            }

            /// <summary>
            /// For each entry of parentValues, the method checks a VisualElement's own Resources
            /// and then the entry itself as a ResourceDictionary. The first match wins, so earlier
            /// entries shadow later ones. After that it falls back to the application resources and
            /// returns null if the key is absent everywhere.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // Resources is checked first because an element need not have a dictionary of
                    // its own.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var elementValue))
                    {
                        return elementValue;
                    }

                    if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
                    {
                        return dictionaryValue;
                    }
                }

                // Application.Current is checked so the lookup still returns null, instead of
                // throwing, when no application instance exists.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                return null;
            }
        }
    }
}
