/*
 * Declares a data template compiled from XAML, whose content is built by InitializeComponent at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeDataTemplate : DataTemplate
    {
        public BadgeDataTemplate() => InitializeComponent();
    }
}
