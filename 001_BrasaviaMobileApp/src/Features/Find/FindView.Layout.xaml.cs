/*
 * Builds the find page in code: a search header with a scan button in a navigation bar, and a
 * category list whose per-level templates come from a selector, with a header for the selected
 * main category and a loading footer.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Behaviors;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Car.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Find.Controls;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Find
{
    public partial class FindView : BaseContentPage<FindViewModel>
    {
        public FindView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set in InitializeComponent; its background is bound to the selected main category's
        /// colour.
        /// </summary>
        private BoxView ColorBox;

        private object LoadLevel1DataTemplate() => CreateCategoryCell();

        private void InitializeComponent()
        {
            SetBinding(BindingContextProperty, new Binding("Find", source: FindResource("Locator")));
            Style = (Style)FindResource("BasePageStyle");

            var isNotNullConverter = new IsNotNullConverter();
            Resources.Add("IsNotNullConverter", isNotNullConverter);

            var level1DataTemplate = new DataTemplate(LoadLevel1DataTemplate);
            Resources.Add("Level1DataTemplate", level1DataTemplate);
            var level2DataTemplate = new DataTemplate(LoadLevel2DataTemplate);
            Resources.Add("Level2DataTemplate", level2DataTemplate);
            var level3DataTemplate = new DataTemplate(LoadLevel3DataTemplate);
            Resources.Add("Level3DataTemplate", level3DataTemplate);
            var level4DataTemplate = new DataTemplate(LoadLevel4DataTemplate);
            Resources.Add("Level4DataTemplate", level4DataTemplate);

            var categoryDataTemplateSelector = new CategoryDataTemplateSelector
            {
                Level1Template = level1DataTemplate,
                Level2Template = level2DataTemplate,
                Level3Template = level3DataTemplate,
                Level4Template = level4DataTemplate
            };
            Resources.Add("CategoryDataTemplateSelector", categoryDataTemplateSelector);

            var navigationBar = new FakeNavigationBarWithSearch();

            // Search header
            var searchFrame = new Frame
            {
                Margin = new Thickness(16, 0, 16, 0),
                HeightRequest = 36,
                Style = (Style)FindResource("SearchFrameStyle")
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Search"));
            searchFrame.GestureRecognizers.Add(searchTap);

            var searchLayout = new StackLayout
            {
                Margin = new Thickness(16, 0, 8, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };

            var placeholderLabel = new Label
            {
                Margin = new Thickness(0, 2, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.NoWrap,
                Style = (Style)FindResource("NormalSizeLabelStyle"),
                TextColor = (Color)FindResource("SecondaryTextColor"),
                VerticalOptions = LayoutOptions.Center
            };
            placeholderLabel.SetBinding(Label.TextProperty, new Binding("Search_Placeholder"));
            searchLayout.Children.Add(placeholderLabel);

            var scanButton = new CustomButton();
            scanButton.SetBinding(CustomButton.CommandProperty, new Binding("Scan"));
            scanButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__barcodescanner.svg");
            scanButton.Style = (Style)FindResource("ScanCustomButtonStyle");
            searchLayout.Children.Add(scanButton);

            searchFrame.Content = searchLayout;
            navigationBar.SetValue(FakeNavigationBarWithSearch.HeaderContentProperty, searchFrame);

            // Category list
            var listView = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                ItemTemplate = categoryDataTemplateSelector,
                Style = (Style)FindResource("ListViewStyle")
            };
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding("Items"));
            listView.SetValue(CustomListView.TopInsetProperty, AppSizesHelper.FullNavigationBarWithSearchHeight);

            // List header
            var headerLayout = new StackLayout();

            var mainCategoryGrid = new Grid();
            mainCategoryGrid.SetBinding(IsVisibleProperty, new Binding("SelectedMainCategory", converter: isNotNullConverter));
            mainCategoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });
            mainCategoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            mainCategoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainCategoryGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
            mainCategoryGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var backButton = new CustomButton();
            backButton.SetValue(CustomButton.BackgroundColorProperty, Color.Transparent);
            backButton.SetBinding(CustomButton.CommandProperty, new Binding("GoBackToMainCategoriesCommand"));
            backButton.ImageColor = (Color)FindResource("PrimaryTextColor");
            backButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__arrow--chevron--left.svg");
            backButton.Style = (Style)FindResource("SmallCircleCustomButtonStyle");
            mainCategoryGrid.Children.Add(backButton);
            Grid.SetRow(backButton, 0);
            Grid.SetColumn(backButton, 0);

            ColorBox = new BoxView
            {
                StyleId = "ColorBox",
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 8
            };
            ColorBox.SetBinding(BackgroundColorProperty, new Binding("SelectedMainCategory.XamColor"));
            mainCategoryGrid.Children.Add(ColorBox);
            Grid.SetRow(ColorBox, 0);
            Grid.SetColumn(ColorBox, 1);

            var mainCategoryLabel = new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                Style = (Style)FindResource("LargeSizeAndBoldLabelStyle"),
                TextColor = (Color)FindResource("PrimaryTextColor"),
                VerticalOptions = LayoutOptions.Center
            };
            mainCategoryLabel.SetBinding(Label.TextProperty, new Binding("SelectedMainCategory.Name"));
            mainCategoryGrid.Children.Add(mainCategoryLabel);
            Grid.SetRow(mainCategoryLabel, 0);
            Grid.SetColumn(mainCategoryLabel, 2);

            var border = new BorderControl();
            mainCategoryGrid.Children.Add(border);
            Grid.SetRow(border, 1);
            Grid.SetColumn(border, 0);
            Grid.SetColumnSpan(border, 3);

            headerLayout.Children.Add(mainCategoryGrid);

            var searchOnCarPartButton = new SearchOnCarPartButton();
            searchOnCarPartButton.SetBinding(IsVisibleProperty, new Binding("ShowSearchOnCarPartButton"));
            searchOnCarPartButton.SetBinding(SearchOnCarPartButton.ButtonTextProperty, new Binding("SearchOnCarPartButtonText"));
            headerLayout.Children.Add(searchOnCarPartButton);

            listView.Header = headerLayout;

            var tapBehavior = new ListViewTapBehavior();
            tapBehavior.SetBinding(ListViewTapBehavior.CommandProperty, new Binding("Select"));
            listView.Behaviors.Add(tapBehavior);

            // List footer
            var footerGrid = new Grid();

            var bottomMargin = new BoxView
            {
                HeightRequest = (double)FindResource("PageBottomMargin")
            };
            footerGrid.Children.Add(bottomMargin);

            var activityIndicator = new ActivityIndicatorControl
            {
                Delay = (int)FindResource("ActivityIndicatorControlDelay")
            };
            activityIndicator.SetBinding(ActivityIndicatorControl.IsLoadingProperty, new Binding("IsBusy"));
            footerGrid.Children.Add(activityIndicator);

            listView.Footer = footerGrid;

            navigationBar.SetValue(FakeNavigationBarWithSearch.BodyContentProperty, listView);
            Content = navigationBar;
        }
    }
}
