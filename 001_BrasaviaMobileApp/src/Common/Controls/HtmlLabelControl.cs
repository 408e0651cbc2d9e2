/*
 * Subclasses Label without adding members, giving it a separate control type.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class HtmlLabelControl : Label
    {
    }
}
