/*
 * Application class whose constructor builds its UI from compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            // Loads the XAML resources paired with this partial class.
            InitializeComponent();
        }
    }
}
