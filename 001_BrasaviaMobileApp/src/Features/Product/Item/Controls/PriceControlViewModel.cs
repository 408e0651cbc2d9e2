/*
 * Holds the bindable price display state for a product item: the current price, an optional
 * previous price and quantity discounts, each split into text parts. Preset sets the display
 * flags, fills every section from raw decimal values and then sets IsLoaded. Refresh later
 * re-renders only the current and previous prices, reusing the IsReducedPrice and
 * ShowPreviousPriceText flags that Preset stored. PriceHelper.GetPrices splits each price into two
 * parts. When its second part is empty, the market's short currency code is appended to the first
 * part instead.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class PriceControlViewModel : MinimalBaseViewModel
    {
        bool _showFromText;

        public bool ShowFromText
        {
            get => _showFromText;
            set => Set(ref _showFromText, value);
        }

        bool _showPreviousPriceText;

        public bool ShowPreviousPriceText
        {
            get => _showPreviousPriceText;
            set => Set(ref _showPreviousPriceText, value);
        }

        string _intText;

        public string IntText
        {
            get => _intText;
            set => Set(ref _intText, value);
        }

        string _decimalText;

        public string DecimalText
        {
            get => _decimalText;
            set => Set(ref _decimalText, value);
        }

        string _previousIntText;

        public string PreviousIntText
        {
            get => _previousIntText;
            set
            {
                Set(ref _previousIntText, value);
                // HasPreviousPrice is computed from PreviousIntText, so bindings must be told it
                // changed too; PreviousDecimalText alone does not affect it.
                RaisePropertyChanged(() => HasPreviousPrice);
            }
        }

        string _previousDecimalText;

        public string PreviousDecimalText
        {
            get => _previousDecimalText;
            set => Set(ref _previousDecimalText, value);
        }

        /// <summary>
        /// Created once in the constructor and never reassigned; Preset replaces its contents in
        /// place, so views bound to this instance keep receiving updates.
        /// </summary>
        public ObservableRangeCollection<DiscountViewModel> Discounts { get; }

        bool _isReducedPrice;

        public bool IsReducedPrice
        {
            get => _isReducedPrice;
            set => Set(ref _isReducedPrice, value);
        }

        public bool HasPreviousPrice => !string.IsNullOrEmpty(PreviousIntText);

        /// <summary>
        /// Preset raises change notification for this after it alters Discounts.
        /// </summary>
        public bool HasDiscounts => Discounts != null && Discounts.Any();

        public PriceControlViewModel()
        {
            Discounts = new ObservableRangeCollection<DiscountViewModel>();
        }

        /// <summary>
        /// The flags are stored before any early return, so they apply even when no current price
        /// can be formatted. showPreviousPrice lets a caller suppress the previous price for this
        /// call only; Refresh does not take it.
        /// </summary>
        public void Preset(bool showFromText, bool showPreviousPriceText, decimal? nullablePrice, decimal? nullablePreviousPrice, bool isPriceReduced, IEnumerable<DiscountModel> discountModels, bool showPreviousPrice = true)
        {
            ShowFromText = showFromText;
            ShowPreviousPriceText = showPreviousPriceText;
            IsReducedPrice = isPriceReduced;

            var prices = PriceHelper.GetPrices(nullablePrice);

            // An empty first part means there is no price to show: nothing else is updated, the
            // discounts keep their old items and IsLoaded is left unchanged.
            if (string.IsNullOrEmpty(prices.Item1))
                return;

            if (!string.IsNullOrEmpty(prices.Item2))
            {
                IntText = prices.Item1;
                DecimalText = prices.Item2;
            }
            else
            {
                // With no second part, the currency code follows the first part directly, and
                // DecimalText is blanked to drop any earlier value.
                IntText = prices.Item1 + MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);
                DecimalText = string.Empty;
            }

            // A previous price of zero or null counts as absent. When any condition fails, the
            // previous price texts keep whatever they held before.
            if (IsReducedPrice && nullablePreviousPrice.HasValue && nullablePreviousPrice.Value != decimal.Zero && showPreviousPrice)
            {
                var previousPrices = PriceHelper.GetPrices(nullablePreviousPrice);
                // An optional label prefix, followed by a colon and a space, is placed before the
                // previous price.
                string showProductPreviousPriceText = ShowPreviousPriceText ? AppResources.PriceControl_LastPrice + ": " : "";

                if (!string.IsNullOrEmpty(previousPrices.Item2))
                {
                    PreviousIntText = showProductPreviousPriceText + previousPrices.Item1;
                    PreviousDecimalText = previousPrices.Item2;
                }
                else
                {
                    PreviousIntText = showProductPreviousPriceText + previousPrices.Item1 + MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);
                    PreviousDecimalText = string.Empty;
                }
            }

            // A null or empty discount list clears the discounts shown before.
            if (discountModels != null && discountModels.Any())
            {
                // Sorted by ascending quantity, so models for quantities 5 and 2 produce the row
                // for 2 first; a null second part becomes an empty string.
                var discounts = discountModels.OrderBy(x => x.Quantity).Select(x =>
                {
                    var priceDiscountFraction = PriceHelper.GetPrices(x.Price);

                    return new DiscountViewModel
                    {
                        IntText = $"{x.Quantity} {AppResources.ProductInfoHeaderDiscount_For} {priceDiscountFraction.Item1}",
                        DecimalText = priceDiscountFraction.Item2 ?? ""
                    };
                }).ToList();

                if (!discounts.Any())
                {
                    Discounts.Clear();
                }
                else
                {
                    Discounts.ClearAndAdd(discounts);
                    RaisePropertyChanged(() => HasDiscounts);
                }
            }
            else
            {
                Discounts.Clear();
                RaisePropertyChanged(() => HasDiscounts);
            }

            // Set only after a full pass; the early return above skips it.
            IsLoaded = true;
        }

        /// <summary>
        /// Relies on the IsReducedPrice and ShowPreviousPriceText values left by the last Preset.
        /// Discounts and IsLoaded are not touched, and the previous price is not checked against a
        /// showPreviousPrice flag.
        /// </summary>
        public void Refresh(decimal? nullablePrice, decimal? nullablePreviousPrice)
        {
            var prices = PriceHelper.GetPrices(nullablePrice);

            if (string.IsNullOrEmpty(prices.Item1))
                return;

            if (!string.IsNullOrEmpty(prices.Item2))
            {
                IntText = prices.Item1;
                DecimalText = prices.Item2;
            }
            else
            {
                IntText = prices.Item1 + MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);
                DecimalText = string.Empty;
            }

            if (IsReducedPrice && nullablePreviousPrice.HasValue && nullablePreviousPrice.Value != decimal.Zero)
            {
                var previousPrices = PriceHelper.GetPrices(nullablePreviousPrice);
                var showProductPreviousPriceText = ShowPreviousPriceText ? AppResources.PriceControl_LastPrice + ": " : "";

                if (!string.IsNullOrEmpty(previousPrices.Item2))
                {
                    PreviousIntText = showProductPreviousPriceText + previousPrices.Item1;
                    PreviousDecimalText = previousPrices.Item2;
                }
                else
                {
                    PreviousIntText = showProductPreviousPriceText + previousPrices.Item1 + MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);
                    PreviousDecimalText = string.Empty;
                }
            }
        }
    }
}
