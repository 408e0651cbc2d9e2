/*
 * Code-behind for a control template whose XAML is compiled at build time and loaded by its
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Login {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleLoginToEnableControlTemplate : ControlTemplate {
        public SimpleLoginToEnableControlTemplate() {
            // Builds the template's content from its XAML; without this call the template stays
            // empty.
            InitializeComponent();
        }
    }
}
