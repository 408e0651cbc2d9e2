/*
 * Xamarin.Forms page built on BaseContentPage with AddReceiptViewModel; its constructor only loads
 * the XAML layout.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddReceiptView : BaseContentPage<AddReceiptViewModel>
    {
        public AddReceiptView()
        {
            // Creates the controls declared in this partial class's XAML, which is compiled at
            // build time.
            InitializeComponent();
        }
    }
}
