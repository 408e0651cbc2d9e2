// The host's part, as the phone does it: the launcher starts SplashActivity, which starts MainActivity; the main
// thread runs until the app is idle; then it prints where the Shell is and which page shows, and the user leaves
// the app (MainActivity stops, the app sleeps).
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Brasavia.Mobile.App.Droid;
using Xamarin.Forms;

ActivityManager.Launch(new Intent(Android.App.Application.Context, typeof(SplashActivity)));

// Nothing left to run for 3 s (the splash waits 2 s), or 60 s at most.
MainLooper.PumpUntilIdle(TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(60));

Console.WriteLine($"Shell location: {Shell.Current?.CurrentState?.Location}");
Console.WriteLine($"Page shown: {Shell.Current?.CurrentPage?.GetType().Name}");

ActivityManager.MoveToBackground();
MainLooper.Pump();
