/*
 * Wire shape of one delivery option from the checkout API, with pricing, timing, pickup points,
 * rule violations, warnings and per-module data, plus a module payload shape and an estimated
 * pickup time shape.
 */
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class DeliveryOptionDto
    {
        public string Identifier { get; set; }

        public string Key { get; set; }

        public string Provider { get; set; }

        public string DeliveryType { get; set; }

        public IEnumerable<string> Modules { get; set; }

        /// <summary>
        /// A List here, while the other collections are IEnumerable.
        /// </summary>
        public List<DeliverySpecificModuleDto> DeliverySpecificModules { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// All three prices are nullable, so an option can come without a price, which is not the
        /// same as a zero charge.
        /// </summary>
        public decimal? PriceWithVAT { get; set; }

        public decimal? PriceWithoutVAT { get; set; }

        public decimal? Vat { get; set; }

        public string CutOffTime { get; set; }

        /// <summary>
        /// The raw date is nullable; the two Friendly fields carry display text formatted
        /// elsewhere.
        /// </summary>
        public DateTime? ExpectedDeliveryDate { get; set; }

        public string FriendlyExpectedDeliveryDate { get; set; }

        public string FriendlyExpectedDeliveryTime { get; set; }

        /// <summary>
        /// Not derived from PickupPoints; the flag and the list arrive separately.
        /// </summary>
        public bool HasPickupPoint { get; set; }

        /// <summary>
        /// A decimal, while OrderTotalWeightInKG is a double, so comparing them needs an explicit
        /// cast.
        /// </summary>
        public decimal MaxWeight { get; set; }

        public IEnumerable<PickupPointDto> PickupPoints { get; set; }

        public IEnumerable<string> Violations { get; set; }

        public IEnumerable<ViolatingArticleDto> ViolatingArticles { get; set; }

        public IEnumerable<string> Warnings { get; set; }

        public bool ValidateOnSelection { get; set; }

        public bool RefetchOnCartChange { get; set; }

        public LimitationDto Limitation { get; set; }
    }

    public class DeliverySpecificModuleDto
    {
        public string Module { get; set; }

        /// <summary>
        /// Two separate string maps arrive per module and are passed along unchanged here.
        /// </summary>
        public Dictionary<string, string> DataKeys { get; set; }

        public Dictionary<string, string> Data { get; set; }
    }

    public class EstimatedPickupTimeDto
    {
        /// <summary>
        /// Not nullable, so a missing time stays default(DateTime).
        /// </summary>
        public DateTime PickupTimeRaw { get; set; }

        public string FriendlyPickupDate { get; set; }

        public string FriendlyPickupTime { get; set; }

        public string FriendlyPickupDayAndDate { get; set; }

        public bool IsCloseToClosingTime { get; set; }
    }
}
