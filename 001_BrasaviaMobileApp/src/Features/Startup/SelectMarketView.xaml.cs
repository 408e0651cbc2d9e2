/*
 * Page whose only own logic is loading its XAML, bound to SelectMarketViewModel through
 * BaseContentPage.
 */
namespace Brasavia.Mobile.App.Features.Startup {
    
    
    public partial class SelectMarketView : global::Brasavia.Mobile.App.Common.BaseContentPage<SelectMarketViewModel> {
        
        public SelectMarketView() {
            // Loads the XAML-declared layout, which must happen before its controls are used.
            this.InitializeComponent();
        }
    }
}
