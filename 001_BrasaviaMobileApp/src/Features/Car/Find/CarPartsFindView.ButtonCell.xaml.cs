/*
 * Builds, in code, a list cell showing one full-width bordered button on a primary-colored
 * background, with its command and text bound to the row's Select and Description. Resources are
 * looked up by key in the elements held in parentValues, in order, and then in the application
 * resources.
 */
namespace Brasavia.Mobile.App.Features.Car.Find {
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Brasavia.Mobile.App.Common.Controls;

    public partial class CarPartsFindView : Brasavia.Mobile.App.Common.LorderenBaseContentPage<CarPartsFindViewModel>
    {
        private sealed partial class ButtonCellTemplate
        {
            /// <summary>
            /// The first element whose resources hold the key wins; when null, only application
            /// resources are searched.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);

                var content = new ContentView
                {
                    BackgroundColor = (Color)FindResource("PrimaryColor")
                };

                var button = new CustomButton();
                button.SetValue(View.MarginProperty, new Thickness(16d, 32d, 16d, 32d));
                // Both bindings resolve against the cell's binding context, so the row item needs
                // these members.
                button.SetBinding(CustomButton.CommandProperty, "Select");
                button.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                button.Style = (Style)FindResource("BorderCustomButtonStyle");
                button.SetBinding(CustomButton.TextProperty, "Description");

                content.Content = button;
                cell.View = content;
                return cell;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                // A missing key throws instead of returning null, so a misspelled key fails when
                // the cell is built.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
