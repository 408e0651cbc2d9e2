/*
 * Keeps a page's visual states in step with an enum-valued CurrentState on its view model. On
 * appearing, the page subscribes to the view model's property changes and applies the current
 * state; on disappearing, it unsubscribes. Applying a state sends each element from
 * GetStateAwareVisualElements to the visual state named after the enum value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common
{
    /// <summary>
    /// Page that moves the elements from GetStateAwareVisualElements to the visual state named
    /// like the view model's CurrentState, on appearing and whenever CurrentState changes.
    /// </summary>
    public abstract class BaseStateAwareContentPage<TViewModel, TState> : BaseContentPage<TViewModel>
        where TViewModel : BaseStateAwareViewModel<TState>
        where TState : struct
    {
        internal abstract IEnumerable<VisualElement> GetStateAwareVisualElements();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.PropertyChanged += OnStatePropertyChanged;
            // The state is applied once right away, because no handler was attached while the page
            // was away and changes made then were never applied.
            ApplyState();
        }

        protected override void OnDisappearing()
        {
            if (ViewModel != null)
                ViewModel.PropertyChanged -= OnStatePropertyChanged;
            base.OnDisappearing();
        }

        private void OnStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored. The state switch is dispatched to the UI thread
            // whichever thread raised the event, since visual states are changed on UI elements.
            if (e.PropertyName == nameof(BaseStateAwareViewModel<TState>.CurrentState))
                ViewModelLocator.Dispatcher.RunOnUiThread(ApplyState);
        }

        private void ApplyState()
        {
            // The name is the enum member's text, so a value Loading goes to the visual state
            // "Loading". The result is null only when there is no view model.
            var state = ViewModel?.CurrentState.ToString();
            if (state == null)
                return;

            foreach (var element in GetStateAwareVisualElements())
                VisualStateManager.GoToState(element, state);
        }
    }
}
