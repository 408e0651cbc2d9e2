/*
 * Wraps one saved StoreBox card as a payment-details row line, exposing its masked number, id and
 * an uppercase title taken from the card type. Tapping Remove only broadcasts a
 * StoreBoxCardRemoveMessage on the default messenger with this card and row as sender, leaving the
 * actual removal to whoever receives it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails.Messages;
using Brasavia.Mobile.App.Features.Profile.Pages.Receipts;
using Flurl.Http;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails
{
    [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
    public class PaymentCardControlViewModel : ReceiptDummyRowLine
    {
        public PaymentCardControlViewModel(SavedCardDto dto) : base(ReceiptDummyRowLineType.PaymentDetailsItem)
        {
            Model = dto;

            var cardType = CardHelper.GetCardType(Model.MaskedCardNumber);
            // If CardHelper finds no card type for the masked number, the localized generic card
            // label becomes the title.
            var cardTypeString = cardType?.Name ?? AppResources.PaymentDetailsView_Card;

            // Title is displayed with uppercase
            Title = cardTypeString.ToUpper();
        }

        public SavedCardDto Model { get; }

        public string Number => Model.MaskedCardNumber;

        public string CardId => Model.CardId;

        private TapCommand? _remove;

        /// <summary>
        /// Built on first access and then reused, so bindings always get the same command instance.
        /// </summary>
        public TapCommand Remove => _remove ??= new TapCommand(() =>
        {
            Messenger.Default.Send(new StoreBoxCardRemoveMessage(Model, this));
        });
    }
}
