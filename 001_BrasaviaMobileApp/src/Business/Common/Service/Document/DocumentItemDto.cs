/*
 * A document entry with a file name, type and path, plus the ids of the articles it belongs to.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public class DocumentItemDto
    {
        public IEnumerable<string> ArticleIds { get; set; }

        public string FileName { get; set; }

        public string Type { get; set; }

        public string Path { get; set; }
    }
}
