/*
 * Code-behind for a reusable view whose XAML layout is compiled at build time and loaded on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Document
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenDocumentButton : ContentView
    {
        public OpenDocumentButton()
        {
            // Builds the children declared in the paired XAML; they are unavailable until this
            // runs.
            InitializeComponent();
        }
    }
}
