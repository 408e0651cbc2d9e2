// Stands in for Xamarin.Essentials' Browser, Launcher, Email, PhoneDialer, Share and Map: there is no other app
// on this machine to hand them to, so each request is recorded in Brasavia.Stub.Packages.Recorded.DeviceRequests
// and answered as handled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Stub.Packages;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode) =>
            OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });

        public static Task<bool> OpenAsync(string uri, BrowserLaunchOptions options) => Ask("Browser", new Uri(uri).OriginalString, options);

        internal static Task<bool> Ask(string kind, string target, object details)
        {
            Recorded.Add(Recorded.DeviceRequests, new DeviceRequest(kind, target, details));
            return Task.FromResult(true);
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => Browser.Ask("Launcher", uri, null);

        /// <summary>
        /// Every target counts as opened here, so this is true even for a scheme no app could
        /// handle, where the library answers false.
        /// </summary>
        public static Task<bool> TryOpenAsync(string uri) => Browser.Ask("Launcher", uri, null);
    }

    public class EmailMessage
    {
        public EmailMessage()
        {
        }

        public EmailMessage(string subject, string body, params string[] to)
        {
            Subject = subject;
            Body = body;
            To = to?.ToList() ?? new List<string>();
        }

        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(string subject, string body, params string[] to) => ComposeAsync(new EmailMessage(subject, body, to));

        public static Task ComposeAsync(EmailMessage message) => Browser.Ask("Email", string.Join(",", message?.To ?? new List<string>()), message);
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            Browser.Ask("PhoneDialer", number, null);
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath, string contentType = null)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }

        public string ContentType { get; }
    }

    public class ShareFileRequest
    {
        public ShareFileRequest()
        {
        }

        public ShareFileRequest(string title, ShareFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request) => Browser.Ask("Share", request.File?.FullPath, request);

        public static Task RequestAsync(ShareTextRequest request) => Browser.Ask("Share", request.Uri ?? request.Text, request);
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public enum NavigationMode
    {
        None,
        Default,
        Bicycling,
        Driving,
        Transit,
        Walking
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options) => Browser.Ask("Map", location.ToString(), options);
    }
}
