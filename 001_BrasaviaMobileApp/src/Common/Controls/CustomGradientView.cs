/*
 * A View that holds a settable Colors array and does no drawing of its own.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomGradientView : View
    {
        public Color[] Colors { get; set; }
    }
}
