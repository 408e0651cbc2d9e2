/*
 * Code-behind for a view whose layout comes from XAML markup that is compiled at build time.
 */
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleProductListView
    {
        public SimpleProductListView()
        {
            // Creates the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
