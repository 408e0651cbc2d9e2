/*
 * Implements the product image service with fixed answers and no network or cache access: the
 * entity URL builders return empty strings, the article image list is a constant set, the product
 * image list is empty, and the file, barcode and QR code builders throw NotImplementedException.
 */
using Brasavia.Mobile.App.Common.Service.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Image
{
    public class FakeProductImageService : IProductImageService
    {
        /// <summary>
        /// Throws on every call, so anything that turns file names into URLs through this class
        /// fails.
        /// </summary>
        public string GetFileImageUrl(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an empty string for any product, market and size, so callers get no usable
        /// address but no null either.
        /// </summary>
        public string GetProductImageUrl(int productId, int marketId, string size)
        {
            return string.Empty;
        }

        public string GetArticleImageUrl(string articleId, int marketId, string size)
        {
            return string.Empty;
        }

        /// <summary>
        /// Ignores both arguments and returns the same five entries, article ids "a" to "e", each
        /// with a small and a large URL and no extra-large URL; Task.FromResult hands back an
        /// already completed task.
        /// </summary>
        public Task<List<ImageModel>> GetArticleImagesAsync(int productId, int marketId)
        {
            return Task.FromResult(new List<ImageModel>
            {
                new ImageModel
                {
                    ArticleId = "a",
                    SmallImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/47-065_s_1.jpg",
                    LargeImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/47-065_l_1.jpg"
                },
                new ImageModel
                {
                    ArticleId = "b",
                    SmallImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/49-913_s_1.jpg",
                    LargeImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/49-913_l_1.jpg"
                },
                new ImageModel
                 {
                    ArticleId = "c",
                    SmallImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/47-065_s_2.jpg",
                    LargeImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/47-065_l_2.jpg"
                },
                new ImageModel
                {
                    ArticleId = "d",
                    SmallImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/47-065_s_3.jpg",
                    LargeImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/47-065_l_3.jpg"
                },
                new ImageModel
                {
                    ArticleId = "e",
                    SmallImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/49-913_s_3.jpg",
                    LargeImageUrl = "https://productimages.store.example/v1/image/imagebyfilename/49-913_l_3.jpg"
                }
            });
        }

        /// <summary>
        /// Always yields an empty sequence, so screens using it show no product images; the
        /// cancellation token is never checked.
        /// </summary>
        public Task<IEnumerable<ImageModel>> GetProductImageUrlsAsync(int productId, int marketId, System.Threading.CancellationToken cancellationToken)
        {
            return Task.FromResult(Enumerable.Empty<ImageModel>());
        }

        /// <summary>
        /// Both code builders throw NotImplementedException instead of returning a URL.
        /// </summary>
        public string GetBarcodeUrl(string content, int width, int height)
        {
            throw new NotImplementedException();
        }

        public string GetQrCodeUrl(string content, int width, int height)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like the other entity URL builders here, returns an empty string for any input.
        /// </summary>
        public string GetEnergyDeclarationImageUrl(string articleId, int marketId, string size)
        {
            return string.Empty;
        }
    }
}
