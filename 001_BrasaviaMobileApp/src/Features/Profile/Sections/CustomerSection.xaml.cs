/*
 * Xamarin.Forms content view whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerSection : ContentView
    {
        public CustomerSection()
        {
            // Builds the controls declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
