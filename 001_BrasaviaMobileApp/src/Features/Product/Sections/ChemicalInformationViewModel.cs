/*
 * Keeps the bindable list of chemical classification rows for a product section. Refresh builds
 * the row view models on the calling thread, then swaps them into Items and sets IsLoaded on the
 * UI thread.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class ChemicalInformationViewModel : MinimalBaseViewModel
    {
        public ObservableRangeCollection<ChemicalInformationItemViewModel> Items { get; }

        public ChemicalInformationViewModel() => Items = new ObservableRangeCollection<ChemicalInformationItemViewModel>();

        public void Refresh(IEnumerable<ChemicalClassificationModel> models)
        {
            // A null or empty input returns early, so earlier items and IsLoaded stay as they
            // were.
            if (models == null || !models.Any())
            {
                return;
            }

            // ToList runs every row constructor here, before dispatch, instead of lazily on the UI
            // thread.
            var viewModels = models.Select(x => new ChemicalInformationItemViewModel(x)).ToList();

            Dispatcher.RunOnUiThread(() =>
            {
                Items.ClearAndAdd(viewModels);
                IsLoaded = true;
            });
        }
    }
}
