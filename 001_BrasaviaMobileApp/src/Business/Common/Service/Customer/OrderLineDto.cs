/*
 * One order line: article id, name, ordered and delivered quantities, unit, prices, discount, and
 * any selected services as ServiceLine items. OrderLineModel holds the same fields and adds image
 * urls and a formatted article id.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class OrderLineDto
{
    public string ArticleId { get; set; }

    public string Name { get; set; }

    public int Quantity { get; set; }

    public int QuantityDelivered { get; set; }

    public string QuantityUnit { get; set; }

    public decimal Price { get; set; }

    public decimal TotalPrice { get; set; }

    public decimal BasePrice { get; set; }

    public decimal DiscountAmount { get; set; }

    public bool IsMyBrasaviaDiscount { get; set; }

    public bool PartlyDeliverable { get; set;  }

    public string RelatedArticleId { get; set;  }

    public IEnumerable<ServiceLine> SelectedServices { get; set; }

    
}
