using System;
using Brasavia.Mobile.App.Features.Menu;
using Rg.Plugins.Popup.Pages;

using Xamarin.CommunityToolkit.Extensions;

namespace Brasavia.Mobile.App.Common.Controls.Popup
{
    public partial class BasePopupPage<T> : PopupPage where T : class
    {
        public BasePopupPage()
        {
            // Hack to hide the keyboard on popup close on Android we subscribe to Disappearing.
            Disappearing += BasePopupPage_Disappearing;
        }

        /// <summary>
        /// This runs on every disappearance, so RootMenu.Popup is cleared however the page closes,
        /// not only through a Close command.
        /// </summary>
        private void BasePopupPage_Disappearing(object sender, EventArgs e)
        {
            // Set popup reference to null, to make it possible to present new popups afterward.
            MenuPage.RootMenu.Popup = null;

            // Attempt to hide keyboard to resolve issues with dissapearing from view but retaining focus.
            Keyboard.Dismiss(this);
        }
    }
}
