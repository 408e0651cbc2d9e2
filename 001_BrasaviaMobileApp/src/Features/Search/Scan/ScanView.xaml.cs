/*
 * Scan page compiled from XAML whose base page is typed by ScanViewModel and BarcodeProcessStatus;
 * it hands the base its crosshair image as the one state-aware element.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Brasavia.Mobile.App.Common.Scan;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanView : BaseStateAwareContentPage<ScanViewModel, BarcodeProcessStatus>
    {
        #region Private Members

        #endregion
        #region Constructors

        public ScanView()
        {
            // Creates the XAML-declared elements, so CrossHairImage is null until this runs.
            InitializeComponent();

        }

        #endregion

        #region Overrides

        internal override IEnumerable<VisualElement> GetStateAwareVisualElements()
        {
            // Each call builds a new list holding only the crosshair image.
            return new List<VisualElement> {
                CrossHairImage
            };
        }

        #endregion
    }
}
