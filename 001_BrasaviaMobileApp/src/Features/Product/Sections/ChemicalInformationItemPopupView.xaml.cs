/*
 * Code-behind for a popup page, typed by its generic base to
 * ChemicalInformationItemPopupViewModel, whose layout comes from paired XAML.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChemicalInformationItemPopupView : BasePopupPage<ChemicalInformationItemPopupViewModel>
    {
        public ChemicalInformationItemPopupView()
        {
            // Builds the controls declared in the XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
