/*
 * Sign-in page code-behind that builds its XAML controls and shows the continue-without-login
 * button only when App.AppShell.InBoarding is true.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInView : BaseContentPage<SignInViewModel>
    {
        public SignInView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the button; InBoarding is read once
            // here, so later changes don't update visibility.
            ContinueWithoutLoginButton.IsVisible = App.AppShell.InBoarding;
        }
    }
}
