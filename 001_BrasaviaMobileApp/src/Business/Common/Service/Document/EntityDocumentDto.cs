/*
 * Gives one document entry from the docs API, read by Newtonsoft using lowercase keys.
 */
using System;

using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public class EntityDocumentDto
    {
        [JsonProperty("doctypename")]
        public string DocTypeName { get; set; }

        /// <summary>
        /// The JSON key "entitytreeitemid" fills CanonicalName, so the value must parse as a Guid.
        /// </summary>
        [JsonProperty("entitytreeitemid")]
        public Guid CanonicalName { get; set; }

        [JsonProperty("filename")]
        public string FileName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("meta")]
        public string Meta { get; set; }

        /// <summary>
        /// Read into a byte, so the JSON number has to fit in 0 to 255.
        /// </summary>
        [JsonProperty("orderval")]
        public byte OrderValue { get; set; }
    }
}
