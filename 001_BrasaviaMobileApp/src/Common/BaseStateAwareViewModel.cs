/*
 * Page view model holding a value-type state; assigning a different value raises PropertyChanged
 * for CurrentState.
 */
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common
{
    public abstract class BaseStateAwareViewModel<T> : PageBaseViewModel where T : struct
    {
        public T CurrentState
        {
            get { return _currentState; }
            set { Set(ref _currentState, value); }
        }

        private T _currentState;
    }
}
