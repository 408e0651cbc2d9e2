/*
 * Code-behind for a compiled XAML content view whose constructor only builds the controls declared
 * in markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModelCompatibilitiesView : ContentView
    {
        public ModelCompatibilitiesView()
        {
            // Creates the markup-declared children, so code touching them must come after this
            // call.
            InitializeComponent();
        }
    }
}
