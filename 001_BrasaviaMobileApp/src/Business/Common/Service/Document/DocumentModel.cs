/*
 * The app's document record. DocumentService builds it through ToModel from an EntityDocumentDto
 * and the article id the document was fetched for.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public class DocumentModel
    {
        public string ArticleId { get; set; }

        public string ArticleIdFormatted { get; set; }

        public string FileUrl { get; set; }

        public string Type { get; set; }

        public string DocTypeName { get; set; }

        public Guid CanonicalName { get; set; }

        public string FileName { get; set; }

        public string Description { get; set; }

        public string Meta { get; set; }

        /// <summary>
        /// A single byte, so values run from 0 to 255.
        /// </summary>
        public byte OrderValue { get; set; }
    }
}
