/*
 * Request shapes for creating a checkout order: an envelope with market, language, pickup store
 * and point of sale around order data holding customer contact fields, an optional separate pickup
 * person, delivery flags and the chosen shipping method. OrderLineDto also serves as the line
 * shape in validation responses and errors.
 */
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class CreateCheckoutRequestDto
    {
        public int MarketId { get; set; }

        /// <summary>
        /// Language is a string here while MarketId is an int.
        /// </summary>
        public string LanguageId { get; set; }

        public int PickupStoreId { get; set; }

        public string StoreboxUserId { get; set; }

        public string CustomerNumber { get; set; }

        public string PointOfSale { get; set; }

        public OrderDataDto OrderData { get; set; }
    }

    public class OrderDataDto
    {
        public string OrderId { get; set; }

        public string Token { get; set; }

        public IEnumerable<OrderLineDto> OrderLines { get; set; }

        #region Customer info

        public string CustomerFirstname { get; set; }

        public string CustomerLastname { get; set; }

        public string CustomerTelephone { get; set; }

        public string CustomerEmail { get; set; }

        public string CustomerStreetAddress { get; set; }

        public string CustomerPostalCode { get; set; }

        public string CustomerCity { get; set; }

        public string CustomerCountry { get; set; }

        #endregion Customer info

        #region Pickup person

        /// <summary>
        /// Marks whether the Pickup fields below are filled for someone other than the customer.
        /// </summary>
        public bool HasOtherPickupPerson { get; set; }

        public string PickupFirstname { get; set; }

        public string PickupLastname { get; set; }

        public string PickupTelephone { get; set; }

        public string PickupEmail { get; set; }

        #endregion Pickup person

        /// <summary>
        /// Not nullable, so an unset value stays default(DateTime), 0001-01-01, rather than null.
        /// </summary>
        public DateTime PreliminaryDeliveryDate { get; set; }

        public bool ApprovedFeedback { get; set; }

        public bool ApprovedNewsletter { get; set; }

        public bool IsDriveIn { get; set; }

        public bool IsHomeDelivery { get; set; }

        public ShippingMethodDto SelectedShippingMethod { get; set; }
    }

    public class OrderLineDto
    {
        public string ArticleId { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// Each ServiceDto has its own Quantity, while GoToWebCheckoutAsync sends only plain
        /// service id strings.
        /// </summary>
        public IEnumerable<ServiceDto> SelectedServices { get; set; }
    }

    public class ServiceDto
    {
        public string ServiceId { get; set; }

        public int Quantity { get; set; }
    }

    public class ShippingMethodDto
    {
        public string ShippingName { get; set; }

        /// <summary>
        /// Nothing here ties AmountWithVAT to AmountWithoutVAT plus Vat; all three are sent as
        /// given.
        /// </summary>
        public decimal AmountWithoutVAT { get; set; }

        public decimal Vat { get; set; }

        public decimal AmountWithVAT { get; set; }

        /// <summary>
        /// Kept as text, unlike the nullable DateTime ExpectedDeliveryDate on DeliveryOptionDto.
        /// </summary>
        public string ExpectedDeliveryDate { get; set; }

        public string FriendlyExpectedDeliveryDate { get; set; }
    }
}
