/*
 * Shows a product's quantity discounts in a popup, sorted by ascending quantity, and reports the
 * user's choice back through a weak callback. The constructor stores the callback, resolves the
 * market badge and fills Items. Add picks the smallest tier's quantity and Skip picks 1, each
 * before popping the popup. WhenLeave then passes any chosen quantity to the callback and drops
 * it, so it fires at most once.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class BuyMoreAndSavePopupViewModel : PopUpPageBaseViewModel
    {
        private WeakAction<int> _exitAction;
        /// <summary>
        /// Stays 0 until Add or Skip runs, so leaving the popup any other way reports nothing.
        /// </summary>
        private int _selectedQuantity;
        private string _badgeImage;
        private TapCommand _add;
        private TapCommand _skip;

        public ObservableRangeCollection<DiscountViewModel> Items { get; set; } = new ObservableRangeCollection<DiscountViewModel>();

        public BuyMoreAndSavePopupViewModel(IEnumerable<DiscountModel> discounts, WeakAction<int> exitAction)
        {
            _exitAction = exitAction;

            BadgeImage = $"Badges.{BadgeHelper.CreateDiscountBadgeModel(Settings.SelectedLanguageCode, Settings.SelectedMarket).Icon}";

            Populate(discounts);
        }

        /// <summary>
        /// This is the smallest-quantity tier, because Populate sorts ascending; it is null when
        /// there are no discounts.
        /// </summary>
        public DiscountViewModel FirstDiscount => Items.FirstOrDefault();

        public string BadgeImage
        {
            get => _badgeImage;
            set => Set(ref _badgeImage, value);
        }

        public TapCommand Add => _add ?? (_add = new TapCommand(async () =>
        {
            _selectedQuantity = FirstDiscount.Quantity;
            await App.AppShell.PopUp.PopAsync(true).ConfigureAwait(false);
        }));

        public TapCommand Skip => _skip ?? (_skip = new TapCommand(async () =>
        {
            _selectedQuantity = 1;
            await App.AppShell.PopUp.PopAsync(true).ConfigureAwait(false);
        }));

        private void Populate(IEnumerable<DiscountModel> discountModels)
        {
            // For example, tiers with quantities 6 and 3 become rows 3 then 6. Each IntText reads
            // the quantity, the localized "for" text and the price, and a null VAT part yields an
            // empty DecimalText.
            var data = discountModels.OrderBy(x => x.Quantity).Select(x =>
            {
                var (price, vat) = PriceHelper.GetPrices(x.Price);

                return new DiscountViewModel
                {
                    Quantity = x.Quantity,
                    IntText = $"{x.Quantity} {AppResources.ProductInfoHeaderDiscount_For} {price}",
                    DecimalText = vat ?? ""
                };
            }).ToList();

            if (!data.Any())
            {
                Items.Clear();
            }
            else
            {
                Items.ClearAndAdd(data);
            }

            IsLoaded = true;
        }

        protected override void WhenAppearingAnimationEnd()
        {
            base.WhenAppearingAnimationEnd();

            Dispatcher.RunOnUiThread(() =>
            {
                IsBusy = false;
                IsLoaded = true;
            });
        }

        protected override void WhenLeave()
        {
            // Zero means no choice was made. The callback is cleared afterwards so that a later
            // leave cannot call it again.
            if (_selectedQuantity >= 1)
            {
                _exitAction?.ExecuteWithObject(_selectedQuantity);
            }

            _exitAction = null;

            base.WhenLeave();
        }
    }
}
