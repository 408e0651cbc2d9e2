/*
 * List item that knows whether it is first or last, with get-only negated forms.
 */
namespace Brasavia.Mobile.App.Common
{
    public interface IListItem : IViewModel
    {
        bool IsFirstItem { get; set; }
        bool IsNotFirstItem { get; }
        bool IsLastItem { get; set; }
        bool IsNotLastItem { get; }
    }
}
