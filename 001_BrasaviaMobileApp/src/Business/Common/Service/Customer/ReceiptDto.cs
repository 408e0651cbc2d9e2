/*
 * Receipt data read from JSON with Newtonsoft.Json: receipt and merchant ids, purchase time, grand
 * total, merchant, lines, barcode and warranties. The small nested types hold money as decimal
 * with a currency string. Grand totals and line totals also carry VAT, while the item price does
 * not.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class ReceiptDto
{
    public string ReceiptId { get; set; }
    public string MerchantId { get; set; }
    public DateTime PurchaseDateTime { get; set; }
    public StoreboxGrandTotalDto GrandTotal { get; set; }
    public StoreboxMerchantDto Merchant { get; set; }
    public IList<StoreboxReceiptLineDto> ReceiptLines { get; set; }
    public StoreboxBarcodeDto Barcode { get; set; }
    /// <summary>
    /// The JSON key is spelled warrenties, so only input that uses that key fills Warranties. The
    /// attribute lets the C# property keep its correct spelling.
    /// </summary>
    [JsonProperty(PropertyName = "warrenties")] public IEnumerable<WarrantyDto> Warranties { get; set; }
}

public class StoreboxMerchantDto
{
    public string Name { get; set; }
    public string City { get; set; }
}

public class StoreboxGrandTotalDto
{
    public decimal Value { get; set; }
    public decimal Vat { get; set; }
    public string Currency { get; set; }
}

public class StoreboxItemPriceDto
{
    public decimal Value { get; set; }
    public string Currency { get; set; }
}

public class StoreboxTotalPriceDto
{
    public decimal Value { get; set; }
    public decimal Vat { get; set; }
    public string Currency { get; set; }
}

public class StoreboxReceiptLineDto
{
    public string Name { get; set; }
    public string ItemNumber { get; set; }
    public StoreboxItemPriceDto ItemPrice { get; set; }
    /// <summary>
    /// Amount is a decimal, so a line can hold a fractional quantity.
    /// </summary>
    public decimal Amount { get; set; }
    public StoreboxTotalPriceDto TotalPrice { get; set; }
}

public class StoreboxBarcodeDto
{
    public string Type { get; set; }
    public string Value { get; set; }
}

public class WarrantyDto
{
    public string ArticleId { get; set; }
    public int Warranty { get; set; }
    public int MarketId { get; set; }
}
