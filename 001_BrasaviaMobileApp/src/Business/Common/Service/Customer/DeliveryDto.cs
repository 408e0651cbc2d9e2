/*
 * Carries the delivery part of an order: the chosen store, the delivery type, a nullable
 * preliminary delivery date, the customer's contact details, and a second set of pickup contact
 * fields next to the flag HasOtherPickupPerson.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

/// <summary>
/// Delivery block of an order as read back from the order service.
/// </summary>
public class DeliveryDto
{
    public int StoreId { get; set; }
    public string StoreName { get; set; }
    public string DeliveryType { get; set; }
    public DateTime? PreliminaryDeliveryDate { get; set; }
    public string CustomerName { get; set; }
    public string CustomerPhone { get; set; }
    public string CustomerEmail { get; set; }
    public bool HasOtherPickupPerson { get; set; }
    public string PickupName { get; set; }
    public string PickupPhone { get; set; }
    public string PickupEmail { get; set; }
    /// <summary>
    /// Pickup time and day-and-date are kept as plain text, unlike PreliminaryDeliveryDate, which
    /// is a DateTime.
    /// </summary>
    public string PreliminaryPickupTime { get; set; }
    public string PreliminaryPickupDayAndDate { get; set; }
}
