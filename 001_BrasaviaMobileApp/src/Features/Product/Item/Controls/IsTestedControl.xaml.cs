/*
 * Code-behind for a XAML-defined ContentView with no logic beyond loading its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsTestedControl : ContentView
    {
        public IsTestedControl()
        {
            // Builds the view tree from the XAML; any x:Name fields stay null until this runs.
            InitializeComponent();
        }
    }
}
