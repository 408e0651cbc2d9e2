/*
 * Where scrolled items snap: nowhere, at the start, or at the centre.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public enum SnapStyle
    {
        None,
        Start,
        Center
    }
}
