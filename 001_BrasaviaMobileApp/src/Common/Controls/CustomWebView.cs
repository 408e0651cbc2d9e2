/*
 * A WebView that logs every navigation, stores the URL of each completed navigation in CurrentUrl,
 * and hands one kind of app-launch URL to the operating system. The constructor subscribes both
 * handlers, so they are active on every instance. Url, Html and ScrollY are bindable values with
 * defaults of null, null and 0, and this class only stores them.
 */
using System;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Logging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomWebView : WebView
	{
		public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(CustomWebView), null);

		public static readonly BindableProperty HtmlProperty = BindableProperty.Create(nameof(Html), typeof(string), typeof(CustomWebView), null);

        public static readonly BindableProperty ScrollYProperty = BindableProperty
            .Create(nameof(ScrollY), typeof(double), typeof(CustomWebView), 0d);

        public CustomWebView()
        {
            this.Navigating += this.OnNavigating;
            this.Navigated += this.OnNavigated;
        }

        public string CurrentUrl { get; private set; }
        
        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        public double ScrollY
        {
            get { return (double)GetValue(ScrollYProperty); }
            set { SetValue(ScrollYProperty, value); }
        }

        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            ViewModelLocator.Logger.DebugPrint($"{e.NavigationEvent} {e.Url}");

            // A URL containing this autostart-token prefix is cancelled in the web view and passed
            // to Launcher.OpenAsync so the system can open it. The returned task is not awaited,
            // so the handler returns at once.
            if (e.Url.Contains("bankid:///?autostarttoken="))
            {
                e.Cancel = true;
                Launcher.OpenAsync(e.Url);
            }
        }

        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            ViewModelLocator.Logger.DebugPrint($"{e.NavigationEvent} {e.Url}");

            // Set only after a navigation finishes, so it holds the previous page while a new one
            // loads and is null before the first.
            this.CurrentUrl = e.Url;
        }

    }
}
