/*
 * Page that runs an add-card flow inside a WebView and reports completion to its view model. The
 * Navigating handler watches for the app callback URL, runs the Done command once and blocks that
 * navigation. The Navigated handler sets the page viewport and then clears the busy state. The
 * constructor sets IsBusy only while the view model is not yet loaded.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCardView : BaseContentPage<AddCardViewModel>
    {
        /// <summary>
        /// Guards Done so that repeated callback navigations run it only once for each page
        /// instance.
        /// </summary>
        private bool _done;

        public AddCardView()
        {
            InitializeComponent();
            
            _done = false;
            if (!ViewModel.IsLoaded)
            {
                ViewModel.IsBusy = true;
            }
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var url = e.Url;

            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            if (url.StartsWith("brasaviaapp://addcardcallback"))
            {
                if (!_done)
                {
                    _done = true;
                    ViewModel.Done.Execute(null);
                }
                // Cancelling keeps the WebView from trying to load the custom-scheme callback URL
                // itself.
                e.Cancel = true;
            }
        }

        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Url))
            {
                return;
            }
            var viewer = sender as WebView;
            if (viewer != null)
            {
                // Adds a viewport meta tag that fits the page to the device width and caps zoom at
                // 1.0.
                var script =
                    "var meta = document.createElement('meta'); meta.name = 'viewport'; meta.content = 'width=device-width, initial-scale=1.0, maximum-scale=1.0'; document" +
                    ".getElementsByTagName('head')[0].appendChild(meta);";
                await viewer.EvaluateJavaScriptAsync(script);
            }
            ViewModelLocator.Dispatcher.RunOnUiThread(() =>
            {
                ViewModel.IsBusy = false;
                ViewModel.IsLoaded = true;
            });
        }
    }
}
