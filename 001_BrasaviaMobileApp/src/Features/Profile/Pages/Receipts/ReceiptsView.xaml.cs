/*
 * Code-behind for a XAML page whose generic base page is typed to ReceiptsViewModel.
 */
namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
	using System.CodeDom.Compiler;

	using Common;

	using Xamarin.Forms.Xaml;
	

	public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
	{
		public ReceiptsView()
		{
			// Loads the XAML-defined layout; named controls stay null until this runs.
			this.InitializeComponent();
		}            
	}
}
