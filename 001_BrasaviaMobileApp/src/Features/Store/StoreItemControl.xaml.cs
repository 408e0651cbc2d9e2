/*
 * Compiled XAML view for one store entry; tapping it makes its store view model the selected store
 * of the list view model bound to its parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Store
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoreItemControl : ContentView
    {
        public StoreItemControl() 
        {
            InitializeComponent();
        }

        private void StoreSelected_OnTapped(object sender, System.EventArgs e)
        {
            // Tap is ignored unless both binding contexts have the expected types.
            if (!(Parent.BindingContext is StoreListViewModel storeListViewModel) ||
                !(BindingContext is StoreViewModel storeViewModel))
                return;

            // Comparing by Id skips reassigning an already selected store.
            if (storeListViewModel.Selected?.Id == storeViewModel.Id)
                return;

            storeListViewModel.Selected = storeViewModel;
        }
    }
}
