using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Brasavia.Mobile.App.Droid;
using Brasavia.Stub.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
            Assert.True(MainLooper.PumpUntil(condition, TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(seconds)), "timed out");
        }

        /// <summary>Runs the main thread until nothing has happened for a moment.</summary>
        public static void Pump(double quietSeconds = 0.5)
        {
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
}
