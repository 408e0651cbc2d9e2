/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time and loaded on
 * construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListView
    {
        public ProductListView()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
