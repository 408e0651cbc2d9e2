/*
 * Wraps a single Button whose label follows the ButtonText property and whose tap navigates to the
 * car-selection address from NavigationHelper.
 */
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Car.Controls
{
    /// <summary>
    /// The "find spare parts for my car" button: a tap opens the car selector.
    /// </summary>
    public class SearchOnCarPartButton : ContentView
    {
        /// <summary>
        /// The default text is a localized resource. propertyChanged pushes each later value into
        /// the inner button, because the button keeps its own copy of the text.
        /// </summary>
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(SearchOnCarPartButton), AppResources.SearchProductsView_FindSparePartsForMyCar,
            propertyChanged: (b, o, n) => ((SearchOnCarPartButton)b)._button.Text = (string)n);

        private readonly Button _button;

        public SearchOnCarPartButton()
        {
            // The button reads ButtonText when it is built, because propertyChanged does not fire
            // for the default value, so the default text would otherwise never reach it.
            _button = new Button
            {
                Text = ButtonText,
                Margin = new Thickness(16, 12, 16, 0),
                Command = new TapCommand(() => NavigationHelper.NavigateToAsync(NavigationHelper.LorderenSelectCarUrl))
            };
            Content = _button;
        }

        public string ButtonText { get => (string)GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }
    }
}
