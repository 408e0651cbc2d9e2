/*
 * Defines a CustomButton subclass whose content comes from its paired XAML file, compiled at build
 * time.
 */
using Xamarin.CommunityToolkit.Markup;
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductShareButton : CustomButton
    {
        public ProductShareButton()
        {
            // Builds the elements declared in the XAML; named elements there stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
