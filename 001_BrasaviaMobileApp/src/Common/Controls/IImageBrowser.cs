/*
 * Shows a given image browser; Close takes no argument.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public interface IImageBrowser
    {
        void Show(ImageBrowser imageBrowser);
        void Close();
    }
}
