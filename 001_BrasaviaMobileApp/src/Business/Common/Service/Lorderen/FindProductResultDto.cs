/*
 * Holds the Document list that Newtonsoft.Json reads from the "Documents" key of a JSON response.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class FindProductResultDto
    {
        [JsonProperty("Documents")]
        public List<Document> Documents { get; set; }
    }
}
