using System.Linq;
using GalaSoft.MvvmLight;
using IGrouping = Brasavia.Mobile.App.Features.Product.Item.IGrouping;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    /// <summary>
    /// Whether a section expands in place or opens in a popup.
    /// </summary>
    public enum ExpandMode { ExpandInline, ExpandToPopup }
}
