/*
 * Declares a Xamarin.Forms page with build-time compiled XAML, tied to
 * LoginToViewDiscountCodeViewModel through the shared generic base page.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LoginToViewDiscountCodeView : Brasavia.Mobile.App.Common.BaseContentPage<LoginToViewDiscountCodeViewModel> {
        
        public LoginToViewDiscountCodeView() {
            // Builds the controls declared in this page's XAML; without this call the page stays
            // empty.
            this.InitializeComponent();
        }
    }
}
