/*
 * View model for the sign-up start screen. It exposes the white MyBrasavia markup and its width
 * for the selected language, plus four tap commands. Create-account and sign-in share
 * NavigateToSignInAsync, which picks the NavigationHelper flow from a flag. Tell-me-more pushes a
 * popup, and continue-without leaves onboarding through the app shell.
 */
using Xamarin.Forms;
using System;
using Brasavia.Mobile.App.Common.Commands;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Rg.Plugins.Popup.Pages;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using GalaSoft.MvvmLight;
using Brasavia.Mobile.App.Features.Startup.Popups;
using Brasavia.Mobile.App.Common.Controls.Popup;

namespace Brasavia.Mobile.App.Features.Startup
{
    public class SignUpViewModel : PageBaseViewModel
    {
        private TapCommand _createAccount;
        private TapCommand _signIn;
        private TapCommand _tellMeMore;
        private TapCommand _continueWithout;

        /// <summary>
        /// Both getters reload the asset on every read, and both use Settings.SelectedLanguageCode,
        /// so text and width come from the same language's file.
        /// </summary>
        public string MyBrasaviaTextSource => AssetsHelper.GetMyBrasaviaWhiteInlineImage(Settings.SelectedLanguageCode);
        public double MyBrasaviaImageWidth => AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(Settings.SelectedLanguageCode);

        /// <summary>
        /// Each command is built on first read and cached in its backing field, so later bindings
        /// get the same instance.
        /// </summary>
        public TapCommand CreateAccount => _createAccount ?? (
            _createAccount = new TapCommand(
                new Action(async () =>
                {
                    await NavigateToSignInAsync(true).ConfigureAwait(false);
                }), false));

        public TapCommand SignIn => _signIn ?? (
            _signIn = new TapCommand(
                new Action(async () =>
                {
                    await NavigateToSignInAsync(false).ConfigureAwait(false);
                }), false));

        public TapCommand TellMeMore => _tellMeMore ?? (
            _tellMeMore = new TapCommand(
                new Action(async () =>
                {
                    TellMeMorePopup page = new TellMeMorePopup();
                    // Every tap creates a new popup with a fresh view model, so no state carries
                    // over between openings.
                    page.BindingContext = new PopUpPageBaseViewModel();
                    await App.AppShell.PopUp.PushAsync(page, true).ConfigureAwait(false);

                }), false));

        /// <summary>
        /// A true flag leads to CreateAccountAsync and a false flag leads to LogInAsync.
        /// </summary>
        private Task NavigateToSignInAsync(bool createNew) =>
            !createNew ? NavigationHelper.LogInAsync() : NavigationHelper.CreateAccountAsync();

        /// <summary>
        /// Entering and leaving the page need no extra work here.
        /// </summary>
        protected override void WhenEnter()
        {
        }

        protected override void WhenLeave()
        {
        }

        public TapCommand ContinueWithout => _continueWithout ?? (
            _continueWithout = new TapCommand(
                new Action(async () =>
                {
                    await App.AppShell.LeaveBoardingAsync().ConfigureAwait(false);
                }), false));
    }
}
