/*
 * Builds a labelled input field on a five-row grid. The header row holds an image, a label and a
 * required marker. The middle row holds a validation image, the entry, a spinner and an action
 * image. The bottom row is a validation box view. Tapping anywhere on the grid focuses the input.
 */
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomEntryView : CustomEntryBaseView
    {
        #region Properties
        /// <summary>
        /// Each read applies this sizing and styling to whatever base.Input returns. The dynamic
        /// resources let the spinner color, placeholder color and font follow the app's resources.
        /// </summary>
        protected override CustomEntry Input => base.Input
        .Height(24)
        .FontSize(16)
        .FillExpandHorizontal()
        .DynamicResources((CustomInputBaseView.SpinnerColorProperty, "AccentColor"),
            (Entry.PlaceholderColorProperty, "PlaceholderTextColor"),
            (Entry.FontFamilyProperty, "MyriadProRegularFontFamily"));
        #endregion

        #region Builder

        protected override void Build()
        {
            // Rows 0, 2 and 4 (18, 24 and 5 high) hold content, while rows 1 and 3 (6 and 11) are
            // gaps. The padding is 16 on the left, top and right and 0 at the bottom. The tap
            // handler focuses input and does nothing while input is null.
            Content = new Grid
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 5,
                        Children =
                        {
                            HeaderImage,
                            HeaderLabel,
                            IsRequiredLabel,
                        }
                    }.Row(0),

                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            ValidationImage,
                            Input,
                            Spinner,
                            ActionImage,
                        }
                    }.Row(2),

                    ValidationBoxView.Row(4),
                },
                RowDefinitions = Rows.Define(18, 6, 24, 11, 5)
            }.Paddings(16, 16, 16, 0)
            .TapGesture(g => g.Tapped += (obj, e) => input?.Focus());
        }

        #endregion
    }
}
