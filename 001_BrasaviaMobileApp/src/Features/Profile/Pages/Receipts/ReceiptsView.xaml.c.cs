/*
 * Builds the receipts page in code. The page binds to the Receipts entry of the Locator resource
 * and registers label styles and row templates. It hands those templates to a selector that a
 * recycling list view uses for each item. Two stacked grids switch on IsLoggedIn and
 * IsNotLoggedIn: the first holds a busy indicator and the list, the second a log-in prompt. Both
 * sit inside a fake navigation bar whose toolbar holds an add-receipt button. The template loaders
 * hand row building to other methods of the class.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Behaviors;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.CameraDocument;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;


namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
    {
        #region Constructor

        public ReceiptsView()
        {
            InitializeComponent();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Must run only once per page. ResourceDictionary.Add throws on a key that is already
        /// present, so a second call fails at the first Resources.Add.
        /// </summary>
        private void InitializeComponent()
        {
            MainInstance = this;

            SetBinding(BindingContextProperty, new Binding("Receipts", source: Application.Current.Resources["Locator"]));
            Style = (Style)Application.Current.Resources["BasePageStyle"];

            Resources.Add("StringToBoolConverter", new StringToBoolConverter());

            Resources.Add("YearLabelStyle", new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["LargeSizeAndBoldLabelStyle"],
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(16, 0, 16, 2) },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap }
                }
            });

            Resources.Add("MonthLabelStyle", new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["NormalMediumSizeLabelStyle"],
                Setters =
                {
                    new Setter { Property = Label.LineHeightProperty, Value = 1.5 },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(16, 0, 16, 24) }
                }
            });

            var sectionHeaderTemplate = new DataTemplate(LoadSectionHeaderTemplate);
            Resources.Add("SectionHeaderTemplate", sectionHeaderTemplate);
            var paymentDetailsItemTemplate = new DataTemplate(LoadPaymentDetailsItemTemplate);
            Resources.Add("PaymentDetailsItemTemplate", paymentDetailsItemTemplate);
            var paymentDetailsFooterTemplate = new DataTemplate(LoadPaymentDetailsFooterTemplate);
            Resources.Add("PaymentDetailsFooterTemplate", paymentDetailsFooterTemplate);
            var receiptHeaderTemplate = new DataTemplate(LoadReceiptHeaderTemplate);
            Resources.Add("ReceiptHeaderTemplate", receiptHeaderTemplate);
            var receiptGroupWithYearTemplate = new DataTemplate(LoadReceiptGroupWithYearTemplate);
            Resources.Add("ReceiptGroupWithYearTemplate", receiptGroupWithYearTemplate);
            var receiptGroupWithoutYearTemplate = new DataTemplate(LoadReceiptGroupWithoutYearTemplate);
            Resources.Add("ReceiptGroupWithoutYearTemplate", receiptGroupWithoutYearTemplate);
            var receiptItemTemplate = new DataTemplate(LoadReceiptItemTemplate);
            Resources.Add("ReceiptItemTemplate", receiptItemTemplate);
            var noReceiptsTemplate = new DataTemplate(LoadNoReceiptsTemplate);
            Resources.Add("NoReceiptsTemplate", noReceiptsTemplate);

            var receiptDataTemplateSelector = new ReceiptDataTemplateSelector
            {
                NoReceiptsTemplate = noReceiptsTemplate,
                PaymentDetailsFooterTemplate = paymentDetailsFooterTemplate,
                PaymentDetailsItemTemplate = paymentDetailsItemTemplate,
                ReceiptGroupWithYearTemplate = receiptGroupWithYearTemplate,
                ReceiptGroupWithoutYearTemplate = receiptGroupWithoutYearTemplate,
                ReceiptHeaderTemplate = receiptHeaderTemplate,
                ReceiptItemTemplate = receiptItemTemplate,
                SectionHeaderTemplate = sectionHeaderTemplate
            };
            Resources.Add("ReceiptDataTemplateSelector", receiptDataTemplateSelector);

            // Shown when the user is logged in
            var loggedInGrid = new Grid
            {
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            loggedInGrid.SetBinding(IsVisibleProperty, new Binding(nameof(ReceiptsViewModel.IsLoggedIn)));

            var activityIndicator = new ActivityIndicatorControl
            {
                Delay = (int)Application.Current.Resources["ActivityIndicatorControlDelay"]
            };
            activityIndicator.SetBinding(ActivityIndicatorControl.IsLoadingProperty, new Binding(nameof(ReceiptsViewModel.IsBusy)));
            loggedInGrid.Children.Add(activityIndicator);

            var listView = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                ItemTemplate = receiptDataTemplateSelector,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                Header = new ContentView(),
                Footer = new ContentView { HeightRequest = (double)Application.Current.Resources["PageBottomMargin"] }
            };
            Grid.SetRow(listView, 0);
            listView.SetValue(iOSSpecific.ListView.RowAnimationsEnabledProperty, false);
            listView.SetBinding(IsVisibleProperty, new Binding(nameof(ReceiptsViewModel.IsLoaded)));
            listView.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ReceiptsViewModel.Items)));
            listView.SetValue(CustomListView.TopInsetProperty, AppSizesHelper.SafeAreaTopAndNavigationBar);

            var tapBehavior = new ListViewTapBehavior();
            tapBehavior.SetBinding(ListViewTapBehavior.CommandProperty, new Binding(nameof(ReceiptsViewModel.SelectListItem)));
            listView.Behaviors.Add(tapBehavior);
            loggedInGrid.Children.Add(listView);

            // Shown when the user is not logged in
            var headerTopPadding = new OnPlatform<double>();
            headerTopPadding.Platforms.Add(new On
            {
                Platform = new List<string> { Device.iOS },
                Value = AppSizesHelper.SafeAreaTopAndNavigationBar
            });

            var notLoggedInGrid = new Grid
            {
                BackgroundColor = (Color)Application.Current.Resources["BrasaviaGreyLight2Color"]
            };
            notLoggedInGrid.SetBinding(IsVisibleProperty, new Binding(nameof(ReceiptsViewModel.IsNotLoggedIn)));
            notLoggedInGrid.Resources.Add("HeaderTopPadding", headerTopPadding);
            notLoggedInGrid.Padding = new Thickness(0, headerTopPadding, 0, 0);

            var loginToEnableControl = new LoginToEnableControl
            {
                Margin = new Thickness(0, 24, 0, 0),
                VerticalOptions = LayoutOptions.Start
            };
            loginToEnableControl.SetBinding(LoginToEnableControl.DescriptionProperty, new Binding(nameof(ReceiptsViewModel.ReceiptListView_LogInToMyBrasavia)));
            notLoggedInGrid.Children.Add(loginToEnableControl);

            var rootGrid = new Grid();
            rootGrid.Children.Add(loggedInGrid);
            rootGrid.Children.Add(notLoggedInGrid);

            var navigationBar = new FakeNavigationBar();
            navigationBar.SetValue(FakeNavigationBar.BodyContentProperty, new ContentView { Content = rootGrid });

            // The way to the add-receipt page, shown to a logged-in user.
            var addReceiptButton = new CustomButton
            {
                Style = (Style)Application.Current.Resources["ToolCustomButtonStyle"],
                Text = AppResources.ProfileView_ReceiptsView_AddReceipt,
                CommandParameter = NavigationHelper.AddReceiptUrl
            };
            addReceiptButton.SetBinding(CustomButton.CommandProperty, new Binding(nameof(ReceiptsViewModel.NavigateToUrl)));
            addReceiptButton.SetBinding(IsVisibleProperty, new Binding(nameof(ReceiptsViewModel.IsLoggedIn)));
            navigationBar.SetValue(FakeNavigationBar.ToolbarContentProperty, addReceiptButton);

            Content = navigationBar;
        }

        /// <summary>
        /// Set to this as the first step of InitializeComponent.
        /// </summary>
        private ReceiptsView MainInstance;

        // The rows that InitializeComponent names, built by the other parts of the class.
        private object LoadSectionHeaderTemplate() => SectionHeaderTemplate.CreateContent();

        /// <summary>
        /// Each loader runs whenever its DataTemplate creates content, so every call builds a new
        /// row view.
        /// </summary>
        private object LoadPaymentDetailsItemTemplate() => CreatePaymentCardTemplate().CreateContent();

        private object LoadPaymentDetailsFooterTemplate() => CreateAddPaymentCardTemplate().CreateContent();

        private object LoadReceiptHeaderTemplate() => CreateGroupHeaderTemplate().CreateContent();

        private object LoadReceiptGroupWithYearTemplate() => CreateYearHeaderTemplate().CreateContent();

        private object LoadReceiptGroupWithoutYearTemplate() => CreateMonthHeaderTemplate().CreateContent();

        /// <summary>
        /// Item rows come from a new ReceiptCellTemplate on each call.
        /// </summary>
        private object LoadReceiptItemTemplate() => new ReceiptCellTemplate().LoadDataTemplate();

        /// <summary>
        /// Returns a new empty-state cell directly instead of going through a template.
        /// </summary>
        private object LoadNoReceiptsTemplate() => new ReceiptsListItemTemplate();

        /// <summary>
        /// Empty-state cell: a bold heading over grey body text, with the selection highlight
        /// hidden.
        /// </summary>
        private class ReceiptsListItemTemplate : CustomViewCell
        {
            public ReceiptsListItemTemplate()
            {
                SetValue(CustomViewCell.HideSelectionProperty, true);
                var stackLayout = new StackLayout
                {
                    Margin = new Thickness(16, 24, 16, 24),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 13
                };
                // The text comes from Localizer when the cell is built, so it follows the language
                // in effect at that moment.
                var titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = (Style) Application.Current.Resources["NormalMediumSizeAndBoldLabelStyle"],
                    Text = Localizer.GetString("ReceiptView_EmpyHeader")
                };
                stackLayout.Children.Add(titleLabel);

                var descriptionLabel = new Label
                    { LineHeight = 1.5, Style = (Style) Application.Current.Resources["NormalMediumSizeLabelStyle"] };
                descriptionLabel.Text = Localizer.GetString("ReceiptView_EmpyText");
                descriptionLabel.TextColor = (Color) Application.Current.Resources["BrasaviaGreyDarkColor"];
                stackLayout.Children.Add(descriptionLabel);
                // Assigned after both labels are added, so the cell's view is complete when set.
                View = stackLayout;
            }
        }

        #endregion
    }
}
