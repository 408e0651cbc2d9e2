/*
 * Lets a control be asked to take input focus.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public interface IFocusable
    {
        void SetFocus();
    }
}
