/*
 * Builds the checkout page in code and binds it to the locator's Checkout view model.
 * InitializeComponent first registers converters, template selectors and header and footer
 * templates as page resources, then reads them back by key. The list is bound to Items: a
 * CollectionView on Android, or a CustomListView on iOS whose templates wrap each item in a
 * ViewCell. The list shares a grid with a loading indicator, and a FakeNavigationBar wraps the
 * whole body.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Product.Item;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
		public CheckoutView()
        {
            InitializeComponent();
            // Items and IsBusyX in InitializeComponent resolve against this BindingContext, which
            // comes from the app-level Locator resource.
            SetBinding(BindingContextProperty,
                new Binding
                {
                    Source = Xamarin.Forms.Application.Current.Resources["Locator"],
                    Path = nameof(ViewModelLocator.Checkout)
                });
            
            Style = (Style) Xamarin.Forms.Application.Current.Resources["BasePageStyle"];
            Shell.SetTabBarIsVisible(this, false);
        }

        /// <summary>
        /// Every resource must be added before its key is read below, since a missing key throws.
        /// </summary>
        private void InitializeComponent()
        {
            Resources.Add("NotConverter", new NotConverter());
            Resources.Add("StringToBoolConverter", new StringToBoolConverter());
            Resources.Add("ContainsConverter", new ContainsConverter());
            Resources.Add("IsGreaterThanConverter", new IsGreaterThanConverter());
            Resources.Add("SimpleLoginToEnableControlTemplate", new SimpleLoginToEnableControlTemplate());
            Resources.Add("CheckoutArticleItemDataTemplateSelector", new ArticleItemDataTemplateSelector
            {
                ItemDataTemplate = new DataTemplate(CreateArticleItem),
                ItemWithServicesDataTemplate = new DataTemplate(CreateArticleItemWithServices)
            });
            Resources.Add("iOSCheckoutArticleItemDataTemplateSelector", new ArticleItemDataTemplateSelector
            {
                ItemDataTemplate = new DataTemplate(CreateIosArticleItem),
                ItemWithServicesDataTemplate = new DataTemplate(CreateIosArticleItemWithServices)
            });
            Resources.Add("HeaderControlTemplate", new ControlTemplate(CreateHeader));
            Resources.Add("FooterControlTemplate", new ControlTemplate(CreateFooter));

            var body = new ContentView
            {
                BackgroundColor = (Color) Xamarin.Forms.Application.Current.Resources["BrasaviaGreyLight2Color"]
            };

            var grid = new Grid();
            CompressedLayout.SetIsHeadless(grid, true);

            var collectionView = new CollectionView
            {
                ItemTemplate = (DataTemplate) Resources["CheckoutArticleItemDataTemplateSelector"],
                Header = new ContentView { ControlTemplate = (ControlTemplate) Resources["HeaderControlTemplate"] },
                Footer = new ContentView { ControlTemplate = (ControlTemplate) Resources["FooterControlTemplate"] }
            };
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(CheckoutViewModel.Items));

            var listView = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                BackgroundColor = (Color) Xamarin.Forms.Application.Current.Resources["BrasaviaGreyLight2Color"],
                HasUnevenRows = true,
                ItemTemplate = (DataTemplate) Resources["iOSCheckoutArticleItemDataTemplateSelector"],
                Style = (Style) Xamarin.Forms.Application.Current.Resources["ListViewStyle"],
                Header = new ContentView { ControlTemplate = (ControlTemplate) Resources["HeaderControlTemplate"] },
                Footer = new ContentView { ControlTemplate = (ControlTemplate) Resources["FooterControlTemplate"] }
            };
            listView.On<iOS>().SetRowAnimationsEnabled(false);
            listView.SetBinding(CustomListView.ItemsSourceProperty, nameof(CheckoutViewModel.Items));
            listView.SetValue(CustomListView.TopInsetProperty, AppSizesHelper.SafeAreaTopAndNavigationBar);

            var platformContent = new OnPlatform<View>();
            platformContent.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = collectionView });
            platformContent.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = listView });
            grid.Children.Add((View) platformContent);

            var activityIndicator = new ActivityIndicatorControl();
            activityIndicator.SetBinding(ActivityIndicatorControl.IsLoadingProperty, nameof(CheckoutViewModel.IsBusyX));
            grid.Children.Add(activityIndicator);

            body.Content = grid;

            var navigationBar = new FakeNavigationBar();
            navigationBar.SetValue(FakeNavigationBar.BodyContentProperty, body);

            Content = navigationBar;
        }

        // The templates that InitializeComponent names, built by the other parts of the class.
        private object CreateArticleItem() => CreateArticleItemView();

        private object CreateArticleItemWithServices() => CreateArticleTemplate().CreateContent();

        private object CreateIosArticleItem() => CreateIosCell(CreateArticleItemView());

        /// <summary>
        /// The template's content must be a View, or the cast fails.
        /// </summary>
        private object CreateIosArticleItemWithServices() => CreateIosCell((View)CreateArticleTemplate().CreateContent());

        private object CreateHeader() => CreateYourOrderTemplate().CreateContent();

        private object CreateFooter() => LoadDataTemplate();

        private object CreateViolationView() => CreateViolatingArticleTemplate().CreateContent();

        private DataTemplate CreateViolationTemplate() => CreateViolatingArticleTemplate();

        /// <summary>
        /// iOS ListView templates must produce cells, so these views are wrapped here.
        /// </summary>
        private static ViewCell CreateIosCell(View view)
        {
            var cell = new CustomViewCell { HideSelection = true, View = view };
            cell.On<iOS>().SetDefaultBackgroundColor((Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"]);
            return cell;
        }
    }
}
