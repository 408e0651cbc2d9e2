/*
 * Wraps one delivery option model as a checkout list item. The constructor copies the model's
 * fields and fills any gaps: a display name and description from helpers when the model leaves
 * them null, a formatted price, and a cost-limit text. Selection happens in two steps. The Select
 * command never sets IsSelected; it only sends a selection-changed message carrying this item. The
 * IsSelected setter then refuses every change while the option is blocked.
 */
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions;
using Brasavia.Mobile.App.Features.Checkout.Messages;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    public class DeliveryOptionViewModel : ListItemMinimalBaseViewModel
    {
        private bool _isSelected;
        private RelayCommand _select;

        public DeliveryOptionViewModel(DeliveryOptionModel model, bool estimatedTimeNotAccurate)
        {
            Model = model;

            Identifier = model.Identifier;
            Key = model.Key;
            Provider = model.Provider;
            DeliveryType = model.DeliveryType;
            // A null date or time becomes an empty string in the interpolation, so "Mon" and null
            // give "Mon " with a trailing space.
            FriendlyExpectedDeliveryDateTime = $"{model.FriendlyExpectedDeliveryDate} {model.FriendlyExpectedDeliveryTime}";

            Modules = model.Modules;
            // Only a null name falls back to the helper; an empty string from the model is kept as
            // it is.
            DisplayName = model.DisplayName ?? DeliveryOptionHelper.GetDisplayName(model.Identifier);
            // The fallback description depends on the flag saying the estimated time is not
            // accurate, so the same identifier can get different text.
            Description = model.Description ?? DeliveryOptionHelper.GetDescription(model.Identifier, estimatedTimeNotAccurate);
            PriceText = DeliveryOptionHelper.GetPriceText(model.PriceWithVAT);

            Violations = model.Violations;
            ViolatingArticles = model.ViolatingArticles;
            Warnings = model.Warnings;
            ValidateOnSelection = model.ValidateOnSelection;
            RefetchOnCartChange = model.RefetchOnCartChange;

            // A missing Limitation means the option is not blocked and has no limit.
            IsBlocked = model.Limitation?.Blocked ?? false;
            Limit = model.Limitation?.Cost;
            // LimitText is built only for a positive cost; a null or zero limit leaves it null.
            // The price is formatted in the currency of the market currently chosen in Settings.
            if (Limit != null && Limit > 0) LimitText = string.Format(AppResources.LimitationDeliveryOptionCost, DeliveryOptionHelper.GetDescriptiveName(Identifier), Limit.Value.ToPriceString(MarketLanguageService.GetCurrencyCodeForMarket(Settings.SelectedMarket)));
        }

        public DeliveryOptionModel Model { get; }

        public string Identifier { get; set; }
        public string Key { get; set; }
        public string Provider { get; set; }
        public string DeliveryType { get; set; }
        public string FriendlyExpectedDeliveryDateTime { get; set; }

        public IEnumerable<string> Modules { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string PriceText { get; set; }
        public IEnumerable<string> Violations { get; set; }
        public IEnumerable<ViolatingArticleModel> ViolatingArticles { get; set; }
        public IEnumerable<string> Warnings { get; set; }
        public bool ValidateOnSelection { get; set; }
        public bool RefetchOnCartChange { get; set; }
        public bool IsBlocked { get; set; }
        public decimal? Limit { get; set; }
        public string LimitText { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                // A blocked option can't change in either direction: it can't be selected, and if
                // it is already selected it also can't be cleared through this setter.
                if (IsBlocked) return;
                Set(ref _isSelected, value);
            }
        }

        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public RelayCommand Select => _select ?? (_select = new RelayCommand(
            () =>
            {
                // Tapping the option that is already selected sends no message, so the choice is
                // not re-announced.
                if (IsSelected) return;
                Messenger.Send(new DeliveryOptionSelectionChangedMessage(this, this));
            }));
    }
}
