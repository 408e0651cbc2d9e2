/*
 * Describes an SVG asset to render at a given width and height with an optional foreground colour,
 * exposing its asset file path and a cache key built from all four values.
 */
namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    public class SvgImageModel
    {
        public SvgImageModel(string resourceId, int width, int height, string foregroundHexCode = "")
        {
            this.ResourceId = resourceId;
            this.Width = width;
            this.Height = height;
            this.ForegroundHexCode = foregroundHexCode;
        }

        public string ResourceId { get; }

        public int Width { get; }

        public int Height { get; }

        public string ForegroundHexCode { get; }

        public string FullPath
        {
            get { return AssetsHelper.MakeFilePathToAssets(ResourceId); }
        }

        public string CacheKey
        {
            // Values are joined without separators, so id "a", width 10, height 20 and colour ""
            // give "a1020".
            get { return string.Format("{0}{1}{2}{3}", this.ResourceId, this.Width, this.Height, this.ForegroundHexCode); }
        }
    }
}
