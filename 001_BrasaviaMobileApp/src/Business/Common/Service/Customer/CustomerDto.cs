/*
 * Gives the customer's JSON shape for Newtonsoft. Each property is bound to the exact key in its
 * JsonProperty attribute, and several of those keys differ in casing or spelling from the C#
 * names, for example "customernumber", "createDate" and "isdeletedDate". Changing a key string
 * changes what the serializer reads and writes.
 */
using System;

using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public class CustomerDto
    {
        [JsonProperty("customerId")]
        public Guid CustomerId { get; set; }

        [JsonProperty("customernumber")]
        public int? Customernumber { get; set; }

        [JsonProperty("isCreatedInDatanova")]
        public bool IsCreatedInDatanova { get; set; }

        [JsonProperty("createDate")] 
        public DateTime CreateDate { get; set; }

        [JsonProperty("firstname")]
        public string Firstname { get; set; }

        [JsonProperty("lastname")]
        public string Lastname { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phonenumber")]
        public string Phonenumber { get; set; }

        [JsonProperty("storeboxUserId")]
        public string StoreboxUserId { get; set; }

        [JsonProperty("marketId")]
        public int MarketId { get; set; }

        [JsonProperty("defaultStoreId")]
        public int DefaultStoreId { get; set; }

        /// <summary>
        /// Stays null when the JSON has no date or has null.
        /// </summary>
        [JsonProperty("termsAcceptDate")]
        public DateTime? TermsAcceptDate { get; set; }

        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }

        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("isdeletedDate")]
        public DateTime? IsDeletedDate { get; set; }
    }
}
