/*
 * Changes the native status bar's content tone and animation, with an optional background colour.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
    public interface INativeUIService
    {
        public void ChangeStatusBar(bool lightContent, bool animate, Color backgroundColor = default(Color));
    }
}
