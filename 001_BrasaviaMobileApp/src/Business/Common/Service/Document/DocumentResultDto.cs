/*
 * Wraps the document list under the JSON key "documents".
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public class DocumentResultDto
    {
        [JsonProperty("documents")]
        public IEnumerable<DocumentItemDto> Documents { get; set; }
    }
}
