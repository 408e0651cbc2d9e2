/*
 * RelayCommand variants that drop repeated taps: an Execute call arriving less than one second
 * after the previous call is ignored.
 */
using System;
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common.Commands
{

    public class TapCommand : RelayCommand
    {
        private DateTime _lastExecution = DateTime.MinValue;

        public TapCommand(Action execute, bool keepTargetAlive = false) : base(execute, keepTargetAlive)
        {
        }

        public TapCommand(Action execute, Func<bool> canExecute, bool keepTargetAlive = false) : base(execute, canExecute, keepTargetAlive)
        {
        }

        public override void Execute(object parameter)
        {
            // Ignored calls also refresh the timestamp, so the window slides. Taps at 0 ms, 600 ms
            // and 1200 ms run only the first, because each later tap comes 600 ms after the one
            // before it. The first call always runs, since the timestamp starts at MinValue.
            if (DateTime.Now - _lastExecution < TimeSpan.FromMilliseconds(1000))
            {
                _lastExecution = DateTime.Now;
                return;
            }

            _lastExecution = DateTime.Now;
            base.Execute(parameter);
        }
    }

    public class TapCommand<T> : RelayCommand<T>
    {
        private DateTime _lastExecution = DateTime.MinValue;

        public TapCommand(Action<T> execute, bool keepTargetAlive = false) : base(execute, keepTargetAlive)
        {
        }

        public TapCommand(Action<T> execute, Func<T, bool> canExecute, bool keepTargetAlive = false) : base(execute, canExecute, keepTargetAlive)
        {
        }

        /// <summary>
        /// Uses the same throttle as the non-generic command, with each instance keeping its own
        /// timestamp.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (DateTime.Now - _lastExecution < TimeSpan.FromMilliseconds(1000))
            {
                _lastExecution = DateTime.Now;
                return;
            }

            _lastExecution = DateTime.Now;
            base.Execute(parameter);
        }
    }

}
