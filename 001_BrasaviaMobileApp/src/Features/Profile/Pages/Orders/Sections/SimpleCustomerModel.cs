using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    /// <summary>
    /// A person shown on an order: the customer or the other pick-up person.
    /// </summary>
    public class SimpleCustomerModel : ListItemMinimalBaseViewModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string FullName => string.IsNullOrEmpty(LastName) ? FirstName : $"{FirstName} {LastName}";
    }
}
