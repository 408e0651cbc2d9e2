/*
 * Resource dictionary whose entries are defined in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Colors : ResourceDictionary
    {
		public Colors()
        {
            // Loads the XAML entries; without this call the dictionary stays empty.
            InitializeComponent();
        }

    }
}
