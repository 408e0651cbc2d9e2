/*
 * One latest purchase: an optional transaction date and its item lines.
 */
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Common.Service.Episerver
{
    public class ApiReceiptLatestPurchaseDto
    {
        public DateTime? TransactionDate { get; set; }
        public List<ApiReceiptLineLatestPurchaseDto> ReceiptLines { get; set; }
    }
}
