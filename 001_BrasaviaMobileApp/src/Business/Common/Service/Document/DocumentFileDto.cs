/*
 * Holds a document file's raw bytes together with its MIME type and file name.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Document
{
    public class DocumentFileDto
    {
        public string MimeType { get; set; }

        public string FileName { get; set; }

        public byte[] File { get; set; }
    }
}
