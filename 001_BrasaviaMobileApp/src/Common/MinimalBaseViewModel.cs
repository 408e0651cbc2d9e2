/*
 * Base for view models that takes the logger, dispatcher and settings from the locator at
 * construction. It exposes busy and loaded flags with negated forms, and a counted busy flag for
 * overlapping operations. It also provides a connectivity check and a command that navigates to a
 * URL.
 */
using System;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Thread;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common
{
	public abstract class MinimalBaseViewModel : ViewModelBase, IViewModel
	{
        protected readonly IErrorLoggerService Logger;
		protected readonly IDispatcherService Dispatcher;
        protected readonly ISettingsService Settings;

		protected MinimalBaseViewModel()
        {
            Logger = ViewModelLocator.Logger;
            Dispatcher = ViewModelLocator.Dispatcher;
            Settings = ViewModelLocator.Settings;
        }

		private bool _isLoaded = false;
		/// <summary>
		/// Indicates whether the view has previously been loaded.
		/// </summary>
		public bool IsLoaded
		{
			get => _isLoaded;
			set
			{
				// The equality guard stops IsNotLoaded from being raised when nothing changed.
				if (IsLoaded == value)
					return;

				Set(ref _isLoaded, value);
				RaisePropertyChanged(() => IsNotLoaded);
			}
		}

		private bool _isBusy = false;
        /// <summary>
        /// Indicates whether the view is busy.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (IsBusy == value)
                    return;

                Set(ref _isBusy, value);
                RaisePropertyChanged(() => IsNotBusy);
            }
        }

        private int _isBusyCount = 0;
        /// <summary>
        /// Indicates whether the app is busy with one or more operations with UI
        /// Set .IsBusyX = true in order to count the number of operations
        /// </summary>
        public bool IsBusyX
        {
            get => _isBusyCount > 0;
            // Counts overlapping operations: two true assignments give a count of 2. One false
            // leaves 1, so IsBusyX stays true, and a second false gives 0 and false. An extra
            // false at 0 is ignored.
            set
            {
                int current = _isBusyCount;

                if (value)
                    current++;
                else
                {
                    if (current > 0)
                        current--;
                    else if (current == 0)
                        return;
                    else if (current < 0)
                        current = 0;
                }

                // Set raises PropertyChanged for IsBusyX on every change of the count, even when
                // the boolean result stays the same, e.g. going from 1 to 2.
                Set(ref _isBusyCount, current);
            }
        }

        /// <summary>
        /// By default the counter update is marshalled to the UI thread; passing false updates it
        /// on the calling thread.
        /// </summary>
        public virtual void SetIsBusyX(bool isBusy, bool runOnUiThread = true)
        {
            if (runOnUiThread)
                Dispatcher.RunOnUiThread(() => IsBusyX = isBusy);
            else
                IsBusyX = isBusy;
        }

        /// <summary>
        /// Evaluated on every read; only full Internet access counts, so local or constrained
        /// access makes IsNotConnected true.
        /// </summary>
        private bool _isConnected => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;

        public bool IsNotBusy => !IsBusy;
        public bool IsNotLoaded => !IsLoaded;

        public bool IsNotConnected => !_isConnected;

        private TapCommand<string> _navigateToUrl;
        /// <summary>
        /// Built on first read and reused; the URL is passed unchanged to NavigationHelper.
        /// </summary>
        public TapCommand<string> NavigateToUrl => _navigateToUrl ?? (_navigateToUrl = new TapCommand<string>(async url => await NavigationHelper.NavigateToAsync(url).ConfigureAwait(false)));
    }
}
