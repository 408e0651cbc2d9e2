/*
 * Builds a car search field styled like a license plate, with a flag and country strip on the
 * left, a large uppercase entry, and a search button on the right. The keyboard's search key and
 * the button both pass the entry's current text as their command parameter. The button runs this
 * view's ReturnCommand, which it reaches through a binding to `this`. Tapping anywhere on the grid
 * focuses the entry, and pressing the button unfocuses it. The flag and country label follow
 * whichever market is selected in settings when the view is built.
 */
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car;
using System;
using Xamarin.Forms;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;
using static Xamarin.CommunityToolkit.Markup.Markup;

namespace Brasavia.Mobile.App.Common.Controls.Car
{
    public class SearchCarCustomEntryView : CustomEntryBaseView
    {
        protected override void Build()
        {
            // The entry spans all three columns, so its centered text uses the full width. The
            // flag and button are added after it, so they draw on top of its left and right edges.
            var grid = new Grid
            {
                Children =
                 {
                    Input.Column(0).ColumnSpan(3),
                    FlagView.Column(0),
                    ActionButton.Column(2)
                 },

                ColumnDefinitions = Columns.Define(32, Star, Auto),
            }.Height(62);

            // Without this, only a tap on the entry itself would focus it. The null-conditional
            // skips the call if the input field is not set.
            grid.TapGesture(g =>
            {
                g.Tapped += (o, e) => input?.Focus();
            });

            Content = grid;
        }

        /// <summary>
        /// Each read builds a new StackLayout. The flag resource name comes from the selected
        /// market's country code in upper case, so a code "de" gives
        /// "Icon__flags.icon__flag--DE.svg".
        /// </summary>
        StackLayout FlagView =>
            new StackLayout()
            {
                Spacing = 4,
                Children =
                {
                    new CustomSvgImage{ResourceId = "Icon__flags.icon__flag--" +  MarketLanguageService.GetCountryCodeForMarket(ViewModelLocator.Settings.SelectedMarket).ToUpper() + ".svg"}
                        .Height(16)
                        .Width(16)
                        .Margins(8, 0, 8, 0)
                        .CenterHorizontal()
                        .BottomExpand(),

                    new Label{ Text = MarketLanguageService.GetLicensePlateCountryForMarket(ViewModelLocator.Settings.SelectedMarket)}
                        .CenterHorizontal()
                        .TextCenterHorizontal()
                        .TopExpand()
                        .DynamicResources((Label.TextColorProperty, "BrasaviaWhiteColor"), (StyleProperty, "NormalSizeAndBoldLabelStyle")),
                },
            }
            .DynamicResources((BackgroundColorProperty, "BrasaviaLicensePlateColor"))
            .FillExpandVertical();

        /// <summary>
        /// Applies plate-style settings on top of the base entry: uppercase characters, no spell
        /// check or prediction, and a search return key. The return command parameter is bound to
        /// the input field's own Text.
        /// </summary>
        protected override CustomEntry Input => base.Input
        .Placeholder(CarHelper.CarSearchPlaceHolder)
        .Keyboard(KeyboardFlags.CapitalizeCharacter)
        .TextTransform(TextTransform.Uppercase)
        .ReturnType(ReturnType.Search)
        .SpellCheckEnabled(false)
        .TextPredictionEnabled(false)
        .Invoke(x =>
        {
            // Sets the Android keyboard action to search, so it matches ReturnType.Search on that
            // platform.
            AndroidSpecific.Entry.SetImeOptions(x, AndroidSpecific.ImeFlags.Search);
        })
        .TextCenterHorizontal()
        .TextCenterVertical()
        .Bind(Entry.ReturnCommandParameterProperty, nameof(Entry.Text), source: input)
        .FontSize(34)
        .DynamicResources(
            (Entry.PlaceholderColorProperty, "PlaceholderTextColor"),
            (Entry.TextColorProperty, "PrimaryTextColor"),
            (Entry.FontFamilyProperty, "MyriadProSemiboldFontFamily"));

        /// <summary>
        /// Each read builds a new button. Its command and parameter are bound to this view's
        /// ReturnCommand and the entry text, so a click behaves like pressing the keyboard's search
        /// key.
        /// </summary>
        CustomButton ActionButton => new CustomButton
        {
            ResourceId = "Icons.icon__search.svg",
            BackgroundColor = Color.Transparent,
            ImageStyle = new Style(typeof(Svg.CustomSvgImage))
            {
                BasedOn = (Style)Application.Current.Resources["BaseCustomButtonImageStyle"],
                Setters =
                {
                    new Setter { Property = WidthRequestProperty, Value = 24 },
                    new Setter { Property = HeightRequestProperty, Value = 24 }
                }
            }
        }
        .Invoke(x =>
        {
            // Dropping focus on click closes the soft keyboard before the search runs.
            x.Clicked += (o, e) => input?.Unfocus();
        })
        .DynamicResources(
            (StyleProperty, "CircleCustomButtonStyle"),
            (CustomButton.ImageColorProperty, "SecondaryTextColor"))
        .Bind(CustomButton.CommandProperty, nameof(ReturnCommand), source: this)
        .Bind(CustomButton.CommandParameterProperty, nameof(Entry.Text), source: input);
    }
}
