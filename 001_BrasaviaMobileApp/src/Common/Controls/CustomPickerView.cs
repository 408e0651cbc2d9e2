/*
 * Lays out a picker as a stacked field, with the header on top and the picker and action image
 * below. It sits inside 16-unit left, top and right padding, and a tap anywhere focuses the
 * picker. As in the inline variant, Build reads Input once, so input holds the picker shown here.
 */
using System.Reactive.Linq;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using static Xamarin.Forms.Color;
using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomPickerView : CustomPickerBaseView
    {
        protected override void Build()
        {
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
                    }.Row(0),
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            Input,
                            ActionImage
                        }
                    }.Row(2)
                },
                RowDefinitions = Rows.Define(
                    (GridLength)18,
                    (GridLength)6,
                    (GridLength)24,
                    (GridLength)11,
                    (GridLength)5)
            }
            .Paddings(16, 16, 16, 0)
            .TapGesture(g =>
            {
                g.Tapped += (obj, e) =>
                {
                    // Focuses the picker stored in input when Input was read in this method.
                    input?.Focus();
                };
            });

            Content = grid;
        }

        /// <summary>
        /// Uses 16-point text and the secondary text colour resource, where the inline variant uses
        /// 14 and the primary colour.
        /// </summary>
        protected override CustomPicker Input => base.Input
			.Height(24)
			.FontSize(16)
			.FillExpandHorizontal()
			.DynamicResources((Picker.FontFamilyProperty, "MyriadProRegularFontFamily"), (Picker.TextColorProperty, "SecondaryTextColor"));

        /// <summary>
        /// Moves the action image up 12 units, where the inline variant uses 0.
        /// </summary>
        protected override CustomSvgImage ActionImage => base.ActionImage.TranslationY(-12);
    }
}
