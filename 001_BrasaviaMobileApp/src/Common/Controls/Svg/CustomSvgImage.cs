using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    /// <summary>
    /// SVG icon loaded from the embedded resources of the registered assembly: ResourceId is the id
    /// under Brasavia.Mobile.App.Assets (e.g. "Icons.icon__close.svg"), Source a file name found at the
    /// end of a resource name. ForegroundColor tints it (Color.Default keeps its own colours). A
    /// missing resource leaves SvgData empty, so the image shows blank.
    /// </summary>
    public class CustomSvgImage : View
    {
        private static Assembly _assembly = typeof(CustomSvgImage).GetTypeInfo().Assembly;

        public static readonly BindableProperty ResourceIdProperty =
            BindableProperty.Create(nameof(ResourceId), typeof(string), typeof(CustomSvgImage), null, propertyChanged: OnSvgChanged);

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(CustomSvgImage), null, propertyChanged: OnSvgChanged);

        public static readonly BindableProperty ForegroundColorProperty =
            BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(CustomSvgImage), Color.Default);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomSvgImage), default(Thickness));

        /// <summary>
        /// Sets the assembly whose embedded resources hold the SVGs.
        /// </summary>
        public static void RegisterAssembly(Type typeInAssembly)
        {
            _assembly = typeInAssembly.GetTypeInfo().Assembly;
        }

        public string ResourceId
        {
            get => (string)GetValue(ResourceIdProperty);
            set => SetValue(ResourceIdProperty, value);
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Color ForegroundColor
        {
            get => (Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        /// <summary>
        /// The loaded SVG markup; empty when nothing is set or the resource does not exist.
        /// </summary>
        public string SvgData { get; private set; } = string.Empty;

        private static void OnSvgChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var image = (CustomSvgImage)bindable;
            image.SvgData = LoadSvg(image.ResourceId, image.Source);
            image.InvalidateMeasure();
        }

        internal static string LoadSvg(string resourceId, string source)
        {
            string name = null;
            if (!string.IsNullOrEmpty(resourceId))
                name = AssetsHelper.MakeFilePathToAssets(resourceId);
            else if (!string.IsNullOrEmpty(source))
                name = _assembly.GetManifestResourceNames().FirstOrDefault(x => x == source || x.EndsWith("." + source, StringComparison.Ordinal));

            using (var stream = name == null ? null : _assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                    return string.Empty;
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
