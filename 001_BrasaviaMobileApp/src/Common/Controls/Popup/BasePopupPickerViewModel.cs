/*
 * Base for picker view models that hold a selected Value and a visibility flag. WhenEnter stores
 * the change callback and WhenLeave clears it, each then handing off to its subclass hook. Value
 * changes made through WhenValueChangeInternal are applied on the UI thread before the stored
 * callback is invoked. The callback is read when the queued action runs, so changes that run after
 * WhenLeave notify nobody.
 */
namespace Brasavia.Mobile.App.Common.Controls.Popup
{
    using System.Threading.Tasks;

    using Brasavia.Mobile.App.Common.Commands;
    using GalaSoft.MvvmLight.Helpers;

    public abstract class BasePopupPickerViewModel<T> : MinimalBaseViewModel
    {
        private WeakAction _onChanged;
        private T _value;
        private bool _isVisible;
        private TapCommand _select;

        public void WhenEnter(bool returning, WeakAction onChanged)
        {
            _onChanged = onChanged;
            WhenEnterInternal(returning);
        }

        protected abstract void WhenEnterInternal(bool returning);

        public void WhenLeave()
        {
            _onChanged = null;
            WhenLeaveInternal();
        }

        protected abstract void WhenLeaveInternal();

        public T Value
        {
            get => _value;
            set => Set(ref _value, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                Set(ref _isVisible, value);
                // IsNotVisible is computed from IsVisible, so its change has to be raised here by
                // hand.
                RaisePropertyChanged(() => IsNotVisible);
            }
        }

        public bool IsNotVisible => !IsVisible;

        /// <summary>
        /// Created on first access and then reused; the tap awaits the subclass's selection work.
        /// </summary>
        public TapCommand Select => _select ?? (_select = new TapCommand(async () => await WhenSelectedInternalAsync().ConfigureAwait(false)));

        protected void WhenValueChangeInternal(T value)
            => Dispatcher.RunOnUiThread(() =>
                {
                    // Value is set before the callback runs, so the callback sees the new value.
                    Value = value;
                    _onChanged?.Execute();
                });

        protected abstract Task WhenSelectedInternalAsync();
    }
}
