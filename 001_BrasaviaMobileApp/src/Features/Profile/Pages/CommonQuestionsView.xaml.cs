/*
 * Code-behind for a XAML page whose generic base class is parameterised with
 * CommonQuestionsViewModel.
 */
using Brasavia.Mobile.App.Common;

using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommonQuestionsView : BaseContentPage<CommonQuestionsViewModel>
	{
		public CommonQuestionsView()
		{
			// Builds the controls declared in the page's XAML, which is compiled because of the
			// XamlCompilation attribute.
			InitializeComponent();
		}
	}
}
