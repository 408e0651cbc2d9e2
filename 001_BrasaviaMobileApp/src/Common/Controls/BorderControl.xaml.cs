/*
 * A BoxView subclass whose companion XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BorderControl : BoxView
    {
        public BorderControl()
        {
            // Applies the compiled XAML settings to this instance.
            InitializeComponent();
        }
    }
}
