/*
 * Builds, in code, the list header template for the car parts find page: a data template whose
 * cell stacks a name label, a license plate line and two service description labels, all bound by
 * path to properties of the cell's binding context. Fixed text comes from Translate, which runs
 * the localization markup extension directly, and styles and colors come from GetResource, which
 * looks in the page's resources before the application's. Each header cell is a CustomViewCell
 * with its HideSelection flag set.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car.Find.Models;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
    {
        private DataTemplate CreateListHeaderTemplate()
        {
            // The factory lambda runs each time a header cell is needed, so every cell gets its
            // own views, and translations and resources are looked up again at that moment.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(0, 32, 0, 32),
                    BackgroundColor = GetResource<Color>("PrimaryColor")
                };

                var nameLabel = new Label
                {
                    Margin = new Thickness(16, 0, 16, 0),
                    Style = GetResource<Style>("PageHeaderLabelStyle")
                };
                nameLabel.SetBinding(Label.TextProperty, nameof(CarPartsListHeaderViewModel.Name));
                layout.Children.Add(nameLabel);

                // The plate value gets its own bound span so it can follow the translated prefix
                // and a space inside one label.
                var licensePlateSpan = new Span();
                licensePlateSpan.SetBinding(Span.TextProperty, nameof(CarPartsListHeaderViewModel.LicensePlateNo));
                var licensePlateLabel = new Label
                {
                    IsVisible = false,
                    Margin = new Thickness(16, 8, 16, 0),
                    HeightRequest = 24,
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = GetResource<Style>("MediumSizeLabelStyle"),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = Translate("CarPartsProductListView_To") },
                            new Span { Text = " " },
                            licensePlateSpan
                        }
                    }
                };

                // The label starts hidden, and the trigger shows it only while both bound values
                // are non-empty; when either condition stops holding, the setter is undone and
                // IsVisible goes back to false. For example, CategoryName "Brakes" with an empty
                // LicensePlateNo keeps the label hidden.
                var visibilityTrigger = new MultiTrigger(typeof(Label));
                visibilityTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("CategoryName", converter: new IsNotNullOrEmptyConverter()),
                    Value = true
                });
                visibilityTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("LicensePlateNo", converter: new IsNotNullOrEmptyConverter()),
                    Value = true
                });
                visibilityTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                licensePlateLabel.Triggers.Add(visibilityTrigger);
                layout.Children.Add(licensePlateLabel);

                var actualServiceLabel = new Label
                {
                    Margin = new Thickness(16, 24, 16, 0),
                    LineHeight = 1.3,
                    Style = GetResource<Style>("MediumSizeLabelStyle"),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = Translate("CarPartsFindView_Service_RecommendationsPartOne") },
                            new Span { Text = " " },
                            CreateBoldSpan(nameof(CarPartsListHeaderViewModel.ServiceDistance)),
                            new Span { Text = " " },
                            new Span { Text = Translate("CarPartsFindView_Service_RecommendationsPartTwo") },
                            new Span { Text = " " },
                            CreateBoldSpan(nameof(CarPartsListHeaderViewModel.ServiceDate))
                        }
                    }
                };
                // This label and serviceLabel each take visibility from their own boolean path, so
                // which sentence appears depends only on those two values.
                actualServiceLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CarPartsListHeaderViewModel.IsActualServiceHeader));
                layout.Children.Add(actualServiceLabel);

                var serviceLabel = new Label
                {
                    Margin = new Thickness(16, 24, 16, 0),
                    LineHeight = 1.3,
                    Style = GetResource<Style>("MediumSizeLabelStyle"),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = Translate("CarPartsFindView_ServiceDescription_Part1") },
                            new Span { Text = " " },
                            CreateBoldSpan(nameof(CarPartsListHeaderViewModel.CarBrand)),
                            new Span { Text = " " },
                            new Span { Text = Translate("CarPartsFindView_ServiceDescription_Part2") },
                            new Span { Text = " " },
                            CreateBoldSpan(nameof(CarPartsListHeaderViewModel.LicensePlateNo))
                        }
                    }
                };
                serviceLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CarPartsListHeaderViewModel.IsServiceHeader));
                layout.Children.Add(serviceLabel);

                // The stack layout becomes the cell's view so the list can host it as a header
                // row.
                var cell = new CustomViewCell { View = layout };
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);
                return cell;
            });
        }

        /// <summary>
        /// The span uses the bold style and binds its text to the given path, so the bound value is
        /// highlighted inside the surrounding translated sentence.
        /// </summary>
        private Span CreateBoldSpan(string path)
        {
            var span = new Span { Style = GetResource<Style>("MediumSizeAndBoldSpanStyle") };
            span.SetBinding(Span.TextProperty, path);
            return span;
        }

        /// <summary>
        /// Creates a TranslateExtension for the key and calls ProvideValue with a null service
        /// provider, then casts the result to string. The text is assigned once rather than bound,
        /// so a span keeps the translation from the time its cell was built.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private T GetResource<T>(string key)
        {
            // Page resources win over application resources: a key such as "PrimaryColor" that is
            // missing from the page falls through to Application.Current.Resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            // The cast to T throws InvalidCastException if the stored value has another type.
            return (T)Application.Current.Resources[key];
        }
    }
}
