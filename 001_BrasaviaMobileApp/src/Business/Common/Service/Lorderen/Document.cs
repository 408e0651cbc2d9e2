/*
 * Carries one catalogue entry with its category placement, article lists, stock and store details,
 * prices, discounts and status flags, all as settable properties with no logic. Price and previous
 * price each come twice, as a decimal and as text, and nothing here keeps either pair in step.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Document
    {
        public int ParentId { get; set; }
        public int MasterCategoryId { get; set; }
        public int CategoryId { get; set; }
        public bool IsLorderen { get; set; }
        public bool IsLorderenUniversal { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Articles, ArticleNames and ArticleData are separate lists; nothing here ties their
        /// lengths or order together, and each is null until assigned.
        /// </summary>
        public List<string> Articles { get; set; }
        public List<string> ArticleNames { get; set; }
        public string CategoryName { get; set; }
        public bool IsFromPrice { get; set; }
        public bool IsMultiPrice { get; set; }
        public List<string> Keywords { get; set; }
        public string Description { get; set; }
        public string DescriptionShort { get; set; }
        public bool IsReducedPrice { get; set; }
        public bool IsTested { get; set; }
        public bool IsSingleArticle { get; set; }
        public int StockIndicator { get; set; }
        public string LocationInStore { get; set; }
        public string Store { get; set; }
        public int Warranty { get; set; }
        public decimal PriceRaw { get; set; }
        public string Price { get; set; }
        public string Currency { get; set; }
        public string CurrencySymbol { get; set; }
        public bool IsNew { get; set; }
        public bool IsPhasedOut { get; set; }
        public string Status { get; set; }
        public int GrandparentId { get; set; }
        public string GrandparentName { get; set; }
        /// <summary>
        /// PreviousPriceRaw is zero when never set, so a zero here cannot be told apart from an
        /// unset value.
        /// </summary>
        public decimal PreviousPriceRaw { get; set; }
        public string PreviousPrice { get; set; }
        public List<DiscountModel> Discounts { get; set; }
        public List<ArticleData> ArticleData { get; set; }
        public string FirstArticleChild { get; set; }
        public int Id { get; set; }
    }
}
