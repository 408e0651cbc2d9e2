/*
 * Shows an action sheet: on Android it goes to the app's own action sheet service, elsewhere to
 * the page's built-in DisplayActionSheet.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class PageExtensions
    {
        public static Task<string> DisplayCustomActionSheet(this Page p, string title, string cancel,
            string destruction, params string[] buttons)
        {
            if (Device.RuntimePlatform == Device.Android)
                return ViewModelLocator.ActionSheetService.DisplayActionSheet(p, title, cancel, destruction, buttons);

            return p.DisplayActionSheet(title, cancel, destruction, buttons);
        }
    }
}
