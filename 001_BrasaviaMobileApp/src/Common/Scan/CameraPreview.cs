/*
 * Declares a Xamarin.Forms view whose only property of its own is ScanArea, a bindable SkiaSharp
 * size.
 */
using SkiaSharp;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Scan
{
    public class CameraPreview : View
    {
        /// <summary>
        /// The binding is one-way, so values flow from the binding source into the view and not
        /// back.
        /// </summary>
        public static readonly BindableProperty ScanAreaProperty =
            BindableProperty.Create(propertyName: nameof(ScanArea), returnType: typeof(SKSize), declaringType: typeof(CameraPreview), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public SKSize ScanArea
        {
            get => (SKSize) GetValue(ScanAreaProperty);
            set => SetValue(ScanAreaProperty, value);
        }
    }
}
