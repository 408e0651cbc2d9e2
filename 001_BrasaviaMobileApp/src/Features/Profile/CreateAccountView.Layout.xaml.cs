/*
 * Builds the create-account page entirely in code, with no XAML file behind it. The page's binding
 * context comes from the "CreateAccount" property of the application-level "Locator" resource, and
 * every later binding path resolves against that object. Children are stacked in the order they
 * are added. That order is logo, intro text, two-way bound entry fields, store picker, error text,
 * the terms and age checkbox rows, and the register button. The stack then sits in a scroll view
 * inside a FakeNavigationBar.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAccountView : BaseContentPage<CreateAccountViewModel>
    {
        public CreateAccountView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SetBinding(BindingContextProperty, new Binding("CreateAccount", source: GetResource("Locator")));
            Style = (Style)GetResource("BasePageWithoutTabStyle");

            var content = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 24)
            };

            var logo = new CustomSvgImage
            {
                Margin = new Thickness(16, 24, 16, 0),
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center
            };
            logo.SetBinding(CustomSvgImage.ResourceIdProperty, "BrasaviaImage");
            logo.SetBinding(WidthRequestProperty, "BrasaviaImageWidth");
            content.Children.Add(logo);

            var ingress = new Label
            {
                Margin = new Thickness(16, 16, 16, 40),
                HorizontalTextAlignment = TextAlignment.Center,
                LineHeight = 1.5,
                Style = (Style)GetResource("NormalSizeLabelStyle"),
                Text = TranslateText("CreateAccountView_Ingress")
            };
            content.Children.Add(ingress);

            content.Children.Add(new BorderControl());

            var firstName = new CustomEntryView
            {
                Header = TranslateText("EditProfileView_FirstName")
            };
            firstName.SetValue(CustomEntryBaseView.KeyboardTypeProperty, Keyboard.Text);
            firstName.SetBinding(IsVisibleProperty, "ShowName");
            firstName.SetBinding(CustomInputBaseView.ValidationProperty, "FirstNameValidation");
            firstName.SetBinding(CustomEntryBaseView.ValueProperty, "FirstName", BindingMode.TwoWay);
            content.Children.Add(firstName);

            content.Children.Add(CreateBorder("ShowName"));

            var lastName = new CustomEntryView
            {
                Header = TranslateText("EditProfileView_LastName")
            };
            lastName.SetBinding(IsVisibleProperty, "ShowName");
            lastName.SetValue(CustomEntryBaseView.KeyboardTypeProperty, Keyboard.Text);
            lastName.SetBinding(CustomInputBaseView.ValidationProperty, "LastNameValidation");
            lastName.SetBinding(CustomEntryBaseView.ValueProperty, "LastName", BindingMode.TwoWay);
            content.Children.Add(lastName);

            content.Children.Add(CreateBorder("ShowName"));

            var email = new CustomEntryView
            {
                Header = TranslateText("EditProfileView_Email")
            };
            email.SetBinding(IsVisibleProperty, "ShowEmail");
            email.SetValue(CustomEntryBaseView.KeyboardTypeProperty, Keyboard.Email);
            email.Placeholder = TranslateMarketSpecificText("Placeholder_Email");
            email.SetBinding(CustomInputBaseView.ValidationProperty, "EmailValidation");
            email.SetBinding(CustomEntryBaseView.ValueProperty, "Email", BindingMode.TwoWay);
            content.Children.Add(email);

            content.Children.Add(CreateBorder("ShowEmail"));

            var phone = new CustomEntryView
            {
                Header = TranslateText("EditProfileView_Phone")
            };
            phone.SetValue(CustomEntryBaseView.KeyboardTypeProperty, Keyboard.Telephone);
            phone.Placeholder = TranslateMarketSpecificText("Placeholder_PhoneNumber");
            phone.SetBinding(CustomInputBaseView.ValidationProperty, "PhoneValidation");
            phone.SetBinding(CustomEntryBaseView.ValueProperty, "Phone", BindingMode.TwoWay);
            content.Children.Add(phone);

            content.Children.Add(new BorderControl());

            var zipCode = new CustomEntryView
            {
                Header = TranslateText("EditProfileView_PostalCode")
            };
            zipCode.SetValue(CustomEntryBaseView.KeyboardTypeProperty, Keyboard.Numeric);
            zipCode.SetBinding(CustomInputBaseView.ValidationProperty, "ZipCodeValidation");
            zipCode.SetBinding(CustomEntryBaseView.ValueProperty, "ZipCode", BindingMode.TwoWay);
            content.Children.Add(zipCode);

            content.Children.Add(new BorderControl());

            var storePicker = new CustomPickerView
            {
                Header = TranslateText("EditProfileView_PreSelectedStore")
            };
            storePicker.SetBinding(CustomPickerBaseView.ItemsSourceProperty, "Stores");
            storePicker.SetBinding(CustomPickerBaseView.SelectedProperty, "SelectedStore", BindingMode.TwoWay);
            storePicker.SetValue(CustomInputBaseView.ActionImageResourceIdProperty, "Icons.icon__arrow--chevron--down.svg");
            content.Children.Add(storePicker);

            content.Children.Add(new BorderControl());

            var errorMessage = new Label
            {
                Margin = new Thickness(16, 18, 16, 0),
                Style = (Style)GetResource("NormalSizeAndBoldLabelStyle"),
                TextColor = (Color)GetResource("BrasaviaValidationErrorColor")
            };
            errorMessage.SetBinding(Label.TextProperty, "ErrorMessage");
            content.Children.Add(errorMessage);

            var termsGrid = CreateCheckGrid(new Thickness(16, 32, 16, 0));

            var acceptTerms = CreateCheckBox("AcceptTerms");
            termsGrid.Children.Add(acceptTerms);

            var termsLabel = new Label
            {
                LineHeight = 1.3,
                Style = (Style)GetResource("NormalMediumSizeLabelStyle"),
                Text = TranslateText("CreateAccountView_ApproveTerms"),
                TextColor = (Color)GetResource("BrasaviaGreyDarkColor"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(termsLabel, 0);
            Grid.SetColumn(termsLabel, 1);
            termsLabel.GestureRecognizers.Add(CreateTap("AcceptTermsCommand"));
            termsGrid.Children.Add(termsLabel);

            var policyLabel = new Label
            {
                Style = (Style)GetResource("NormalMediumSizeLabelStyle"),
                Text = TranslateText("CreateAccountView_ApprovePolicy"),
                TextColor = (Color)GetResource("BrasaviaBlueColor"),
                TextDecorations = TextDecorations.Underline,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(policyLabel, 1);
            Grid.SetColumn(policyLabel, 1);
            policyLabel.GestureRecognizers.Add(CreateTap("OpenPrivacyPolicy"));
            termsGrid.Children.Add(policyLabel);

            content.Children.Add(termsGrid);

            var ageGrid = CreateCheckGrid(new Thickness(16, 24, 16, 0));

            var over16 = CreateCheckBox("Over16");
            ageGrid.Children.Add(over16);

            var over16Label = new Label
            {
                LineHeight = 1.3,
                Style = (Style)GetResource("NormalMediumSizeLabelStyle"),
                Text = TranslateText("CreateAccountView_ApproveOver16"),
                TextColor = (Color)GetResource("BrasaviaGreyDarkColor"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(over16Label, 0);
            Grid.SetColumn(over16Label, 1);
            over16Label.GestureRecognizers.Add(CreateTap("Over16Command"));
            ageGrid.Children.Add(over16Label);

            content.Children.Add(ageGrid);

            var registerButton = new CustomButton
            {
                Margin = new Thickness(16, 32, 16, 24),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            registerButton.SetBinding(CustomButton.TextProperty, "Title");
            registerButton.Style = (Style)GetResource("CustomButtonStyle");
            registerButton.SetBinding(CustomButton.CommandProperty, "RegisterCustomer");
            var invalidTrigger = new DataTrigger(typeof(CustomButton))
            {
                Binding = new Binding("IsValid"),
                Value = "false"
            };
            invalidTrigger.Setters.Add(new Setter { Property = IsEnabledProperty, Value = false });
            registerButton.Triggers.Add(invalidTrigger);
            content.Children.Add(registerButton);

            var scrollView = new CustomScrollView();
            scrollView.SetValue(CustomScrollView.TopInsetProperty, AppSizesHelper.SafeAreaTopAndBorderHeight);
            var headerTopPadding = new OnPlatform<double>();
            headerTopPadding.Platforms.Add(new On
            {
                Platform = new List<string> { Device.iOS },
                Value = AppSizesHelper.SafeAreaTopAndNavigationBar
            });
            scrollView.Resources.Add("HeaderTopPadding", headerTopPadding);
            scrollView.Padding = new Thickness(0, (double)headerTopPadding, 0, 0);
            scrollView.Content = content;

            var body = new ContentView
            {
                Content = scrollView
            };

            var navigationBar = new FakeNavigationBar();
            navigationBar.SetValue(FakeNavigationBar.UseBottomSafeAreaProperty, false);
            navigationBar.SetValue(FakeNavigationBar.BodyContentProperty, body);

            Content = navigationBar;
        }

        /// <summary>
        /// Creates a separator bound to the same visibility flag as the field above it, so both
        /// hide together.
        /// </summary>
        private static BorderControl CreateBorder(string visibilityPath)
        {
            var border = new BorderControl();
            border.SetBinding(IsVisibleProperty, visibilityPath);
            return border;
        }

        /// <summary>
        /// Sets up two rows and two columns: an Auto-width column for the checkbox and a Star
        /// column for text; row 1 holds the optional link.
        /// </summary>
        private static Grid CreateCheckGrid(Thickness margin)
        {
            var grid = new Grid
            {
                Margin = margin,
                ColumnSpacing = 16,
                RowSpacing = 16
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return grid;
        }

        private static CheckBox CreateCheckBox(string checkedPath)
        {
            var checkBox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(checkBox, 0);
            Grid.SetColumn(checkBox, 0);
            checkBox.SetBinding(CheckBox.IsCheckedProperty, checkedPath);
            return checkBox;
        }

        /// <summary>
        /// Binds a label's tap to a view-model command, so tapping the text can act like tapping
        /// the checkbox.
        /// </summary>
        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        /// <summary>
        /// Looks the key up in the application resource dictionary, whose indexer throws if the key
        /// is missing.
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Runs the markup extension outside XAML, so ProvideValue gets a null service provider.
        /// </summary>
        private static string TranslateText(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static string TranslateMarketSpecificText(string key)
        {
            return (string)((IMarkupExtension)new TranslateMarketSpecificExtension { Text = key }).ProvideValue(null);
        }
    }
}
