using Brasavia.Mobile.App.Common.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginSection : ContentView
    {
        public LoginSection()
        {
            // Builds the compiled XAML, whose bindings expect a MyBrasaviaSectionViewModel context.
            InitializeComponent();
        }
    }
}
