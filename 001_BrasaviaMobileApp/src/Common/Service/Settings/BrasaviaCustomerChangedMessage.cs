/*
 * MvvmLight message carrying the new customer and its sender; SettingsService sends it with null
 * when the customer is cleared.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public class BrasaviaCustomerChangedMessage:MessageBase
    {
        public BrasaviaCustomerModel Customer { get; }

        public BrasaviaCustomerChangedMessage(BrasaviaCustomerModel customer, object sender) : base(sender)
        {
            Customer = customer;
        }
    }
}
