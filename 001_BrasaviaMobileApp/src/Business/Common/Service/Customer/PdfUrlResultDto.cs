/*
 * Result object holding a single url that points to a PDF.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;
public class PdfUrlResultDto
{
    public string UrlToPdf { get; set; }
}
