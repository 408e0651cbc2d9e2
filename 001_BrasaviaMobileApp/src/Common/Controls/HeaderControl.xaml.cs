/*
 * A reusable header view whose content comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderControl : ContentView
    {
        public HeaderControl()
        {
            // Loads the XAML-declared content into this view.
            InitializeComponent();
        }
    }
}
