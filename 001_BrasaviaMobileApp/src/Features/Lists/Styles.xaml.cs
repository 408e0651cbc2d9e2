/*
 * Defines a resource dictionary backed by compiled XAML, whose entries are filled in from its
 * markup when an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Features.Lists.Controls;
using Brasavia.Mobile.App.Features.Product.Item.Controls;

namespace Brasavia.Mobile.App.Features.Lists {
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary {
        
        public Styles() {
            // Loads the entries defined in the XAML; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
