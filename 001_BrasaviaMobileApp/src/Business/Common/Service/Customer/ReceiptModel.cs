/*
 * Receipt prepared for display, with the date, totals and VAT already formatted as strings, plus
 * barcode and PDF urls and the receipt lines. Each line keeps decimal prices and quantity, and may
 * hold warranties, each with a badge, and documents.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class ReceiptModel
{
    public string Title { get; set; }
    public string ReceiptId { get; set; }
    public string PurchaseDateTime { get; set; }
    public string ReceiptNumber { get; set; }
    public string MerchantName { get; set; }
    public string TotalAmount { get; set; }
    public string TotalVat { get; set; }
    public string BarcodeUrl { get; set; }
    public string PdfUrl { get; set; }
    public IEnumerable<ReceiptLineModel> ReceiptLines { get; set; }
}

public class ReceiptLineModel
{
    public string Name { get; set; }
    public string ItemNumber { get; set; }
    public decimal ItemPrice { get; set; }
    public decimal Quantity { get; set; }
    public decimal TotalPrice { get; set; }
    public decimal TotalVat { get; set; }
    /// <summary>
    /// False both when Warranties is null and when it is empty, so callers need no null check. The
    /// sequence is enumerated again on each read.
    /// </summary>
    public bool HasWarranties => Warranties?.Any() ?? false;
    public bool HasDocuments => Documents?.Any() ?? false;
    public IEnumerable<WarrantyModel> Warranties { get; set; }
    public IEnumerable<DocumentModel> Documents { get; set; }
}

public class WarrantyModel
{
    public string ArticleId { get; set; }
    public int Warranty { get; set; }
    public BadgeModel Badge { get; set; }
}
