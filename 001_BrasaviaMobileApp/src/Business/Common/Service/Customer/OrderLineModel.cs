/*
 * Order line for display: the same fields as OrderLineDto, plus main image urls in two sizes and a
 * formatted article id, with selected services as ServiceLineModel items. ArticleId and
 * ArticleIdFormatted are separate settable strings, so nothing here keeps them in step.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class OrderLineModel
{
    public string MainImageUrl { get; set; }
    public string MainImageXLargeUrl { get; set; }
    public string ArticleId { get; set; }
    public string ArticleIdFormatted { get; set; }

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

    public string RelatedArticleId { get; set; }

    public IEnumerable<ServiceLineModel> SelectedServices { get; set; }

}
