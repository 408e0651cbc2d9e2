/*
 * A receipt summary for customer lists. GrandTotal is kept as text, separate from its Currency
 * code.
 */
using System;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public class CustomerListReceiptModel: IViewModel
    {
        public string StoreName { get; set; }

        public DateTime PurchaseDate { get; set; }

        public string GrandTotal { get; set; }

        public string Currency { get; set; }

        public string ReceiptId { get; set; }
    }
}
