/*
 * App-side mirror of DeliveryOptionDto, property for property, with pickup points, violating
 * articles, limitation and module entries in their Model forms.
 */
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class DeliveryOptionModel
    {
        public string Identifier { get; set; }

        public string Key { get; set; }

        public string Provider { get; set; }

        public string DeliveryType { get; set; }

        public IEnumerable<string> Modules { get; set; }

        public List<DeliverySpecificModuleModel> DeliverySpecificModules { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nullable like the DTO prices; null means no price was given, not zero.
        /// </summary>
        public decimal? PriceWithVAT { get; set; }

        public decimal? PriceWithoutVAT { get; set; }

        public decimal? Vat { get; set; }

        public string CutOffTime { get; set; }

        public DateTime? ExpectedDeliveryDate { get; set; }

        public string FriendlyExpectedDeliveryDate { get; set; }

        public string FriendlyExpectedDeliveryTime { get; set; }

        public bool HasPickupPoint { get; set; }

        /// <summary>
        /// Decimal, unlike the double OrderTotalWeightInKG on DeliveryModel, so a weight check
        /// needs a cast.
        /// </summary>
        public decimal MaxWeight { get; set; }

        /// <summary>
        /// Filled from the DTO pickup points; HasPickupPoint is not computed from this list.
        /// </summary>
        public IEnumerable<PickupPointModel> PickupPoints { get; set; }

        public IEnumerable<string> Violations { get; set; }

        public IEnumerable<ViolatingArticleModel> ViolatingArticles { get; set; }

        public IEnumerable<string> Warnings { get; set; }

        public bool ValidateOnSelection { get; set; }

        public bool RefetchOnCartChange { get; set; }

        public LimitationModel Limitation { get; set; }
    }

    public class DeliverySpecificModuleModel
    {
        public string Module { get; set; }

        /// <summary>
        /// Both maps are copied as module data; neither is interpreted here.
        /// </summary>
        public Dictionary<string, string> DataKeys { get; set; }

        public Dictionary<string, string> Data { get; set; }
    }

}
