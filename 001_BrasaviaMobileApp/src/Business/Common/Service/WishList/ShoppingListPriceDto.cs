/*
 * Holds a priced shopping list: article lines with their chosen services and price groups, the
 * discounts that applied, and list-wide totals, with each amount given with and without VAT. No
 * JSON attributes are set here, so Newtonsoft.Json maps every member by its own name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public class ShoppingListPriceDto
    {
        /// <summary>
        /// Each entry prices one article line, and that line's services and price groups sit inside
        /// it rather than in separate top-level collections.
        /// </summary>
        public IEnumerable<ShoppingListItem> Items { get; set; }
        /// <summary>
        /// Discounts that apply across the list, each naming the articles it covered through its
        /// DiscountArticle entries.
        /// </summary>
        public IEnumerable<ValidDiscount> Discounts { get; set; }

        public decimal TotalAmountItems { get; set; }
        public decimal TotalAmountItemsExVAT { get; set; }

        public decimal TotalDiscountedAmount { get; set; }
        public decimal TotalDiscountedAmountExVAT { get; set; }

        public decimal TotalAmountServices { get; set; }
        public decimal TotalAmountServicesExVAT { get; set; }

        public decimal TotalAmountExServices { get; set; }
        public decimal TotalAmountExServicesExVAT { get; set; }

        public decimal TotalAmount { get; set; }
        public decimal TotalAmountExVAT { get; set; }

        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// One article line with its quantity, its unit and total prices, an ordinary total beside
        /// the paid total, and a tax value.
        /// </summary>
        public class ShoppingListItem
        {
            public string ArticleId { get; set; }
            public int Quantity { get; set; }
            public IEnumerable<ServiceItem> SelectedServices { get; set; }

            public decimal Price { get; set; }
            public decimal PriceExVAT { get; set; }

            public decimal TotalPrice { get; set; }
            public decimal TotalPriceExVAT { get; set; }

            public decimal TotalOrdinaryPrice { get; set; }
            public decimal TotalOrdinaryPriceExVAT { get; set; }

            public decimal TaxValue { get; set; }

            /// <summary>
            /// Each group carries a discount id and name together with its own quantity, prices and
            /// discount amount.
            /// </summary>
            public IEnumerable<PriceGroup> PriceGroups { get; set; }
        }

        public class ServiceItem
        {
            public string ServiceId { get; set; }
            public int Quantity { get; set; }

            public decimal Price { get; set; }
            public decimal PriceExVAT { get; set; }

            public decimal TotalPrice { get; set; }
            public decimal TotalPriceExVAT { get; set; }

            public decimal TaxValue { get; set; }
        }

        /// <summary>
        /// Member names here end in ExVat, not ExVAT; Newtonsoft.Json matches names without regard
        /// to case when reading, so either key casing binds.
        /// </summary>
        public class PriceGroup
        {
            public int DiscountId { get; set; }
            public string DiscountName { get; set; }
            public decimal Price { get; set; }
            public decimal PriceExVat { get; set; }
            public decimal TotalPrice { get; set; }
            public decimal TotalPriceExVat { get; set; }
            public decimal DiscountAmount { get; set; }
            public int Quantity { get; set; }
        }

        /// <summary>
        /// One applied discount: how often it was used, its trigger quantity, amounts with and
        /// without the discount, the saving with and without VAT, the covered articles and the
        /// IsMyBrasaviaDiscount flag.
        /// </summary>
        public class ValidDiscount
        {
            public int DiscountId { get; set; }
            public int NbrOfDiscountsUsed { get; set; }
            public string Name { get; set; }
            public decimal DiscountAmount { get; set; }
            public int DiscountTriggerQuantity { get; set; }
            public decimal TotalDiscountAmount { get; set; }
            public decimal TotalAmountWithoutDiscount { get; set; }
            public decimal AmountSaved { get; set; }
            public IEnumerable<DiscountArticle> Articles { get; set; }
            public string ArticlesGroupKey { get; set; }
            public decimal TaxValue { get; set; }
            public decimal AmountSavedExVAT { get; set; }
            public bool IsMyBrasaviaDiscount { get; set; }
            public decimal TotalAmountWithoutDiscountExVAT { get; set; }
        }

        /// <summary>
        /// One article covered by a discount, with its discounted unit price and
        /// NbrOfDiscountedArticles beside its total Quantity.
        /// </summary>
        public class DiscountArticle
        {
            public string ArticleId { get; set; }
            public int Quantity { get; set; }
            public decimal DiscountUnitPrice { get; set; }
            public decimal DiscountUnitPriceExVAT { get; set; }
            public int NbrOfDiscountedArticles { get; set; }
        }
    }
}
