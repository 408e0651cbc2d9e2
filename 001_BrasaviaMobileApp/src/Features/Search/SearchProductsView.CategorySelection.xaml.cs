/*
 * Builds, in code, the row view for category search results and handles selection in the search
 * collection view. Each row's tap is bound to the SelectItem command on the collection view's
 * binding context, with the row item as parameter. SelectionChanged records an analytics event for
 * the view model's SiteArticle and then clears the selection. Styles and colours come from
 * FindResource, which checks page resources first.
 */
using Brasavia.Mobile.App.Application;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Effects;
using Brasavia.Mobile.App.Common.Service.AppNavigator;
using Brasavia.Mobile.App.Features.Search.Categories;
using Brasavia.Mobile.App.Tracking;
using Brasavia.Mobile.App.Tracking.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search
{
    [XamlFilePath("Features\\Search\\SearchProductsView.xaml")]
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        public SearchProductsView()
        {
            InitializeComponent();

            // Subscribed once in the constructor, after InitializeComponent has created
            // searchCollectionView.
            searchCollectionView.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// Each read returns a new DataTemplate whose factory builds a fresh row per item through
        /// CreateCategorySearchResultView.
        /// </summary>
        private DataTemplate CategorySearchResultTemplate => new DataTemplate(CreateCategorySearchResultView);

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null or empty selection is ignored, including the one caused by clearing below, so
            // no second event is tracked.
            if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
            {
                return;
            }

            Track.AnalyticsManager.TrackEvent(AnalyticsEvent.OpenSiteArticle(viewModel.SiteArticle.Id, entryPoint: "Search"));

            // Clearing the selection lets the same row raise SelectionChanged again when tapped
            // twice; the handler then runs again with an empty selection and returns early.
            searchCollectionView.SelectedItem = null;
        }

        private object CreateCategorySearchResultView()
        {
            var grid = new Grid();
            // The command is looked up on the collection view's binding context rather than the
            // row's, because each row's context is its own item; the "." binding passes that item
            // as the parameter.
            grid.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.SelectItem", source: SearchCollectionViewInstance));
            grid.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
            grid.SetValue(ViewEffect.TouchFeedbackColorProperty, (Color)FindResource("PressedColor"));
            // Row 0 holds the 60-unit text area and row 1 a one-unit separator line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var textStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(16, 0, 16, 0)
            };
            Grid.SetRow(textStack, 0);

            var titleLabel = new Label
            {
                HeightRequest = 24,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Style = (Style)FindResource("ArticleTitleLabelStyle")
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            textStack.Children.Add(titleLabel);

            var parentNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Style = (Style)FindResource("ArticleIdLabelStyle")
            };
            parentNameLabel.SetBinding(Label.TextProperty, new Binding("ParentName"));
            textStack.Children.Add(parentNameLabel);

            grid.Children.Add(textStack);

            var separator = new BorderControl();
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            return grid;
        }

        private object FindResource(string key)
        {
            // Page-level resources take precedence over application-wide ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A key missing here too makes the indexer throw, and callers cast the result, so a
            // value of the wrong type also throws.
            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
