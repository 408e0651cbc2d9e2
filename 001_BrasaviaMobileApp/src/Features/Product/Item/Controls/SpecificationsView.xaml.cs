/*
 * Code-behind for a content view whose XAML is compiled at build time and adds no logic of its
 * own.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecificationsView : ContentView
    {
        public SpecificationsView()
        {
            // Builds the controls declared in the XAML, which don't exist until this call.
            InitializeComponent();
        }
    }
}
