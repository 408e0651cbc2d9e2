// Stands in for SkiaSharp.Extended.Svg's SKSvg and for the SKSvgCanvasView that a left-out piece names in
// SkiaSharp.Views.Forms: only the members those callers use. SKSvg.CreateImage reads an SVG's size from its
// width and height (or its viewBox).
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        public static SKSize CreateImage(string svg)
        {
            var root = XElement.Parse(svg);
            var box = ((string)root.Attribute("viewBox"))?.Split(new[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            float Size(string name, int boxIndex)
            {
                var text = new string(((string)root.Attribute(name) ?? "").TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
                return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value
                    : box?.Length == 4 ? float.Parse(box[boxIndex], CultureInfo.InvariantCulture) : 0;
            }
            return new SKSize(Size("width", 2), Size("height", 3));
        }
    }
}

namespace SkiaSharp.Views.Forms
{
    public class SKSvgCanvasView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(SKSvgCanvasView));

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }
}
