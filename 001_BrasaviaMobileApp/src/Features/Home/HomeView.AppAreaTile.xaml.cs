/*
 * Builds a home-page tile: a Frame holding an SVG image, a title and a description, each bound by
 * property path to a HomeTileViewModel, with a tap that runs its Select command. Styles are looked
 * up by key, first in the page's resources and then in the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Home
{
    public partial class HomeView : BaseContentPage<HomeViewModel>
    {
        private View CreateAppAreaTile()
        {
            var frame = new Frame();
            FlexLayout.SetAlignSelf(frame, FlexAlignSelf.Start);
            // Relative basis means the frame starts at half of the FlexLayout's main-axis length,
            // e.g. 180 of a 360-wide row.
            FlexLayout.SetBasis(frame, new FlexBasis(0.5f, true));
            frame.Style = FindStyle("AppAreaFrameStyle");

            var tap = new TapGestureRecognizer();
            // Only a path is set, so the command resolves against whatever BindingContext the
            // frame inherits.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(HomeTileViewModel.Select));
            frame.GestureRecognizers.Add(tap);

            var stack = new StackLayout
            {
                HeightRequest = 176d
            };

            var image = new CustomSvgImage
            {
                HeightRequest = 100d,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 150d
            };
            image.SetBinding(CustomSvgImage.ResourceIdProperty, nameof(HomeTileViewModel.Image));
            stack.Children.Add(image);

            var title = new Label
            {
                Style = FindStyle("MediumSizeAndBoldLabelStyle")
            };
            title.SetBinding(Label.TextProperty, nameof(HomeTileViewModel.Title));
            title.VerticalTextAlignment = TextAlignment.End;
            stack.Children.Add(title);

            var description = new Label
            {
                Margin = new Thickness(0d, 0d, 0d, 12d),
                LineHeight = 1.4,
                Style = FindStyle("NormalSizeLabelStyle")
            };
            description.SetBinding(Label.TextProperty, nameof(HomeTileViewModel.Description));
            description.VerticalTextAlignment = TextAlignment.Start;
            stack.Children.Add(description);

            frame.Content = stack;
            return frame;
        }

        private Style FindStyle(string key)
        {
            // A page-level entry wins over an application-level one with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            // This throws if the key is missing here too or its value is not a Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
