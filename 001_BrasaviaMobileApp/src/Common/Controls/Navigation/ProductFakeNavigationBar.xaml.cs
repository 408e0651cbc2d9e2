/*
 * Declares a Xamarin.Forms ContentView whose layout is defined in XAML compiled at build time; the
 * code adds no behavior.
 */
using System.Diagnostics.CodeAnalysis;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Product.Header;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Navigation {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ProductFakeNavigationBar : ContentView {
    public ProductFakeNavigationBar() {
      // Builds the child views from the XAML, so named elements are null until this call runs.
      InitializeComponent();
    }
  }
}
