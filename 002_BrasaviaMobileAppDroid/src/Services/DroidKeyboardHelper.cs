/*
 * Hides the soft keyboard for whichever view has focus in the current activity. It then clears
 * focus from the window's root view. Nothing happens if the input method service cannot be
 * obtained as an InputMethodManager.
 */
using Plugin.CurrentActivity;
using Android.Content;
using Android.OS;
using Android.Views.InputMethods;
using Xamarin.Forms.Internals;
using Android.Views;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Preserve(AllMembers = true)]
    public class DroidKeyboardHelper : Business.Common.Helpers.IKeyboardHelper
    {
        public void HideKeyboard()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            if (activity.GetSystemService(Context.InputMethodService) is InputMethodManager inputManager)
            {
                IBinder windowToken = activity.CurrentFocus?.WindowToken;
                inputManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
