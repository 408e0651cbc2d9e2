/*
 * Turns a numeric stock indicator and an optional formatted quantity into the flags and text a
 * stock indicator displays. The constructor's enabled setting is fixed, and each call to Update
 * first clears all three flags, raises at most one of them, then rewrites the amount text.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls {
    public class StockIndicatorViewModel : MinimalBaseViewModel {
        /// <summary>
        /// When false, Update returns at once, so the flags, the text and IsLoaded keep their
        /// earlier values.
        /// </summary>
        private readonly bool _isEnabled;
        private string _amountText;
        private string _image;
        private bool _showInStock;
        private bool _showWarning;
        private bool _showError;

        public StockIndicatorViewModel(bool isEnabled) {
            _isEnabled = isEnabled;
        }

        public string AmountText {
            get => _amountText;
            set => Set(ref _amountText, value);
        }

        public string Image {
            get => _image;
            set => Set(ref _image, value);
        }

        public bool ShowInStock {
            get => _showInStock;
            set => Set(ref _showInStock, value);
        }

        public bool ShowWarning {
            get => _showWarning;
            set => Set(ref _showWarning, value);
        }

        public bool ShowError {
            get => _showError;
            set => Set(ref _showError, value);
        }

        /// <summary>
        /// Indicator 0 raises ShowError, 1 ShowWarning and 2 ShowInStock; any other value leaves
        /// all three false but still sets the text.
        /// </summary>
        public void Update(int quantityIndicator, string quantityFormatted) {
            if (!_isEnabled) return;
            ShowInStock = false;
            ShowWarning = false;
            ShowError = false;

            if (quantityIndicator == 0) {
                ShowError = true;
            } else if (quantityIndicator == 1) {
                ShowWarning = true;
            } else if (quantityIndicator == 2) {
                ShowInStock = true;
            }

            if (quantityIndicator == 0) {
                AmountText = $" {AppResources.Stock_NotInStock}";
            } else {
                // For example, indicator 2 with "12 pcs" gives " 12 pcs", while an empty or null
                // quantity falls back to the localized in-stock text.
                var quantity = string.IsNullOrEmpty(quantityFormatted)
                    ? $" {AppResources.Stock_InStock}"
                    : quantityFormatted;
                AmountText = $" {quantity}";
            }

            // Set only after the flags and the text are written.
            this.IsLoaded = true;
        }

    }
}
