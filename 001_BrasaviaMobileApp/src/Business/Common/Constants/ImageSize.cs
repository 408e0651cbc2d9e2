/*
 * Size keys passed as strings wherever an image size parameter is taken.
 */
namespace Brasavia.Mobile.App.Business.Common.Constants
{
    public static class ImageSize
    {
        public const string Small = "small";
        public const string Medium = "medium";
        public const string Large = "large";
        public const string ExtraLarge = "xlarge";
    }
}
