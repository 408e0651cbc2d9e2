/*
 * Builds the visual for one store image item: a ContentView wrapping a CustomImage that is bound
 * one-way to the item's Path, with its background colour and style looked up by key. FindResource
 * searches the parent elements' resources first and then the application's, and throws if no match
 * is found.
 */
using System;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Image;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Store
{
    public partial class MyStoreView : BaseContentPage<MyStoreViewModel>
    {
        private sealed partial class StoreImageTemplate
        {
            /// <summary>
            /// These are searched in array order, and the first element that holds the key wins;
            /// when this is null the lookup falls straight through to application resources.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var customImage = new CustomImage();
                var contentView = new ContentView();

                customImage.BackgroundColor = (Color)FindResource("BrasaviaWhiteColor");
                customImage.SetBinding(CustomImage.SourceProperty, new Binding("Path", BindingMode.OneWay));
                customImage.Style = (Style)FindResource("ImageStyle");

                contentView.Content = customImage;
                return contentView;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null &&
                            element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                var appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue(key, out var appValue))
                    return appValue;

                // A key that is in neither place fails the whole template build here, rather than
                // leaving the image unstyled.
                throw new InvalidOperationException($"StaticResource not found for key {key}");
            }
        }
    }
}
