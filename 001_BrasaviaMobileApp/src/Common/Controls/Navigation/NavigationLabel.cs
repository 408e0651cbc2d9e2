using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
    /// <summary>
    /// Title label of a navigation bar.
    /// </summary>
    public class NavigationLabel : Label
    {
    }
}
