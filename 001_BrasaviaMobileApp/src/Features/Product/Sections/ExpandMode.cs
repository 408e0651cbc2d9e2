/*
 * Chooses whether a section expands inline or into a popup.
 */
using System.Linq;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public enum ExpandMode { ExpandInline, ExpandToPopup }
}
