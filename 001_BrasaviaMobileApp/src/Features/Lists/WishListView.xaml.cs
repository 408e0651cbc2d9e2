/*
 * Xamarin.Forms page whose XAML is compiled at build time, built on BaseContentPage with
 * WishListViewModel.
 */
namespace Brasavia.Mobile.App.Features.Lists
{
  using Common;
  using Xamarin.Forms.Xaml;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class WishListView : BaseContentPage<WishListViewModel>
  {
    public WishListView()
    {
      // Builds the controls declared in the page's XAML.
      InitializeComponent();
    }
  }
}
