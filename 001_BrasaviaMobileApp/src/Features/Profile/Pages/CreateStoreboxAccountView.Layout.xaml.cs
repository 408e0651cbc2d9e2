/*
 * Builds the Storebox account-creation page in code: a scroll view with a header card and a form
 * card (phone and email entries, two acceptance rows, a next-step button and an existing-account
 * button), a busy indicator over it, all inside a navigation bar. The page's BindingContext is the
 * CreateStoreboxAccount property of the "Locator" application resource, and each control binds by
 * path to that view model. The static helpers read styles and colours from
 * Application.Current.Resources and resolve text through the translation markup extensions, so
 * those resources must be loaded before the page is built.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public partial class CreateStoreboxAccountView : BaseContentPage<CreateStoreboxAccountViewModel>
    {
        /// <summary>
        /// The activity indicator is added to the root grid after the scroll view, so it draws on
        /// top of the form, and the next-step button is only enabled while IsValid is true.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(BindingContextProperty, new Binding("CreateStoreboxAccount", source: GetResource("Locator")));
            Style = (Style)GetResource("BasePageStyle");

            var headerTopPadding = new OnPlatform<double>();
            headerTopPadding.Platforms.Add(new On
            {
                Platform = new List<string> { "iOS" },
                Value = AppSizesHelper.SafeAreaTopAndNavigationBar
            });

            var scrollView = new CustomScrollView
            {
                Style = (Style)GetResource("ScrollViewGrayWithBottomPadding")
            };
            scrollView.SetValue(CustomScrollView.TopInsetProperty, AppSizesHelper.SafeAreaTopAndBorderHeight);
            scrollView.Resources.Add("HeaderTopPadding", headerTopPadding);
            scrollView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0, headerTopPadding, 0, 0));

            var headerSection = new StackLayout
            {
                Style = (Style)GetResource("StackLayoutWithShadow")
            };
            headerSection.Children.Add(new HeaderWithDescriptionControl
            {
                Description = Translate("CreateStoreboxAccountView_Description"),
                Header = Translate("CreateStoreboxAccountView_Header"),
                HeaderLabelStyle = (Style)GetResource("LargeHeaderLabelStyle")
            });

            var formSection = new StackLayout
            {
                Margin = new Thickness(0, 28, 0, 0),
                Style = (Style)GetResource("StackLayoutWithShadow")
            };
            formSection.Children.Add(new HeaderWithDescriptionControl
            {
                Description = Translate("CreateStoreboxAccountView_Step1_Description"),
                Header = Translate("CreateStoreboxAccountView_Step1CreateAccount", "UPPER")
            });
            formSection.Children.Add(new BorderControl());
            formSection.Children.Add(CreateEntry(
                "CreateStoreboxAccountView_PhoneNumber",
                "Icons.icon__smartphone.svg",
                Keyboard.Telephone,
                "Placeholder_PhoneNumber",
                "PhoneValidation",
                "Phone"));
            formSection.Children.Add(new BorderControl());
            formSection.Children.Add(CreateEntry(
                "CreateStoreboxAccountView_Email",
                "Icons.icon__mail.svg",
                Keyboard.Email,
                "Placeholder_Email",
                "EmailValidation",
                "Email"));
            formSection.Children.Add(new BorderControl());
            formSection.Children.Add(CreateConditionsGrid(
                new Thickness(16, 32, 16, 0),
                "AcceptStoreboxConditions",
                "CreateStoreboxAccountView_AcceptStoreboxConditions",
                "AcceptStoreboxConditionsCommand",
                "CreateStoreboxAccountView_StoreboxConditionsLink",
                "OpenStoreboxConditions"));
            formSection.Children.Add(CreateConditionsGrid(
                new Thickness(16, 24, 16, 24),
                "AcceptStoreboxPersonalConditions",
                "CreateStoreboxAccountView_AcceptStoreboxPersonalDataPolicy",
                "AcceptStoreboxPersonalConditionsCommand",
                "CreateStoreboxAccountView_AcceptStoreboxPersonPolicyLink",
                "OpenStoreboxPersonalDataPolicy"));

            var nextStepButton = new CustomButton
            {
                Margin = new Thickness(0, 32, 0, 0),
                Style = (Style)GetResource("SmallCustomButtonStyle"),
                Text = Translate("CreateStoreboxAccountView_Step2AddCardButtonText"),
                WidthRequest = 320
            };
            nextStepButton.SetBinding(CustomButton.CommandProperty, "GoToNextStepCommand");
            nextStepButton.SetValue(CustomButton.ImagePositionProperty, Button.ButtonContentLayout.ImagePosition.Right);
            nextStepButton.SetBinding(VisualElement.IsEnabledProperty, "IsValid");
            nextStepButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__arrow--chevron.svg");
            formSection.Children.Add(nextStepButton);

            var existingAccountButton = new CustomButton
            {
                Margin = new Thickness(0, 24, 0, 32),
                Style = (Style)GetResource("SmallBorderCustomButtonStyle"),
                Text = Translate("CreateStoreboxAccountView_IHaveAccount"),
                WidthRequest = 320
            };
            existingAccountButton.SetBinding(CustomButton.CommandProperty, "NavigateToUrl");
            existingAccountButton.SetValue(CustomButton.CommandParameterProperty, NavigationHelper.ConnectStoreBoxAccountUrl);
            formSection.Children.Add(existingAccountButton);

            var contentStack = new StackLayout();
            contentStack.Children.Add(headerSection);
            contentStack.Children.Add(formSection);
            scrollView.Content = contentStack;

            var activityIndicator = new ActivityIndicatorControl
            {
                Delay = (int)GetResource("ActivityIndicatorControlDelay")
            };
            activityIndicator.SetBinding(ActivityIndicatorControl.IsLoadingProperty, "IsBusyResolvingNextStep");

            var rootGrid = new Grid();
            rootGrid.Children.Add(scrollView);
            rootGrid.Children.Add(activityIndicator);

            var navigationBar = new FakeNavigationBar();
            navigationBar.SetValue(FakeNavigationBar.BodyContentProperty, new ContentView { Content = rootGrid });
            SetValue(ContentProperty, navigationBar);
        }

        /// <summary>
        /// The last two arguments are binding paths on the page's view model; for the phone entry,
        /// "PhoneValidation" feeds the validation state and "Phone" the entered value.
        /// </summary>
        private static CustomEntryView CreateEntry(string headerKey, string iconResourceId, Keyboard keyboard, string placeholderKey, string validationPath, string valuePath)
        {
            var entry = new CustomEntryView
            {
                Header = Translate(headerKey),
                Placeholder = TranslateMarketSpecific(placeholderKey)
            };
            entry.SetValue(CustomInputBaseView.HeaderImageResourceIdProperty, iconResourceId);
            entry.SetValue(CustomEntryBaseView.KeyboardTypeProperty, keyboard);
            entry.SetBinding(CustomInputBaseView.ValidationProperty, validationPath);
            entry.SetBinding(CustomEntryBaseView.ValueProperty, valuePath);
            return entry;
        }

        /// <summary>
        /// Row 0 holds the checkbox and the acceptance label; row 1 puts the link label only in
        /// column 1, under the label. Ticking the box writes acceptedPath, while tapping the label
        /// runs acceptCommandPath.
        /// </summary>
        private static Grid CreateConditionsGrid(Thickness margin, string acceptedPath, string acceptTextKey, string acceptCommandPath, string linkTextKey, string linkCommandPath)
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

            var checkBox = new CheckBox
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, acceptedPath);
            grid.Children.Add(checkBox, 0, 0);

            var acceptLabel = new Label
            {
                LineHeight = 1.3,
                Style = (Style)GetResource("NormalMediumSizeLabelStyle"),
                Text = Translate(acceptTextKey),
                TextColor = (Color)GetResource("BrasaviaGreyDarkColor"),
                VerticalOptions = LayoutOptions.Center
            };
            acceptLabel.GestureRecognizers.Add(CreateTap(acceptCommandPath));
            grid.Children.Add(acceptLabel, 1, 0);

            var linkLabel = new Label
            {
                Style = (Style)GetResource("NormalMediumSizeLabelStyle"),
                Text = Translate(linkTextKey),
                TextColor = (Color)GetResource("BrasaviaBlueColor"),
                TextDecorations = TextDecorations.Underline,
                VerticalOptions = LayoutOptions.Center
            };
            linkLabel.GestureRecognizers.Add(CreateTap(linkCommandPath));
            grid.Children.Add(linkLabel, 1, 1);

            return grid;
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        /// <summary>
        /// A missing key throws here, and callers cast the result, so a resource of the wrong type
        /// also fails.
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// StringCase is only set when given, as with "UPPER" for the step-one header. ProvideValue
        /// gets no service provider, and its result is cast to string.
        /// </summary>
        private static string Translate(string key, string stringCase = null)
        {
            var extension = new TranslateExtension { Text = key };
            if (stringCase != null)
            {
                extension.StringCase = stringCase;
            }
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private static string TranslateMarketSpecific(string key)
        {
            var extension = new TranslateMarketSpecificExtension { Text = key };
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }
    }
}
