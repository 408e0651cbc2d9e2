/*
 * One pickup location within a delivery option, with postal address and coordinates. Latitude and
 * Longitude are plain doubles, so a point sent without them keeps 0.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class PickupPointDto
    {
        public string PickupPointId { get; set; }

        public string PickupType { get; set; }

        public string Name { get; set; }

        public string StreetAddress { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
