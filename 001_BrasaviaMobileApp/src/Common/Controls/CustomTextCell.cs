/*
 * A TextCell subclass with no members, usable as a distinct type.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomTextCell : TextCell
    {
        
    }
}
