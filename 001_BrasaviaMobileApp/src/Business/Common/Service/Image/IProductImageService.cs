using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Image
{
    /// <summary>
    /// Service for fetching Brasavia-CMS images.
    /// Utilizes 2-level cache to speed up requests when navigating back and forth.
    /// </summary>
    public interface IProductImageService
    {
        /// <summary>
        /// Builds urls only, with no I/O; only the image list is fetched asynchronously.
        /// </summary>
        string GetFileImageUrl(string fileName);
        string GetProductImageUrl(int productId, int marketId, string size);
        string GetArticleImageUrl(string articleId, int marketId, string size);
        Task<IEnumerable<ImageModel>> GetProductImageUrlsAsync(int productId, int marketId, CancellationToken cancellationToken);
        /// <summary>
        /// Width and height set the pixel size of the generated code image.
        /// </summary>
        string GetBarcodeUrl(string content, int width, int height);
        string GetQrCodeUrl(string content, int width, int height);
        string GetEnergyDeclarationImageUrl(string articleId, int marketId, string size);
    }
}
