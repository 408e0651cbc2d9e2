/*
 * Lays out a picker as one 48-unit row, with the header image and label on the left and the picker
 * and its action image filling the rest. A tap anywhere on the row focuses the picker. Build reads
 * HeaderLabel and Input once each. Those getters create new controls on every read, so the input
 * field ends up holding the picker placed in this grid.
 */
using System.Reactive.Linq;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomInlinePickerView : CustomPickerBaseView
    {
        protected override void Build()
        {
            // Column 0 is Auto, so the header takes only its own width. Column 1 is Star and gives
            // all remaining width to the picker.
            var grid = new Grid
            {
                Children =
                {
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 5,
                        Children =
                        {
                            HeaderImage,
                            HeaderLabel
                        }
                    }.Column(0).Row(0),
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            Input,
                            ActionImage
                        }
                    }.Column(1).Row(0)
                },
                ColumnDefinitions = Columns.Define(Auto, Star),
                RowDefinitions = Rows.Define((GridLength)48)
            }.TapGesture(g =>
            {
                g.Tapped += (obj, e) =>
                {
                    // input was assigned when Input was read above, so it refers to the picker in
                    // this grid.
                    input?.Focus();
                };
            });

            Content = grid;
        }

        /// <summary>
        /// Each read returns a new label, bound to this view's Header property.
        /// </summary>
        protected override Label HeaderLabel => new Label().Height(24)
			.FontSize(14)
			.FontAttributes(FontAttributes.None)
			.LineBreakMode(LineBreakMode.NoWrap)
			.CenterVertical()
			.TextCenterVertical()
			.Margins(0, 0, 8, 0)
			.DynamicResources((VisualElement.StyleProperty, "FuturaMediumLabelStyle"), (Label.TextColorProperty, "PrimaryTextColor"))
			.Bind(Label.TextProperty, "Header", source: this);

        /// <summary>
        /// Each read also builds a new bound picker through base.Input and restyles it for the
        /// single row.
        /// </summary>
        protected override CustomPicker Input => base.Input
		.Height(24)
		.FontSize(14)
		.FillExpandHorizontal()
		.CenterVertical()
		.DynamicResources((Picker.FontFamilyProperty, "FuturaMediumFontFamily"), (Picker.TextColorProperty, "PrimaryTextColor"));

        /// <summary>
        /// Keeps the action image at zero vertical offset, unlike the stacked variant.
        /// </summary>
        protected override CustomSvgImage ActionImage => base.ActionImage.TranslationY(0);
    }
}
