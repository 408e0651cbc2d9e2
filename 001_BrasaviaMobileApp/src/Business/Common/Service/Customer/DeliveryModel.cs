/*
 * Describes the delivery part of an order: the store, the delivery type, a preliminary date and
 * pickup time texts, and customer contact details. It can also name another pickup person. Two
 * nested wrapper classes pair a DeliveryModel with a status string, and one of them adds an order
 * token and a delivery change token. Both wrappers set every property from their constructor
 * arguments and leave the properties settable afterwards.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;


 public class DeliveryModel
{
    /// <summary>
    /// The constructor takes all four values by position. Token and deliveryChangeToken are both
    /// strings, so swapping them still compiles without error.
    /// </summary>
    public class WithStatusAndTokens
    {
        public WithStatusAndTokens(DeliveryModel deliveryModel, string status, string token, string deliveryChangeToken)
        {
            DeliveryModel = deliveryModel;
            Status = status;
            Token = token;
            DeliveryChangeToken = deliveryChangeToken;
        }

        public DeliveryModel DeliveryModel { get; set; }

        public string Status { get; set; }

        public string Token { get; set; }

        public string DeliveryChangeToken { get; set; }
    }
    
    public class WithStatus
    {
        public WithStatus(DeliveryModel deliveryModel, string status)
        {
            DeliveryModel = deliveryModel;
            Status = status;
        }

        public DeliveryModel DeliveryModel { get; set; }

        public string Status { get; set; }
    }
    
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
    public string PreliminaryPickupTime { get; set; }
    public string PreliminaryPickupDayAndDate { get; set; }
}
