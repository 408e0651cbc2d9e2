/*
 * A minimal list row that carries only a row type, fixed at construction, and an optional title
 * for the receipts template selector.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public class ReceiptDummyRowLine : ListItemMinimalBaseViewModel, IReceiptDummyRowLine
    {
        public ReceiptDummyRowLineType RowLineType { get; }

        public ReceiptDummyRowLine(ReceiptDummyRowLineType rowLineType)
        {
            RowLineType = rowLineType;
        }
        public string Title { get; set; }
    }
}
