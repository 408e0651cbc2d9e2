/*
 * Code-behind that builds a list cell from its compiled XAML markup, on top of CustomViewCell.
 */
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentCardControl : CustomViewCell
    {
        public PaymentCardControl()
        {
            // Loads the paired XAML, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
