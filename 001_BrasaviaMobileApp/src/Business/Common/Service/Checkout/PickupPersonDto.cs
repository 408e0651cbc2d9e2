/*
 * Pickup person name and phone; unlike OrderDataDto's pickup fields, no email.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class PickupPersonDto
    {
        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public string Telephone { get; set; }
    }
}
