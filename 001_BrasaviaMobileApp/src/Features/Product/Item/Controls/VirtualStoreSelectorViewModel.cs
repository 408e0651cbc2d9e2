/*
 * Summarises the stores holding an article in stock as a count label, and opens a store-selection
 * popup filtered to those stores. Update stores the stock list and sets the text and loaded flag,
 * and the SelectStore command later reads that stored list to filter the popup. When constructed
 * disabled, both Update and the command do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Store.Popup;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class VirtualStoreSelectorViewModel : MinimalBaseViewModel
    {
        private readonly bool _enabled;

        public VirtualStoreSelectorViewModel(bool enabled)
        {
            _enabled = enabled;
        }
        
        string _text;
        public string Text
        {
            get => _text;
            set => Set(ref _text, value);
        }

        /// <summary>
        /// Trimmed and then given exactly one trailing space, so it joins the text that follows it
        /// in the view.
        /// </summary>
        public string InLabel => AppResources.Stock_InStockIn.Trim() + " ";

        private List<IStockModel> _storeIdsWhichHasArticleInStock;
        public void Update(List<IStockModel> storeIdsWhichHasArticleInStock)
        {
            if (!_enabled)
            {
                return;
            }
            
            // Kept before the empty check, so a null or empty update also replaces the filter the
            // popup will use.
            _storeIdsWhichHasArticleInStock = storeIdsWhichHasArticleInStock;
            if (storeIdsWhichHasArticleInStock == null || !storeIdsWhichHasArticleInStock.Any())
            {
                IsLoaded = false;
                return;
            }
            
            // The singular label is used only for exactly one store; for example, three stores
            // give "3 " followed by the plural label.
            var labelText = storeIdsWhichHasArticleInStock.Count == 1 ? AppResources.Stock_Store : AppResources.Stock_Stores;
            Text = $"{storeIdsWhichHasArticleInStock.Count} {labelText}";
            IsLoaded = true;
        }

        #region Popup
        private bool _isBusy;
        
        private TapCommand _selectStore;
        public TapCommand SelectStore => _selectStore ?? (_selectStore = new TapCommand(async () =>
        {
            if (IsNotLoaded || !_enabled || _isBusy)
            {
                return;
            }

            // Blocks a second tap from opening another popup while the first one is being pushed.
            _isBusy = true;
            var popup = new SelectStorePopup();
            if (popup.BindingContext is SelectStorePopupViewModel vm)
            {
                vm.SetFilter(_storeIdsWhichHasArticleInStock);
            }
            await App.AppShell.PopUp.PushAsync(popup).ConfigureAwait(false);
            _isBusy = false;
        }));
        #endregion
    }
}
