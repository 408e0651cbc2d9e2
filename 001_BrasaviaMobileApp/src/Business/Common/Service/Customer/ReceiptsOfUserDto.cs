/*
 * A user's receipts plus a separate TotalSize count, which is stored apart from the list and need
 * not equal its length. Each entry holds its grand total as a double, next to a friendly text.
 */
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class ReceiptsOfUserDto
{
    public int TotalSize { get; set; }

    public IList<ReceiptListDto> Receipts { get; set; }
}

public class ReceiptListDto
{
    public string StoreName { get; set; }

    public DateTime PurchaseDate { get; set; }

    public double GrandTotal { get; set; }

    public string GrandTotalFriendlyName { get; set; }

    public string Currency { get; set; }

    public string ReceiptId { get; set; }
}
