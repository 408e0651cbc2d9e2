/*
 * Builds the edit-profile page in code and binds it to the "EditProfile" entry of the Locator
 * resource. The list's header holds the editable profile rows and the store picker, its items are
 * payment cards, and its footer holds the add-card and delete controls. The list and a busy
 * indicator share one grid inside the navigation bar.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Profile.Controls;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileView : BaseContentPage<EditProfileViewModel>
    {
        #region Layout

        private void InitializeComponent()
        {
            SetBinding(BindingContextProperty, new Binding("EditProfile", source: GetResource<object>("Locator")));
            Style = GetResource<Style>("BasePageStyle");
            var notConverter = new NotConverter();
            Resources.Add("NotConverter", notConverter);

            var navigationBar = new FakeNavigationBar();
            var bodyView = new ContentView();
            var grid = new Grid();
            var listView = new CustomListView
            {
                BackgroundColor = GetResource<Color>("BrasaviaGreyLight2Color"),
                HasUnevenRows = true
            };
            listView.SetBinding(VisualElement.IsVisibleProperty, "IsLoaded");
            listView.SetBinding(ListView.ItemsSourceProperty, "Cards");
            listView.Style = GetResource<Style>("ListViewStyle");
            listView.SetValue(CustomListView.TopInsetProperty, AppSizesHelper.SafeAreaTopAndNavigationBar);

            // Profile rows
            var profileRows = new StackLayout { Style = GetResource<Style>("StackLayoutWithShadow") };

            var nameHeader = new SettingsHeaderEditable();
            nameHeader.SetBinding(SettingsHeaderEditable.ValueProperty, "FirstAndLastName");
            nameHeader.GestureRecognizers.Add(CreateNavigationTap(NavigationHelper.EditProfileFormNameViewUrl));
            profileRows.Children.Add(nameHeader);
            profileRows.Children.Add(new BorderControl());

            var emailRow = new SettingsRowEditable { Header = Translate("EditProfileView_Email") };
            emailRow.SetBinding(SettingsRowEditable.ValueProperty, "Email");
            emailRow.GestureRecognizers.Add(CreateNavigationTap(NavigationHelper.EditProfileFormEmailViewUrl));
            profileRows.Children.Add(emailRow);
            profileRows.Children.Add(new BorderControl());

            var phoneRow = new SettingsRowEditable { Header = Translate("EditProfileView_Phone") };
            phoneRow.SetBinding(SettingsRowEditable.ValueProperty, "Phone");
            phoneRow.GestureRecognizers.Add(CreateNavigationTap(NavigationHelper.EditProfileFormPhoneViewUrl));
            profileRows.Children.Add(phoneRow);
            profileRows.Children.Add(new BorderControl());

            var zipCodeRow = new SettingsRowEditable { Header = Translate("EditProfileView_PostalCode") };
            zipCodeRow.SetBinding(SettingsRowEditable.ValueProperty, "ZipCode");
            zipCodeRow.GestureRecognizers.Add(CreateNavigationTap(NavigationHelper.EditProfileFormZipCodeViewUrl));
            profileRows.Children.Add(zipCodeRow);
            profileRows.Children.Add(new BorderControl());

            var storePicker = new CustomPickerView { Header = Translate("EditProfileView_PreSelectedStore") };
            storePicker.SetBinding(CustomPickerBaseView.ItemsSourceProperty, "Stores");
            storePicker.SetBinding(CustomPickerBaseView.SelectedProperty, "SelectedStore", BindingMode.TwoWay);
            storePicker.SetValue(CustomInputBaseView.ActionImageResourceIdProperty, "Icons.icon__arrow--chevron--down.svg");
            profileRows.Children.Add(storePicker);

            // List header
            var headerStack = new StackLayout();
            headerStack.Children.Add(profileRows);

            var storeboxInfo = new HeaderWithDescriptionControl
            {
                Margin = new Thickness(0, 24, 0, 0),
                Padding = new Thickness(16, 24),
                BackgroundColor = GetResource<Color>("PrimaryColor"),
                Description = Translate("ProfileView_EditProfile_StoreboxInfoText"),
                Header = Translate("ProfileView_EditProfile_MyPaymentCards", "UPPER")
            };
            storeboxInfo.SetBinding(VisualElement.IsVisibleProperty, "PaymentDetails.StoreBoxIsConnected");
            headerStack.Children.Add(storeboxInfo);

            var storeboxBorder = new BorderControl();
            storeboxBorder.SetBinding(VisualElement.IsVisibleProperty, "PaymentDetails.StoreBoxIsConnected");
            headerStack.Children.Add(storeboxBorder);

            var paymentCardsHeader = new ContentView
            {
                Margin = new Thickness(0, 24, 0, 0),
                Padding = new Thickness(16, 24, 16, 0),
                BackgroundColor = GetResource<Color>("PrimaryColor")
            };
            paymentCardsHeader.SetBinding(VisualElement.IsVisibleProperty, "PaymentDetails.StoreBoxIsConnected", converter: notConverter);
            paymentCardsHeader.Content = new Label
            {
                Style = GetResource<Style>("HeaderLabelStyle"),
                Text = Translate("ProfileView_EditProfile_MyPaymentCards")
            };
            headerStack.Children.Add(paymentCardsHeader);

            listView.Header = new ContentView { Content = headerStack };

            // Payment card items
            var cardTemplateLoader = new PaymentCardItemTemplate { root = this };
            var cardTemplate = new DataTemplate(cardTemplateLoader.LoadDataTemplate);
            cardTemplateLoader.parentValues = new object[] { cardTemplate, listView, grid, bodyView, navigationBar, this };
            listView.ItemTemplate = cardTemplate;

            // List footer
            var footerStack = new StackLayout { Spacing = 28 };

            var addCardSection = new StackLayout { Style = GetResource<Style>("StackLayoutWithShadow") };
            var addCardView = new AddPaymentCardView();
            addCardView.SetBinding(BindingContextProperty, "PaymentDetails");
            addCardSection.Children.Add(addCardView);
            footerStack.Children.Add(addCardSection);

            var deleteSection = new StackLayout
            {
                Style = GetResource<Style>("StackLayoutWithShadow"),
                Margin = new Thickness(0, 0, 0, GetResource<double>("PageBottomMargin"))
            };
            deleteSection.Children.Add(new HeaderWithDescriptionControl
            {
                Description = Translate("EditProfileView_Remove_Description"),
                Header = Translate("EditProfileView_Remove_Header", "UPPER")
            });

            var deleteButton = new CustomButton
            {
                Margin = new Thickness(0, 4, 0, 32),
                BorderColor = GetResource<Color>("DeleteColor")
            };
            deleteButton.SetBinding(CustomButton.CommandProperty, "DeleteCustomer");
            deleteButton.ImageColor = GetResource<Color>("DeleteColor");
            deleteButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__delete.svg");
            deleteButton.Style = GetResource<Style>("SmallBorderCustomButtonStyle");
            deleteButton.Text = Translate("Button_Delete");
            deleteButton.TextColor = GetResource<Color>("DeleteColor");
            deleteSection.Children.Add(deleteButton);
            footerStack.Children.Add(deleteSection);

            listView.Footer = footerStack;
            grid.Children.Add(listView);

            var loadingIndicator = new ActivityIndicatorControl { Delay = GetResource<int>("ActivityIndicatorControlShortDelay") };
            loadingIndicator.SetBinding(ActivityIndicatorControl.IsLoadingProperty, "IsBusy");
            grid.Children.Add(loadingIndicator);

            bodyView.Content = grid;
            navigationBar.SetValue(FakeNavigationBar.BodyContentProperty, bodyView);
            Content = navigationBar;
        }

        private static TapGestureRecognizer CreateNavigationTap(string url)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "NavigateToUrl");
            // The command resolves against the tapped row's binding context, and the URL becomes
            // the parameter that NavigateToUrl receives.
            tap.CommandParameter = url;
            return tap;
        }

        private static string Translate(string key, string stringCase = null)
        {
            var extension = new TranslateExtension();
            if (stringCase != null)
                extension.StringCase = stringCase;
            extension.Text = key;
            // No service provider is passed, and the optional case such as "UPPER" is applied by
            // the extension.
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private static T GetResource<T>(string key)
        {
            // A missing key throws from the dictionary indexer, and a value of another type fails
            // the cast.
            return (T)Application.Current.Resources[key];
        }

        #endregion
    }
}
