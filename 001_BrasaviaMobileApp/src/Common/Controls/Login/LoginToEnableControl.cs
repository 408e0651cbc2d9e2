/*
 * Shows a prompt that invites the user to log in or create an account, with a description, an
 * image name and two button captions that callers can bind. The log-in command, the create-account
 * command and the tap handler each pass the work to NavigationHelper, so the control keeps no
 * sign-in state. Setting Description also copies the text into the accessibility help text,
 * through the static change callback.
 */
using System.Windows.Input;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginToEnableControl : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// The default null raises no change callback, so help text is set only once a value is
        /// assigned.
        /// </summary>
        public static BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(LoginToEnableControl), null, propertyChanged: DescriptionChanged);

        public static BindableProperty BrasaviaImageProperty =
            BindableProperty.Create(nameof(BrasaviaImage), typeof(string), typeof(LoginToEnableControl));

        /// <summary>
        /// defaultValueCreator runs for each control instance when the default is first needed, so
        /// the caption is the localized resource text at that moment, not a value fixed when the
        /// type loads.
        /// </summary>
        public static BindableProperty CreateAccountTextProperty =
            BindableProperty.Create(nameof(CreateAccountText), typeof(string), typeof(LoginToEnableControl), defaultValueCreator: _ => AppResources.ProfileView_Header_CreateAccount);

        public static BindableProperty LogInTextProperty =
            BindableProperty.Create(nameof(LogInText), typeof(string), typeof(LoginToEnableControl), defaultValueCreator: _ => AppResources.ProfileView_Header_LogIn);

        #endregion

        #region Properties

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string BrasaviaImage
        {
            get { return (string)GetValue(BrasaviaImageProperty); }
            set { SetValue(BrasaviaImageProperty, value); }
        }

        public string CreateAccountText
        {
            get { return (string)GetValue(CreateAccountTextProperty); }
            set { SetValue(CreateAccountTextProperty, value); }
        }

        public string LogInText
        {
            get { return (string)GetValue(LogInTextProperty); }
            set { SetValue(LogInTextProperty, value); }
        }

        /// <summary>
        /// Bound by SimpleLoginToEnableControlTemplate: its buttons open sign-in and create account.
        /// </summary>
        public ICommand LoginCommand { get; } = new Command(() => NavigationHelper.LogInAsync());

        /// <summary>
        /// Built once per control with no can-execute check, so the command always reports it can
        /// run.
        /// </summary>
        public ICommand CreateAccountCommand { get; } = new Command(() => NavigationHelper.CreateAccountAsync());

        /// <summary>
        /// Worked out from the selected language code on every read. Nothing raises a change for
        /// it, so a binding shows a new language only when it reads the value again.
        /// </summary>
        public string MyBrasaviaImage => AssetsHelper.GetMyBrasaviaBlueInlineImage(ViewModelLocator.Settings.SelectedLanguageCode);

        public double MyBrasaviaImageWidth => AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(ViewModelLocator.Settings.SelectedLanguageCode);

        #endregion

        #region Constructor

        public LoginToEnableControl()
        {
            InitializeComponent();
        }


        #endregion

        #region Events

        /// <summary>
        /// Starts the same log-in navigation as LoginCommand.
        /// </summary>
        private void TapGesture_Tapped(object sender, System.EventArgs e)
        {
            NavigationHelper.LogInAsync();
        }

        #endregion

        #region Private Function

        private static void DescriptionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A bindable of another type makes this cast yield null, and the callback then does
            // nothing.
            var loginToEnableControl = bindable as LoginToEnableControl;
            if(loginToEnableControl == null)
                return;

            AutomationProperties.SetHelpText(loginToEnableControl.ControlSemantics, newValue as string);
        }

        #endregion
    }
}
