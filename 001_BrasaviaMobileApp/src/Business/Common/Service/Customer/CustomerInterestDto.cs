/*
 * Carries one interest id in the JSON key "interestId".
 */
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public class CustomerInterestDto
    {
        [JsonProperty("interestId")]
        public int InterestId { get; set; }
    }
}
