/*
 * Chooses how each row of the receipts list is drawn by mapping the row's RowLineType to one of
 * eight DataTemplate properties that are assigned from outside. Items that do not implement
 * IReceiptDummyRowLine, and row types with no case, get null.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public class ReceiptDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SectionHeaderTemplate { get; set; }
        public DataTemplate PaymentDetailsItemTemplate { get; set; }
        public DataTemplate PaymentDetailsFooterTemplate { get; set; }
        public DataTemplate ReceiptHeaderTemplate { get; set; }
        public DataTemplate ReceiptGroupWithYearTemplate { get; set; }
        public DataTemplate ReceiptGroupWithoutYearTemplate { get; set; }
        public DataTemplate ReceiptItemTemplate { get; set; }
        public DataTemplate NoReceiptsTemplate { get; set; }

        /// <summary>
        /// Xamarin.Forms calls this for each item in the list. A template property left unassigned
        /// also returns null for its row type, so every property the list's rows use must be set
        /// before binding.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is IReceiptDummyRowLine dataItem)) return null;
            switch (dataItem.RowLineType)
            {
                case ReceiptDummyRowLineType.SectionHeader:
                    return SectionHeaderTemplate;
                case ReceiptDummyRowLineType.PaymentDetailsItem:
                    return PaymentDetailsItemTemplate;
                case ReceiptDummyRowLineType.PaymentDetailsFooter:  
                    return PaymentDetailsFooterTemplate;
                case ReceiptDummyRowLineType.ReceiptHeader:
                    return ReceiptHeaderTemplate;
                case ReceiptDummyRowLineType.ReceiptGroupWithYear:
                    return ReceiptGroupWithYearTemplate;
                case ReceiptDummyRowLineType.ReceiptGroupWithoutYear:
                    return ReceiptGroupWithoutYearTemplate;
                case ReceiptDummyRowLineType.ReceiptItem:
                    return ReceiptItemTemplate;
                case ReceiptDummyRowLineType.NoReceipts:
                    return NoReceiptsTemplate;
                default:
                    return null;
            }
        }
    }
}
