/*
 * Opens the app's Play Store listing, runs the in-app review flow, and checks the store web page
 * for a newer version. The two open methods first try the market URI and fall back to the web URL
 * if starting that intent throws. RequestReviewAsync and OnComplete share the manager, tcs and
 * forceReturn fields. OnComplete runs twice for one review: once when the review request completes
 * and once when the launched flow completes. GetNewestVersionAsync reads the version from the
 * store page HTML and reports (false, 0.0) on any failure.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Com.Google.Android.Play.Core.Review;
using Com.Google.Android.Play.Core.Review.Testing;
using Com.Google.Android.Play.Core.Tasks;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using Android.Views;
using Android.Graphics;
using Task = System.Threading.Tasks.Task;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AppStoreService : Java.Lang.Object, Common.Service.AppStore.IAppStoreService, IOnCompleteListener
    {
        private IReviewManager manager;
        private TaskCompletionSource<bool> tcs;
        private bool forceReturn;
        private Com.Google.Android.Play.Core.Tasks.Task launchTask;

        /// <summary>
        /// Both store URLs are built from the installed package name.
        /// </summary>
        private string AppId => AppInfo.PackageName;
        private string MarketUrl => @"market://details?id=" + AppId;
        private string FallbackUrl => @"https://play.google.com/store/apps/details?id=" + AppId;
        /// <summary>
        /// Same steps as OpenStoreReviewPage: the market URI first, then the web URL if starting
        /// the first intent throws.
        /// </summary>
        public void OpenStorePage()
        {
            string uri = MarketUrl;
            try
            {
                var openAppIntent = GetRateIntent(uri);
                Android.App.Application.Context.StartActivity(openAppIntent);
                return;
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e, true);
            }

            // 2nd attempt, use fallback web URL
            uri = FallbackUrl;
            try
            {
                var openWebPageIntent = GetRateIntent(uri);
                Android.App.Application.Context.StartActivity(openWebPageIntent);
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e);
            }
        }

        public void OpenStoreReviewPage()
        {
            string uri = MarketUrl;
            try
            {
                var openAppIntent = GetRateIntent(uri);
                Android.App.Application.Context.StartActivity(openAppIntent);
                return;
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e, true);
            }

            // 2nd attempt, use fallback web URL
            uri = FallbackUrl;
            try
            {
                var openWebPageIntent = GetRateIntent(uri);
                Android.App.Application.Context.StartActivity(openWebPageIntent);
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e);
            }
        }

        private Intent GetRateIntent(string url)
        {
            var rateIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            rateIntent.AddFlags(ActivityFlags.NoHistory);
            rateIntent.AddFlags(ActivityFlags.MultipleTask);
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                rateIntent.AddFlags(ActivityFlags.NewDocument);
            }
            else
            {
                rateIntent.AddFlags(ActivityFlags.ClearWhenTaskReset);
            }

            rateIntent.SetFlags(ActivityFlags.ClearTop);
            // Both open methods start the intent from the application context rather than an
            // activity, and Android requires NewTask for that.
            rateIntent.SetFlags(ActivityFlags.NewTask);
            return rateIntent;
        }

        /// <summary>
        ///     Prompts the user with the native, in-app rating flow.
        /// </summary>
        /// <param name="testMode"> used for setup testing</param>
        public async Task RequestReviewAsync(bool testMode)
        {
            // An earlier call still waiting is cancelled, so its await throws
            // TaskCanceledException and its dispose calls are skipped.
            tcs?.TrySetCanceled();
            tcs = new TaskCompletionSource<bool>();
            if (testMode)
            {
                manager = new FakeReviewManager(Android.App.Application.Context);
            }
            else
            {
                manager = ReviewManagerFactory.Create(Android.App.Application.Context);
            }
            // false marks the first phase, in which the next OnComplete receives the review
            // request's result.
            forceReturn = false;
            var request = manager.RequestReviewFlow();
            request.AddOnCompleteListener(this);
            // Waits until OnComplete resolves the task, after both phases or on the first failure.
            await tcs.Task;
            manager.Dispose();
            request.Dispose();
        }
 
        private Android.App.Activity Activity => CrossCurrentActivity.Current.Activity ?? throw new NullReferenceException("Current Activity is null");

        /// <summary>
        /// The first callback gets the ReviewInfo, sets forceReturn and launches the flow with this
        /// object as listener again. The second callback then takes the early branch and resolves
        /// true. A failed request in the first phase resolves false.
        /// </summary>
        public void OnComplete(Com.Google.Android.Play.Core.Tasks.Task task)
        {
            if (!task.IsSuccessful || forceReturn)
            {
                tcs.TrySetResult(forceReturn);
                launchTask?.Dispose();
                return;
            }
            try
            {
                var reviewInfo = (ReviewInfo)task.GetResult(Java.Lang.Class.FromType(typeof(ReviewInfo)));
                forceReturn = true;
                // ReSharper disable once PossibleNullReferenceException
                launchTask = manager.LaunchReviewFlow(Activity, reviewInfo);
                launchTask.AddOnCompleteListener(this);
            }
            catch (Exception e)
            {
                // Any error here, including the NullReferenceException from a missing current
                // activity, resolves the task as false.
                tcs.TrySetResult(false);
                ViewModelLocator.Logger.TrackError(e);
            }

        }

        public async Task<(bool hasNewVersion, Version newVersion)> GetNewestVersionAsync()
        {
            try
            {
                var url = $"https://play.google.com/store/apps/details?id={AppId}&hl=en";

                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                using var handler = new HttpClientHandler();
                using var client = new HttpClient();
                using var responseMsg = (await client.SendAsync(request, HttpCompletionOption.ResponseContentRead));

                if (!responseMsg.IsSuccessStatusCode)
                {
                    return (false, new Version());
                }

                // fetch from web page
                var rawPageVersion = responseMsg.Content == null ? null : await responseMsg.Content.ReadAsStringAsync();

                // Captures the text after the "Current Version" label's nested tags, up to the
                // next '<'.
                var matchGooglePlayStoreVersion = Regex.Match(rawPageVersion, @"<div[^>]*>Current Version</div><span[^>]*><div[^>]*><span[^>]*>(.*?)<");

                var versionFromPage = matchGooglePlayStoreVersion.Groups[1];

                if (versionFromPage.Success)
                {
                    
                    // Text that is not a dotted number makes the Version constructor throw, and
                    // the catch returns (false, 0.0).
                    var webVersion = new Version(versionFromPage.Value.Trim());
                    // e.g. installed 1.2.0 and store 1.3 gives (true, 1.3); an equal or older
                    // store version gives false.
                    return (AppInfo.Version < webVersion, webVersion); // new version is available if webVersion is greater than appVersion.
                }

                return (false, new Version());                
            }
            catch (Exception x)
            {
                ViewModelLocator.Logger.TrackError(x);
                return (false, new Version());
            }
        }
    }
}
