/*
 * Subclasses Picker without adding members, giving a distinct type to target.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomPicker : Picker
    {
        public CustomPicker()
        {
        }
    }
}
