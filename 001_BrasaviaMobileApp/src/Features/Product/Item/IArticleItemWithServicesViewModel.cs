/*
 * Article item view model that exposes a range collection of service item view models.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Product.Item.Controls;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    public interface IArticleItemWithServicesViewModel
    {
        ObservableRangeCollection<ServiceItemViewModel> Services { get; }
    }
}
