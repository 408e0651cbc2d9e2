/*
 * Plain data holder that pairs a discount id, a quantity and a non-nullable decimal price with an
 * article id, a name and a description.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class DiscountModel
    {
        public int DiscountId { get; set; }

        public int Quantity { get; set; }

        public decimal Price { get; set; }

        public string ArticleId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
