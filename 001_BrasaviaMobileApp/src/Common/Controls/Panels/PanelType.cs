/*
 * Panel kinds: none, confirmation, error, warning or info.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Panels
{
    public enum PanelType
    {
        None,
        Confirmation,
        Error,
        Warning,
        Info
    }
}
