/*
 * Plain data holder for one service: id, name and description, a nullable price, a price excluding
 * VAT and VAT, plus flags for whether it affects pickup time and whether it can be combined.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ServiceModel
    {
        public string ServiceId { get; set; }                
        
        public string Name { get; set; }
        
        public string Description { get; set; }

        public decimal? Price { get; set; }

        public decimal? PriceExVAT { get; set; }

        public decimal? VAT { get; set; }

        public bool AffectsPickupTime { get; set; }

        public bool ServiceCanBeCombined { get; set; }
    }
}
