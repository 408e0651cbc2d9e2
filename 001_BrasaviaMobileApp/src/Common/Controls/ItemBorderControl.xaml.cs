/*
 * A BoxView subclass whose only work is loading its compiled XAML part in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemBorderControl : BoxView
    {
        public ItemBorderControl()
        {
            InitializeComponent();
        }
    }
}
