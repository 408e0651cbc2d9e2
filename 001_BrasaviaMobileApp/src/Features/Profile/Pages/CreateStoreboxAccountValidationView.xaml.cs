/*
 * Xamarin.Forms page compiled from XAML, typed by the generic base on
 * CreateStoreboxAccountValidationViewModel.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CreateStoreboxAccountValidationView : BaseContentPage<CreateStoreboxAccountValidationViewModel>
{
	public CreateStoreboxAccountValidationView()
	{
		// Builds the controls declared in the XAML; they are unavailable until this runs.
		InitializeComponent();
	}
}
