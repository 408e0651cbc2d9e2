/*
 * A Xamarin.Forms view whose layout is defined entirely in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Brasavia.Mobile.App.Features.Search.ListHeader.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchFilterControl : ContentView
    {
        public SearchFilterControl()
        {
            // Builds the XAML-declared children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
