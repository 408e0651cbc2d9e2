/*
 * One order history entry: the raw change date as a DateTime beside preformatted day, date and
 * time strings, plus the order id and status.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class FriendlyOrderHistoryDto
{
    public string Day { get; set; }
    public string DayDateMonth { get; set; }
    public string HourMinute { get; set; }
    public string YearMonthDate { get; set; }
    public string OrderId { get; set; }
    public string Status { get; set; }
    public DateTime ChangeDate { get; set; }
}
