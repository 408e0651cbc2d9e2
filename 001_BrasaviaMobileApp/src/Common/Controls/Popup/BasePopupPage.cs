namespace Brasavia.Mobile.App.Common.Controls.Popup
{
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Pages;

    /// <summary>
    /// Popup page that forwards its lifecycle events to the view model commands, so BindingContext
    /// must already hold a T before the page appears.
    /// </summary>
    public abstract class BasePopupPage<T> : PopupPage
        where T : PopUpPageBaseViewModel
    {
        public virtual T ViewModel => BindingContext as T;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Enter is a parameterless RelayCommand, so the false argument is not read.
            ViewModel.Enter.Execute(false);
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();

            ViewModel.AppearingAnimationEnd.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.Leave.Execute(null);
        }

        protected override bool OnBackgroundClicked()
        {
            // Only completes DialogResult and Completion with false, as Close does, when the
            // background tap actually closes the popup, so the awaiting caller sees a cancel
            // rather than hanging.
            if (CloseWhenBackgroundIsClicked)
            {
                (ViewModel as PopUpPageBaseViewModel)
                   ?.DialogResult?
                   .TrySetResult(false);
                (ViewModel as PopUpPageBaseViewModel)
                   ?.Completion?
                   .TrySetResult(false);
            }

            return base.OnBackgroundClicked();
        }
    }
}
