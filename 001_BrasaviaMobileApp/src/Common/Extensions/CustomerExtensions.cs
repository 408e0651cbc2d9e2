/*
 * Builds a multi-line text dump of a customer record, one "Label: value" line per field.
 */
using System.Text;
using Brasavia.Mobile.App.Business.Common.Service.Customer;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class CustomerExtensions
    {
        /// <summary>
        /// Null fields print as an empty value after their label, while a null customer throws
        /// NullReferenceException on the first field read.
        /// </summary>
        public static string GetCustomerInfo(this BrasaviaCustomerModel customer)
        {
            // 128 is only the starting capacity, and the builder grows as needed.
            var message = new StringBuilder(128);
            message.AppendLine($"CustomerId: {customer.CustomerId}");
            message.AppendLine($"FirstName: {customer.FirstName}");
            message.AppendLine($"LastName: {customer.LastName}");
            message.AppendLine($"Name: {customer.Name}");
            message.AppendLine($"Email: {customer.Email}");
            message.AppendLine($"Phonenumber: {customer.PhoneNumber}");
            message.AppendLine($"DefaultStoreId: {customer.DefaultStoreId}");
            message.AppendLine($"StoreboxUserId: {customer.StoreboxUserId}");
            message.AppendLine($"MarketId: {customer.MarketId}");
            message.AppendLine($"CreatedDate: {customer.CreatedDate}");

            return message.ToString();
        }
    }
}
