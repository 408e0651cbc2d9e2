using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Panels
{
    /// <summary>
    /// Visual style of an info panel.
    /// </summary>
    public enum InfoPanelType
    {
        // standard color info panel
        Default,

        // gray bg and dark gray small print text.
        SmallPrint
    }
}
