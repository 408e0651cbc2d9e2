using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
	{
	}
}
