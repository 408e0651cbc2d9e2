/*
 * Declares a single call to hide the on-screen keyboard.
 */
namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
