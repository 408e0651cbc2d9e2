/*
 * Carries how many months of receipts and of payments to load.
 */
namespace Brasavia.Mobile.App.Common.Service.Episerver
{
    public class ApiGetMonthsDto
    {
        public int ReceiptMonths { get; set; }
        public int PaymentMonths { get; set; }
    }
}
