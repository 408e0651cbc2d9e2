/*
 * Plain data record that pairs a license plate and model name with a numeric market.
 */
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Common.Controls.Car
{
    public class CarItem
    {
        public string LicensePlate { get; set; }
        public string ModelName { get; set; }
        public int Market { get; set; }
    }
}
