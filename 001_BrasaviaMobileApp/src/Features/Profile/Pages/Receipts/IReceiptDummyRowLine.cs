/*
 * Receipt list rows tagged by kind: section and receipt headers, payment details items and
 * footers, receipt groups with or without a year, receipt items, and a no-receipts row.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public enum ReceiptDummyRowLineType
    {
        SectionHeader,
        PaymentDetailsItem,
        PaymentDetailsFooter,
        ReceiptHeader,
        ReceiptGroupWithYear,
        ReceiptGroupWithoutYear,
        ReceiptItem,
        NoReceipts
    }

    public interface IReceiptDummyRowLine : IListItem
    {
        ReceiptDummyRowLineType RowLineType { get; }
    }
}
