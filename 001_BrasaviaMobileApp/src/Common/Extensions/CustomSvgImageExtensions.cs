/*
 * Fluent setter that assigns an SVG image's resource id and returns the same image, typed as the
 * caller's subclass, so calls chain.
 */
using Brasavia.Mobile.App.Common.Controls.Svg;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class CustomSvgImageExtensions
    {
        public static T ResourceId<T>(this T x, string request) where T : CustomSvgImage
        {
            x.ResourceId = request;
            return x;
        }
    }
}
