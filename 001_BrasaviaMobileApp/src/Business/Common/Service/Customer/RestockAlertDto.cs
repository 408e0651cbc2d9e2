/*
 * A restock alert for one article at one store, with alert email, language, minimum quantity,
 * customer id, and created and alert dates.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class RestockAlertDto
{
    public string AlertEmail { get; set; }
    public string ArticleId { get; set; }
    public int StoreId { get; set; }
    public string LanguageId { get; set; }
    public int MinQuantity { get; set; }
    public string CustomerId { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime AlertDate { get; set; }
}
