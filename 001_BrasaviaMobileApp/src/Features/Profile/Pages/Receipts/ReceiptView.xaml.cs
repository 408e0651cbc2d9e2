/*
 * Code-behind for a receipt page whose generic base page is given ReceiptViewModel as its type
 * argument.
 */
using Brasavia.Mobile.App.Common;

using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    [XamlFilePath("Features\\Profile\\Pages\\Receipts\\ReceiptView.xaml")]
    public partial class ReceiptView : BaseContentPage<ReceiptViewModel>
    {
        public ReceiptView()
        {
            // Builds the page's elements from its paired XAML markup.
            InitializeComponent();
        }
    }
}
