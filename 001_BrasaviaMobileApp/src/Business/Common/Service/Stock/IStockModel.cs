/*
 * Declares one store's stock record for an item: quantities and their formatted text, optional
 * restock dates, a coming-soon flag and an in-store location.
 */
using System;
namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public interface IStockModel
    {
        /// <summary>
        /// Get-only, unlike every other member here, so callers cannot set it through this
        /// interface.
        /// </summary>
        string GenericId { get; }
        int StoreId { get; set; }
        int Quantity { get; set; }
        int QuantityIndicator { get; set; }
        string QuantityFormatted { get; set; }
        DateTime? RestockEta { get; set; }
        DateTime? CentralRestockEta { get; set; }
        bool IsComingSoon { get; set; }
        string LocationInStore { get; set; }
    }
}
