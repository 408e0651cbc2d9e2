/*
 * Page base that takes a typed view model from BindingContext: appearing subscribes to its changes
 * and runs Enter, disappearing unsubscribes and runs Leave, and meanwhile the view model's IsBusy
 * is mirrored onto the page.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common
{
    public abstract class BaseContentPage<T> : ContentPage where T : PageBaseViewModel
    {
	    /// <summary>
	    /// Null when BindingContext is unset or is not a T.
	    /// </summary>
	    public T ViewModel => BindingContext as T;

	    protected override void OnAppearing()
        {
	        base.OnAppearing();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            ViewModel.Enter.Execute(null);	        
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(MinimalBaseViewModel.IsBusy))
			{
                ViewModelLocator.Dispatcher.RunOnUiThread(() => IsBusy = ViewModel.IsBusy);
			}
		}

		protected override void OnDisappearing()
        {
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
	        base.OnDisappearing();
            ViewModel?.Leave.Execute(null);
        }
    }
}
