using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Droid;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Startup;
using Brasavia.Mobile.App.Features.Store;
using Brasavia.Stub.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Brasavia.Mobile.App.Tests.FirstStartFirst", "Brasavia.Mobile.App.Tests")]

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>
    /// The stand-in server on a free loopback port and the app started once per test run, as the
    /// phone starts it: the launcher opens SplashActivity, which opens MainActivity.
    /// </summary>
    public sealed class AppHarness
    {
        private static readonly Lazy<AppHarness> _shared = new Lazy<AppHarness>(() => new AppHarness());

        private AppHarness()
        {
            var dataDir = Path.Combine(Path.GetTempPath(), "brasavia-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BRASAVIA_DATA_DIR", dataDir);
            Server = StubServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            Server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("BRASAVIA_API_URL", Server.Urls.First());

            ActivityManager.Launch(new Intent(Android.App.Application.Context, typeof(SplashActivity)));
            Until(() => App.AppShell != null && !App.AppShell.InSplash, 30);
            Pump();
            FirstPage = CurrentPage;
            FirstLocation = Location;
        }

        /// <summary>The page and route shown when the splash had gone.</summary>
        public Page FirstPage { get; }

        public string FirstLocation { get; }

        public static AppHarness Shared => _shared.Value;

        public WebApplication Server { get; }

        public Shop Shop => Server.Services.GetRequiredService<Shop>();

        public static Page CurrentPage => Shell.Current?.CurrentPage;

        public static string Location => Shell.Current?.CurrentState?.Location?.ToString();

        /// <summary>Runs the main thread until the condition holds; fails after the timeout.</summary>
        public static void Until(Func<bool> condition, int seconds = 20)
        {
            // The app's fire-and-forget work must not queue on the test runner's context, which
            // nothing pumps; it runs on the stand-in's main thread and the pool instead.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            Assert.True(MainLooper.PumpUntil(condition, TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(seconds)), "timed out");
        }

        /// <summary>Runs the main thread until nothing has happened for a moment.</summary>
        public static void Pump(double quietSeconds = 0.5)
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            MainLooper.PumpUntilIdle(TimeSpan.FromSeconds(quietSeconds), TimeSpan.FromSeconds(30));
        }

        /// <summary>As a tap on a button bound to the command.</summary>
        public static void Tap(ICommand command, object parameter = null)
        {
            Assert.True(command.CanExecute(parameter), "the command is disabled");
            command.Execute(parameter);
            Pump();
        }

        public static T WaitForPage<T>(int seconds = 20) where T : Page
        {
            Until(() => CurrentPage is T, seconds);
            return (T)CurrentPage;
        }

        /// <summary>
        /// As a tap, repeated after the command's one-second tap filter while the result has not come.
        /// </summary>
        public static void TapUntil(ICommand command, Func<bool> arrived, int tries = 3)
        {
            for (var i = 0; i < tries; i++)
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
                if (MainLooper.PumpUntil(arrived, TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10)))
                {
                    return;
                }
                System.Threading.Thread.Sleep(1100);
            }
            Assert.True(arrived(), "no result after " + tries + " taps");
        }

        /// <summary>
        /// From any state: closes dialogs and popups, then walks the first-start pages (market and language, store
        /// skipped, boarding skipped, continue without an account) or, on the main tabs, changes a
        /// different market or language through the Profile pickers; ends on the main tabs.
        /// </summary>
        public static void EnsureMarketChosen(int market = 1, string language = "sv")
        {
            _ = Shared;
            Pump(0.2);
            foreach (var dialog in Android.App.Dialog.Showing.ToList())
            {
                dialog.Cancel();
            }
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAllAsync(false);
                Pump(0.2);
            }
            var settings = ViewModelLocator.Settings;
            if (App.AppShell.InBoarding)
            {
                var section = Shell.Current.CurrentItem.CurrentItem;
                if (section.Stack.Count > 1)
                {
                    section.Navigation.PopToRootAsync(false);
                }
                var select = (SelectMarketViewModel)WaitForPage<SelectMarketView>().BindingContext;
                Until(() => select.IsLoaded && select.SelectedMarketLanguage != null);
                Pump(0.2);
                select.SelectedMarket = select.Markets.First(m => m.Id == market);
                select.SelectedMarketLanguage = select.MarketLanguages.First(l => l.LanguageCode == language);
                TapUntil(select.GoToGoodStuff, () => CurrentPage is SelectStoreView);
                TapUntil(((SelectStoreViewModel)CurrentPage.BindingContext).Skip, () => CurrentPage is BoardingView);
                TapUntil(((BoardingViewModel)CurrentPage.BindingContext).Skip, () => CurrentPage is SignUpView);
                TapUntil(((SignUpViewModel)CurrentPage.BindingContext).ContinueWithout,
                    () => !App.AppShell.InBoarding && Location?.StartsWith("//" + NavigationHelper.MainShellItemUrl) == true);
            }
            else if (settings.SelectedMarket != market || settings.SelectedLanguageCode != language)
            {
                NavigationHelper.NavigateToAsync("//" + NavigationHelper.MainShellItemUrl + "/" + NavigationHelper.ProfileTabUrl, false);
                var profile = (ProfileViewModel)WaitForPage<ProfileView>().BindingContext;
                var selector = profile.AppSettingsSection.MarketSelector;
                Until(() => selector.IsLoaded && selector.SelectedMarketLanguage != null);
                selector.SelectedMarket = selector.Markets.First(m => m.Id == market);
                selector.SelectedMarketLanguage = selector.MarketLanguages.First(l => l.LanguageCode == language);
                Pump();
            }
            Assert.Equal((market, language), (settings.SelectedMarket, settings.SelectedLanguageCode));
        }

        /// <summary>Signs the user in (unless already signed in) through the sign-in page's identity-server button:
        /// the browser stand-in follows the server's redirects for Shop.SignInUser. A user with no customer ends on
        /// the create-account page.</summary>
        public static void SignIn(string user = "anna")
        {
            var settings = ViewModelLocator.Settings;
            if (settings.GetIdentityAsync().Result?.Username == user)
                return;
            SignOut();
            Shared.Shop.SignInUser = user;
            Tap(new Command(async () => await NavigationHelper.LogInAsync()));
            var vm = WaitForPage<SignInView>().ViewModel;
            Until(() => vm.IsIdSrvSignInAvailable);
            Tap(vm.SignInIdSrv);
            Until(() => settings.GetIdentityAsync().Result?.Username == user && !(CurrentPage is SignInView));
            Pump();
        }

        /// <summary>Signs out (if signed in) with the Profile tab's log-out button.</summary>
        public static void SignOut()
        {
            if (ViewModelLocator.Settings.GetIdentityAsync().Result == null)
                return;
            Tap(new Command(async () => await Shell.Current.GoToAsync("//" + NavigationHelper.ProfileTabUrl)));
            Tap(WaitForPage<ProfileView>().ViewModel.MyBrasavia.LogOut);
            Until(() => ViewModelLocator.Settings.GetIdentityAsync().Result == null);
        }

        /// <summary>The alert or prompt on screen (the device stand-in's PageDialog).</summary>
        public static PageDialog Dialog()
        {
            Until(() => Android.App.Dialog.Showing.OfType<PageDialog>().Any());
            return Android.App.Dialog.Showing.OfType<PageDialog>().First();
        }

        /// <summary>The user types into the prompt (if any) and taps the button of the dialog on screen.</summary>
        public static PageDialog Answer(string button, string text = null)
        {
            var dialog = Dialog();
            dialog.Text = text ?? dialog.Text;
            dialog.Choose(button);
            Pump();
            return dialog;
        }

        /// <summary>The user holds a barcode in front of the phone's camera, allowing the camera when the phone asks.</summary>
        public static void ShowCamera(Android.Gms.Vision.Barcodes.BarcodeFormat format, string code)
        {
            Android.Gms.Vision.CameraSource.Show(format, code);
            Until(() => Android.Gms.Vision.CameraSource.CameraOn || Android.App.Dialog.Showing.OfType<AndroidX.Core.App.PermissionDialog>().Any());
            Android.App.Dialog.Showing.OfType<AndroidX.Core.App.PermissionDialog>().FirstOrDefault()?.Allow();
        }

        /// <summary>The status bar's colour, and whether its icons are dark (the light status bar flag).</summary>
        public static (Android.Graphics.Color, bool) StatusBar()
        {
            var window = ActivityManager.Top.Window;
            return (window.StatusBarColor, ((int)window.DecorView.SystemUiVisibility & (int)Android.Views.SystemUiFlags.LightStatusBar) != 0);
        }

        /// <summary>The action sheet on screen (the head's ActionSheetService dialog) and its list of rows.</summary>
        static (AlertDialog dialog, Android.Widget.ListView list) ShownSheet()
        {
            Until(() => Android.App.Dialog.Showing.OfType<AlertDialog>().Any());
            var dialog = Android.App.Dialog.Showing.OfType<AlertDialog>().First();
            return (dialog, (Android.Widget.ListView)dialog.View.FindViewById(Droid.Resource.Id.lv));
        }

        /// <summary>The title and rows of the action sheet on screen, read from the head's layout.</summary>
        public static (string Title, string[] Rows) Sheet()
        {
            var (dialog, list) = ShownSheet();
            return (((Android.Widget.TextView)dialog.View.FindViewById(Droid.Resource.Id.text_title)).Text,
                Enumerable.Range(0, list.Adapter.Count).Select(i => list.GetItemAtPosition(i).ToString()).ToArray());
        }

        /// <summary>The user taps the row of the action sheet on screen, or its cancel button.</summary>
        public static void AnswerSheet(string row)
        {
            var (dialog, list) = ShownSheet();
            if (row == dialog.NegativeText)
            {
                dialog.ClickNegative();
            }
            else
            {
                var position = Array.IndexOf(Sheet().Rows, row);
                Assert.True(position >= 0, "no such row: " + row);
                list.PerformItemClick(position);
            }
            Pump();
        }

        /// <summary>The store saved as the user's store, as store selection saves it; the market must be chosen.</summary>
        public static void EnsureStoreChosen(int storeId = 121)
        {
            var shop = Shared.Shop;
            var settings = ViewModelLocator.Settings;
            if (settings.SelectedStore?.Id == storeId)
            {
                return;
            }
            settings.SelectedStore = new Common.Service.Settings.SettingsStoreModel { Id = storeId, Name = shop.Store(storeId).Name };
            Pump();
        }
    }

    /// <summary>
    /// The first-start tests (StartJobTests) run before all others, while the app still shows market
    /// selection; the cases of a class that asks for it run in name order.
    /// </summary>
    public sealed class FirstStartFirst : ITestCollectionOrderer, ITestCaseOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
            testCollections.OrderBy(c => c.DisplayName.EndsWith("." + nameof(StartJobTests)) ? 0 : 1);

        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase =>
            testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
    }
}
