/*
 * View models for receipt list rows. Both share ReceiptDummyRowLine: group headers take the year,
 * month and row type from the caller, while receipt rows always use ReceiptItem and copy their
 * display values from a customer receipt model.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public class ReceiptsListGroupViewModel : ReceiptDummyRowLine
    {
        public ReceiptsListGroupViewModel(string year, string month, ReceiptDummyRowLineType type) : base(type)
        {
            Year = year;
            Month = month;
        }

        /// <summary>
        /// These setters are public, so a header's year and month can change after construction,
        /// unlike the receipt row's get-only values.
        /// </summary>
        public string Year { get; set; }
        public string Month { get; set; }
    }

    public class ReceiptListItemViewModel : ReceiptDummyRowLine
    {
        public ReceiptListItemViewModel(Business.Common.Service.Customer.CustomerListReceiptModel item) : base(
            ReceiptDummyRowLineType.ReceiptItem)
        {
            ReceiptId = item.ReceiptId;
            StoreName = item.StoreName;
            // "g" formats the date as the current culture's short date plus short time.
            PurchaseDate = item.PurchaseDate.ToString("g");
            GrandTotal = item.GrandTotal;
        }
        
        public string ReceiptId { get; }

        public string StoreName { get; }

        public string PurchaseDate { get; }

        public string GrandTotal { get; }
    }
}
