/*
 * Page tied to CreateAccountViewModel through its generic base, with layout loaded from XAML.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile
{
    public partial class CreateAccountView : BaseContentPage<CreateAccountViewModel>
    {
        public CreateAccountView()
        {
            // Controls declared in XAML exist only after this call.
            InitializeComponent();
        }
    }
}
