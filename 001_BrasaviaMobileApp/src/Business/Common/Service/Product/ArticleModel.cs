/*
 * Plain data holders for one sellable article and what is shown with it. ArticleModel carries ids,
 * texts, prices, flags, image and site URLs, plus nested badges, discounts, chemical labels,
 * stock, services and properties. BadgeModel, EnergyBadgeModel and ChemicalClassificationModel
 * describe the nested items. No member holds logic, so every value comes from whoever fills the
 * object.
 */
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ArticleModel : IItemBaseModel, IViewModel
    {
        public string ArticleId { get; set; }

        public string ArticleIdFormatted { get; set; }

        public int ProductId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Grouping { get; set; }

        public int Warranty { get; set; }

        public bool IsAccessory { get; set; }

        public bool IsMultiPrice { get; set; }

        /// <summary>
        /// Price and PreviousPrice are nullable, so a missing price stays null rather than turning
        /// into zero.
        /// </summary>
        public decimal? Price { get; set; }

        public decimal? PreviousPrice { get; set; }

        public bool IsTested { get; set; }

        public bool IsPriceReduced { get; set; }

        public int RankingScore { get; set; }

        public string MainImageUrl { get; set; }

        public string MainImageLargeUrl { get; set; }

        public string MainImageXLargeUrl { get; set; }

        public string WebsiteUrl { get; set; }

        public IEnumerable<PropertyDto> Properties { get; set; }

        // doing these to avoid having to instanciate these lists for instances where they aren't needed
        public IEnumerable<DiscountModel> Discounts { get; set; }

        public IEnumerable<BadgeModel> Badges { get; set; }

        public IEnumerable<ChemicalClassificationModel> ChemicalClassification { get; set; }

        /// <summary>
        /// Unlike the other collections this is a mutable List, and like them it stays null until
        /// assigned.
        /// </summary>
        public List<ArticleStockModel> AllStoresStockInfo { get; set; } 

        public Dictionary<string, IEnumerable<string>> Models { get; set; }

        public IEnumerable<ServiceModel> Services { get; set; }

        public bool IsAssemblyRequiredByPersonnel { get; set; }

        public bool HasMaxQuantity { get; set; }

        public int MaxQuantity { get; set; }

        public decimal? Weight { get; set; }

        public bool NotToBeSoldInWebShop { get; set; }

        /// <summary>
        /// Nullable, so News has three states: true, false, or not set.
        /// </summary>
        public bool? News { get; set; }
    }

    public class BadgeModel
    {
        public int BadgeId { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        public int Priority { get; set; }

        public Constants.BadgeType Type { get; set; }
    }

    /// <summary>
    /// Adds a Url to a badge; code holding a BadgeModel has to test for this subtype to reach it.
    /// </summary>
    public class EnergyBadgeModel : BadgeModel
    {
        public string Url { get; set; }
    }

    public class ChemicalClassificationModel
    {
        public string Type { get; set; }

        /// <summary>
        /// Starts as an empty list, so readers can enumerate SvgIds without a null check unless a
        /// caller sets it to null.
        /// </summary>
        public IEnumerable<string> SvgIds { get; set; } = new List<string>();

        public string SignalWord { get; set; }

        public string HazardousText { get; set; }

        public string PrecautionaryText { get; set; }
    }
}
