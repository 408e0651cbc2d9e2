namespace Brasavia.Mobile.App.Business.Common.Service.Image
{
    /// <summary>
    /// One product or article image in its size variants. An empty ArticleId marks an image of
    /// the product itself.
    /// </summary>
    public class ImageModel
    {
        public string ArticleId { get; set; }
        public string FileName { get; set; }
        public string SmallImageUrl { get; set; }
        public string MediumImageUrl { get; set; }
        public string LargeImageUrl { get; set; }
        public string XLargeImageUrl { get; set; }
    }
}
