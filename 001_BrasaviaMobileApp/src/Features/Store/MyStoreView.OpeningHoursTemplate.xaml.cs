/*
 * Builds the row layout for a store's opening hours, with the bound Name and a ": " separator on
 * the left and the bound Hours in bold pushed to the right edge. Styles and colors come from
 * FindResource, which checks the page's resources before the application's.
 */
using System;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Store
{
    public partial class MyStoreView : BaseContentPage<MyStoreViewModel>
    {
        /// <summary>
        /// Each call creates new controls, so no two rows share them; both bindings resolve against
        /// each row's binding context.
        /// </summary>
        private object LoadDataTemplate()
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        // Name and separator sit as spans in one label, so they stay together
                        // while the hours label expands.
                        FormattedText = new FormattedString
                        {
                            Spans =
                            {
                                new Span
                                {
                                    Style = FindResource<Style>("MediumSizeSpanStyle"),
                                    TextColor = FindResource<Color>("BrasaviaBlackColor"),
                                }.Bind(Span.TextProperty, nameof(OpeningHoursModel.Name)),
                                new Span
                                {
                                    Style = FindResource<Style>("MediumSizeSpanStyle"),
                                    Text = ": ",
                                    TextColor = FindResource<Color>("BrasaviaBlackColor"),
                                },
                            },
                        },
                    },
                    new Label
                    {
                        Style = FindResource<Style>("MediumSizeAndBoldLabelStyle"),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        LineHeight = 1.33,
                        TextColor = FindResource<Color>("BrasaviaBlackColor"),
                    }.Bind(Label.TextProperty, nameof(OpeningHoursModel.Hours)),
                },
            };
        }

        /// <summary>
        /// The page's dictionary wins over the application's when both hold the key; a key in
        /// neither makes the indexer throw.
        /// </summary>
        private T FindResource<T>(string key)
        {
            return Resources.TryGetValue(key, out var value)
                ? (T)value
                : (T)Application.Current.Resources[key];
        }
    }
}
