/*
 * Scan page bound to GenericScanViewModel with barcode-processing states, which gives its base
 * page the crosshair image as its one state-aware element.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericScanView : BaseStateAwareContentPage<GenericScanViewModel, BarcodeProcessStatus>
    {
        public GenericScanView()
        {
            // Creates the XAML-declared elements, so CrossHairImage is null until this has run.
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new one-item list on every call.
        /// </summary>
        internal override IEnumerable<Xamarin.Forms.VisualElement> GetStateAwareVisualElements() =>
            new List<Xamarin.Forms.VisualElement>
            {
                CrossHairImage
            };
    }
}
