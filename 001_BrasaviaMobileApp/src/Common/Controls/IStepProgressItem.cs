/*
 * List item for a step progress display, holding an icon and some text.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public interface IStepProgressItem : IListItem
    {
        string Icon { get; set; }
        string Text { get; set; }
    }
}
