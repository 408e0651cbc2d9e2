/*
 * Response shape for a spare-part lookup. It holds timing values, optional mileage and
 * manufacturing-date fields, and several category lists. The service-interval list and the
 * top-level lists all lead to LorderenCategoryDto subcategories, which in turn contain
 * LorderenItemResultDto items.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    public class SparepartResultDto
    {
        public int ElapsedMillisecondsSearchService { get; set; }
        public int ElapsedMillisecondsSearchEngine { get; set; }
        /// <summary>
        /// Nullable, so a missing mileage stays null rather than 0.
        /// </summary>
        public int? CurrentMilageInKm { get; set; }
        public string YearAndMonthManufacturingDate { get; set; }
        public string YearAndMonthManufacturingDateFriendlyName { get; set; }
        public IEnumerable<LorderenServiceIntervalCategoryDto> ServiceIntervalCategories { get; set; }
        public IEnumerable<TopLorderenCategoryDto> SparePartCategories { get; set; }
        public IEnumerable<TopLorderenCategoryDto> TouchUpColorSprayPaintArticles { get; set; }
        public IEnumerable<TopLorderenCategoryDto> TouchUpColorArticles { get; set; }
    }

    /// <summary>
    /// Its Id is a string, while the other category types here use int Ids. The interval fields are
    /// nullable, so either one may be absent.
    /// </summary>
    public class LorderenServiceIntervalCategoryDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int? ServiceIntervalInKm { get; set; }
        public int? ServiceIntervalInYears { get; set; }
        public bool IsRecommended { get; set; }
        public IEnumerable<LorderenCategoryDto> SubCategories { get; set; }
    }

    /// <summary>
    /// Used as the top level for spare parts and for both touch-up colour lists.
    /// </summary>
    public class TopLorderenCategoryDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public IEnumerable<LorderenCategoryDto> SubCategories { get; set; }
    }

    public class LorderenCategoryDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ParentCategoryName { get; set; }
        public IEnumerable<LorderenItemResultDto> Items { get; set; }
    }
}
