/*
 * Base view model for popup pages that lets callers await a popup's outcome through three
 * TaskCompletionSource objects. Close, Accept and Complete each pop the top popup and then
 * complete those sources, with false, true or a supplied object. BasePopupPage drives Enter, Leave
 * and AppearingAnimationEnd from its lifecycle overrides. Subclasses react to those steps by
 * overriding WhenEnter, WhenLeave and WhenAppearingAnimationEnd.
 */
namespace Brasavia.Mobile.App.Common.Controls.Popup
{
    using System.Threading.Tasks;

    using Brasavia.Mobile.App.Common.Commands;
    using GalaSoft.MvvmLight.Command;
    using Rg.Plugins.Popup.Extensions;

    public class PopUpPageBaseViewModel : BaseViewModel
    {
        private bool _appearingAnimationDone;
        private TapCommand _close;
        private TapCommand _accept;
        private TapCommand<object> _complete;
        private RelayCommand _enter;
        private RelayCommand _leave;
        private RelayCommand _appearingAnimationEnd;

        public PopUpPageBaseViewModel()
        {
            // The sources are created only here, so once a result is set it stays set for the
            // lifetime of this instance.
            ApperingAnimationCompletion = new TaskCompletionSource<bool>();
            DialogResult = new TaskCompletionSource<bool>();
            Completion = new TaskCompletionSource<object>();
        }

        public TaskCompletionSource<bool> ApperingAnimationCompletion { get; private set; }

        public TaskCompletionSource<bool> DialogResult { get; private set; }

        public TaskCompletionSource<object> Completion { get; private set; }

        public bool AppearingAnimationDone
        {
            get => _appearingAnimationDone;
            set => Set(ref _appearingAnimationDone, value);
        }

        public TapCommand Close
            => _close
                ?? (_close = new TapCommand(async () =>
                    {
                        await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
                        // TrySetResult leaves an already completed source unchanged instead of
                        // throwing, for example one that a background tap has already completed.
                        DialogResult?.TrySetResult(false);
                        Completion?.TrySetResult(false);
                    }));

        public TapCommand Accept
            => _accept
                ?? (_accept = new TapCommand(async () =>
                    {
                        await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
                        DialogResult?.TrySetResult(true);
                        Completion?.TrySetResult(true);
                    }));

        public TapCommand<object> Complete
            => _complete
                ?? (_complete = new TapCommand<object>(async obj =>
                    {
                        await App.AppShell.PopUp.PopAsync().ConfigureAwait(false);
                        // Only Completion receives the object, and DialogResult is not completed
                        // by this command.
                        Completion?.TrySetResult(obj);
                    }));

        /// <summary>
        /// The parameterless RelayCommand ignores the argument passed to Execute, such as the false
        /// sent by BasePopupPage.
        /// </summary>
        public RelayCommand Enter => _enter ?? (_enter = new RelayCommand(WhenEnter));

        public RelayCommand Leave => _leave ?? (_leave = new RelayCommand(() =>
            {
                // Cleared so that a later WhenAppearingAnimationEnd skips it through the
                // null-conditional call.
                ApperingAnimationCompletion = null;
                WhenLeave();
            }));

        public RelayCommand AppearingAnimationEnd => _appearingAnimationEnd ?? (_appearingAnimationEnd = new RelayCommand(WhenAppearingAnimationEnd));

        protected virtual void WhenEnter()
        {
        }

        protected virtual void WhenLeave()
        {
        }

        protected virtual void WhenAppearingAnimationEnd()
        {
            ApperingAnimationCompletion?.SetResult(true);
            // The bound flag changes on the UI thread, after the awaitable has already been
            // completed.
            Dispatcher.RunOnUiThread(() => { AppearingAnimationDone = true; });
        }
    }
}
