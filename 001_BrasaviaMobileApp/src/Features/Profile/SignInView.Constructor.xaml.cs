/*
 * Builds the sign-in page by loading its XAML-defined layout through InitializeComponent.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile
{
	public partial class SignInView : BaseContentPage<SignInViewModel>
	{
		public SignInView()
		{
			InitializeComponent();
		}


	}
}
