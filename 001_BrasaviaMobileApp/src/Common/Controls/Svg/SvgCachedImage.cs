namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    /// <summary>
    /// SVG image as the search header names it: a CustomSvgImage that can be mirrored for
    /// right-to-left layouts (RtlFlip).
    /// </summary>
    public class SvgCachedImage : CustomSvgImage
    {
        public bool RtlFlip { get; set; }
    }
}
