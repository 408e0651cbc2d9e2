/*
 * Binds a service category tile's SVG image, tap gesture and two labels to properties of whatever
 * object is their binding context, matched by property name.
 */
using Brasavia.Mobile.App.Features.Car.Find.Models;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public partial class CarPartsFindView : Brasavia.Mobile.App.Common.LorderenBaseContentPage<CarPartsFindViewModel>
    {
        private static void BindServiceCategory(
            global::SkiaSharp.Views.Forms.SKSvgCanvasView image,
            TapGestureRecognizer tap,
            Label name,
            Label serviceText)
        {
            image.SetBinding(global::SkiaSharp.Views.Forms.SKSvgCanvasView.SourceProperty, nameof(CarPartsServiceCategoryViewModel.Image));
            // The "." path binds to the binding context itself, so a tap passes the whole category
            // object as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            name.SetBinding(Label.TextProperty, nameof(CarPartsServiceCategoryViewModel.Name));
            serviceText.SetBinding(Label.TextProperty, nameof(CarPartsServiceCategoryViewModel.ServiceText));
        }
    }
}
