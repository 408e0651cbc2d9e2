/*
 * List item that carries a settable Xamarin.Forms background colour.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common
{
    public interface IPyjamasListItem : IListItem
    {
        Color BackgroundColor { get; set; }
    }
}
