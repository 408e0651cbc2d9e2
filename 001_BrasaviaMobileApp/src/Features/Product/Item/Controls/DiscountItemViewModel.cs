/*
 * Presents one discount tier as a list row, with a localized title, a market badge and price text
 * built once from its model. Tapping Add broadcasts a DiscountItemChangedMessage with the tier's
 * article id and quantity on the default messenger, and whatever recipients are registered decide
 * how to react.
 */
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class DiscountItemViewModel : ListItemMinimalBaseViewModel
    {
        private readonly DiscountModel _model;
        private string _title;
        private string _badgeImage;
        private string _intText;
        private string _decimalText;
        private TapCommand _add;

        public DiscountItemViewModel(DiscountModel model)
        {
            _model = model;

            Title = AppResources.Common_BuyMoreSaveMore;

            BadgeImage = $"Badges.{BadgeHelper.CreateDiscountBadgeModel(Settings.SelectedLanguageCode, Settings.SelectedMarket).Icon}";

            var (price, vat) = PriceHelper.GetPrices(model.Price);

            // For a tier of 3, the text reads "3", then the localized "for" word, then the price
            // part. The VAT part goes separately to DecimalText, which is empty when there is
            // none.
            IntText = $"{model.Quantity} {AppResources.ProductInfoHeaderDiscount_For} {price}";
            DecimalText = vat ?? "";
        }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string BadgeImage
        {
            get => _badgeImage;
            set => Set(ref _badgeImage, value);
        }

        public string IntText
        {
            get => _intText;
            set => Set(ref _intText, value);
        }

        public string DecimalText
        {
            get => _decimalText;
            set => Set(ref _decimalText, value);
        }

        public TapCommand Add => _add ?? (_add = new TapCommand(() =>
        {
            // With no model there is nothing to announce, so the tap does nothing.
            if (_model == null)
            {
                return;
            }

            Messenger.Default.Send(new DiscountItemChangedMessage(_model.ArticleId, _model.Quantity, this));
        }));
    }
}
