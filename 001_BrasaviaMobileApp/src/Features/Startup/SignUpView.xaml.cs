/*
 * Code-behind for the sign-up page, whose XAML is compiled ahead of time and whose base page is
 * typed to SignUpViewModel.
 */
using System.CodeDom.Compiler;
using Brasavia.Mobile.App.Common;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Startup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpView : BaseContentPage<SignUpViewModel>
    {
        public SignUpView()
        {
            // Builds the page from its compiled XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
