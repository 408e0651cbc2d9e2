/*
 * Holds the category links shown for a product. RefreshData turns each entry of the product's
 * category path into a LinkToCategoryViewModel and swaps them into Items. Preset only sets whether
 * the section shows a border. A null product or a missing or empty path returns early, leaving
 * earlier items and IsLoaded unchanged.
 */
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using System.Threading;
using System.Linq;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class LinksToCategoryViewModel : MinimalBaseViewModel
    {
        private bool _showBorder;
        public ObservableRangeCollection<LinkToCategoryViewModel> Items { get; set; }

        public LinksToCategoryViewModel()
        {
            Items = new ObservableRangeCollection<LinkToCategoryViewModel>();
        }

        public bool ShowBorder
        {
            get => _showBorder;
            set => Set(ref _showBorder, value);
        }

        public void Preset(bool hasBorder)
        {
            ShowBorder = hasBorder;
        }

        public void RefreshData(ProductModelWithArticles productWithArticlesModel, CancellationToken cancellationToken)
        {
            var paths = productWithArticlesModel?.CategoryPath;

            if (paths == null || !paths.Any())
            {
                return;
            }

            var viewModels = paths.Select(x => new LinkToCategoryViewModel(x)).ToList();

            if (!viewModels.Any())
            {
                return;
            }

            // The link list is built on the calling thread, and only the collection replacement
            // and the IsLoaded change run on the UI thread. ClearAndAdd swaps out the previous
            // links rather than appending to them.
            Dispatcher.RunOnUiThread(() =>
            {
                Items.ClearAndAdd(viewModels);
                IsLoaded = true;
            });
        }
    }
}
