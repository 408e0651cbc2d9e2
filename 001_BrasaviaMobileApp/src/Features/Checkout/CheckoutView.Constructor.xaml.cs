/*
 * Declares the checkout page as a content page tied to CheckoutViewModel through BaseContentPage,
 * with its XAML compiled at build time and its constructor doing nothing but loading that markup.
 */
#pragma warning disable RCS1213 // Remove unused member declaration.
#pragma warning disable IDE1006 // Naming Styles

using Akavache;

using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Animations.Global;
using Brasavia.Mobile.App.Common.Service.Device;
using Brasavia.Mobile.App.Common.Service.Product;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.StoreSelect;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Brasavia.Mobile.App.Common.Event;
using Brasavia.Mobile.App.Common.Extension;
using Brasavia.Mobile.App.Common.Service.Analytics.Model;
using Brasavia.Mobile.App.Common.Service.Product.Item;
using Brasavia.Mobile.App.Features.SearchList;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        /// <summary>
        /// Parameterless, so Xamarin.Forms navigation and XAML tooling can create the page without
        /// arguments.
        /// </summary>
        public CheckoutView()
        {
            // Builds the visual tree from the compiled XAML and assigns named elements; any code
            // touching those elements must run after this call or it will find them null.
            InitializeComponent();
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles
#pragma warning restore RCS1213 // Remove unused member declaration.
