/*
 * Code-behind for the Find page, a content page typed on FindViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Find
{
    public partial class FindView : BaseContentPage<FindViewModel>
    {
        public FindView()
        {
            // Loads the XAML layout, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
