/*
 * Popup page typed to ModelCompatibilitiesPopupViewModel through the generic BasePopupPage base
 * class.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public partial class ModelCompatibilitiesPopupView : BasePopupPage<ModelCompatibilitiesPopupViewModel>
    {
        public ModelCompatibilitiesPopupView()
        {
            // Builds the declared layout; named child elements stay null until this runs.
            InitializeComponent();
        }
    }
}
