/*
 * Registers ImageBrowserService with Xamarin.Forms' DependencyService and keeps the activity
 * passed to Platform.Init, which Show builds its list and dialog on. Show closes any open browser,
 * lists each image's URL as a text row in a dialog, and tracks the tapped row as the current
 * index. Close, called directly or when the dialog is cancelled, dismisses the dialog and reports
 * that index to CloseButtonPressed.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Browser = Brasavia.Mobile.App.Common.Controls.ImageBrowser;
using ListView = Android.Widget.ListView;

[assembly: Dependency(typeof(Brasavia.Mobile.App.Droid.ImageBrowser.ImageBrowserService))]

namespace Brasavia.Mobile.App.Droid.ImageBrowser
{
    /// <summary>
    /// Holds the activity the image browser opens over.
    /// </summary>
    public static class Platform
    {
        internal static Activity Activity { get; private set; }

        public static void Init(Activity activity)
        {
            Activity = activity;
        }
    }

    /// <summary>
    /// Shows the images in a full-screen dialog on the browser's background colour, scrolled to StartIndex;
    /// tapping an image makes it the current one, and closing (back or Close) reports the current index.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ImageBrowserService : Common.Controls.IImageBrowser
    {
        private AlertDialog _dialog;
        private Browser _browser;
        private int _index;

        public void Show(Browser imageBrowser)
        {
            // Closing first means a second Show reports the earlier browser's index before
            // replacing it.
            Close();
            _browser = imageBrowser;
            _index = imageBrowser.StartIndex;

            var list = new ListView(Platform.Activity)
            {
                Adapter = new ArrayAdapter(Platform.Activity, Android.Resource.Layout.SimpleListItem1, imageBrowser.Images.Select(i => i.ImageUrl).ToArray())
            };
            list.SetBackgroundColor(imageBrowser.BackgroundColor.ToAndroid());
            // The index starts at StartIndex and only changes when a row is tapped, so scrolling
            // alone does not move it.
            list.SmoothScrollToPosition(_index);
            list.ItemClick += (s, e) => _index = e.Position;

            _dialog = new AlertDialog.Builder(Platform.Activity).SetView(list).Create();
            _dialog.SetOnCancelListener(new CancelListener(this));
            _dialog.Show();
        }

        public void Close()
        {
            if (_dialog is null)
            {
                return;
            }

            // The browser is kept locally and the fields are cleared before the callback, so a
            // Show or Close made from CloseButtonPressed finds no open dialog.
            var browser = _browser;
            _dialog.Dismiss();
            _dialog = null;
            _browser = null;
            browser.CloseButtonPressed?.Invoke(_index);
        }

        private class CancelListener : Java.Lang.Object, Android.Content.IDialogInterfaceOnCancelListener
        {
            private readonly ImageBrowserService _service;

            public CancelListener(ImageBrowserService service)
            {
                _service = service;
            }

            /// <summary>
            /// Cancelling the dialog, for example with back, goes through Close, so the index is
            /// reported as it is for an explicit Close.
            /// </summary>
            public void OnCancel(Android.Content.IDialogInterface dialog) => _service.Close();
        }
    }
}
