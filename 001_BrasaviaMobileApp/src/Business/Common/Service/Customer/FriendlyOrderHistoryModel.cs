/*
 * Has the same properties as FriendlyOrderHistoryDto: the preformatted date text parts beside the
 * raw ChangeDate, plus the order id and status.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class FriendlyOrderHistoryModel
{
    public string Day { get; set; }
    public string DayDateMonth { get; set; }
    public string HourMinute { get; set; }
    public string YearMonthDate { get; set; }
    public string OrderId { get; set; }
    public string Status { get; set; }
    public DateTime ChangeDate { get; set; }
}
