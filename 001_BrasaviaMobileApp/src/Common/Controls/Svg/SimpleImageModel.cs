/*
 * Holds two image path strings on a list item model.
 */
namespace Brasavia.Mobile.App.Common.Controls.Svg;

public class SimpleImageModel : ListItemModel
{
    public string Path { get; set; }
    public string Path2 { get; set; }
}
