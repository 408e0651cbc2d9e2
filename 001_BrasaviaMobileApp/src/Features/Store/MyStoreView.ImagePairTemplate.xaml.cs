/*
 * Builds a list row template that shows two images side by side, each bound to a different path
 * property of its item, with a shared white background and image style looked up by key. Lookups
 * check the page's own resources first, then the application's.
 */
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Store
{
    public partial class MyStoreView : global::Brasavia.Mobile.App.Common.BaseContentPage<Brasavia.Mobile.App.Features.Store.MyStoreViewModel>
    {
        private DataTemplate CreateImagePairTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // The middle column is a fixed 16-unit gap; the outer two use the default star
                // width, so they split the remaining width equally.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                var firstImage = new CustomImage();
                Grid.SetColumn(firstImage, 0);
                firstImage.BackgroundColor = (Color)FindResource("BrasaviaWhiteColor");
                // With OneTime, the source is read only once, when the item is bound, so later
                // changes to Path do not update the image.
                firstImage.SetBinding(CustomImage.SourceProperty, new Binding(nameof(SimpleImageModel.Path), BindingMode.OneTime));
                firstImage.Style = (Style)FindResource("ImageStyle");
                grid.Children.Add(firstImage);

                var secondImage = new CustomImage();
                Grid.SetColumn(secondImage, 2);
                secondImage.BackgroundColor = (Color)FindResource("BrasaviaWhiteColor");
                secondImage.SetBinding(CustomImage.SourceProperty, new Binding(nameof(SimpleImageModel.Path2), BindingMode.OneTime));
                secondImage.Style = (Style)FindResource("ImageStyle");
                grid.Children.Add(secondImage);

                return new ContentView { Content = grid };
            });
        }

        private object FindResource(string key)
        {
            // A page may have no resource dictionary at all, hence the null check before the
            // lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
