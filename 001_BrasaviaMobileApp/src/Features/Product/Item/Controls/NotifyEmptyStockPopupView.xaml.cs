/*
 * Popup page whose base class is parameterized by its view model; the constructor only loads its
 * markup.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;


namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public partial class NotifyEmptyStockPopupView : BasePopupPage<NotifyEmptyStockPopupViewModel>
    {
        public NotifyEmptyStockPopupView()
        {
            // Builds the controls declared in the paired XAML file, which must happen before they
            // are used.
            InitializeComponent();
        }
    }
}
