/*
 * Code-behind for a compiled XAML view; its constructor only builds the markup-declared controls.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPaymentCardView
    {
        public AddPaymentCardView()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
