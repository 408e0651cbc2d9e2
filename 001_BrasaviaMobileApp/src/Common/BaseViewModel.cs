/*
 * Adds a refresh cycle to view models. The Refresh command calls InternalRefreshAsync, which
 * raises IsBusy, awaits the overridable RefreshAsync and reports failures. It then stamps
 * LastRefreshDate and, by default, clears IsBusy and sets IsLoaded. The view model also keeps a
 * URL-decoded Title.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Logging;
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common
{
	public abstract class BaseViewModel : MinimalBaseViewModel
	{
        protected readonly IAnalyticsService Analytics;

        protected BaseViewModel() 
        {
            Analytics = ViewModelLocator.Analytics;
        }

        /// <summary>
        /// Set to true when the view model is exited/not visible.
        /// </summary>
        protected bool IsActive { get; set; }

		public bool UpdateIsBusyAndIsLoadedAfterRefresh { get; set; } = true;

		protected virtual Task RefreshAsync(object parameter) => Task.CompletedTask;

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // The value is decoded before it is stored, so "My%20Trips" or "My+Trips" both
                // become "My Trips".
                value = System.Net.WebUtility.UrlDecode(value);
                Set(ref _title, value);
            }
        }

		private RelayCommand<object> _refresh;
		public RelayCommand<object> Refresh
		     => _refresh ?? (_refresh = new RelayCommand<object>(async (parameter) => { await InternalRefreshAsync(parameter).ConfigureAwait(false); }));

        public DateTime? LastRefreshDate { get; set; }

        /// <summary>
        /// Delay time is Milliseconds.
        /// </summary>
        public int UpdateIsBusyAndIsLoadedAfterRefreshDelay { get; set; }

		public async Task InternalRefreshAsync(object parameter)
        {
            // Marshalled to the UI thread; the matching reset in finally runs after
            // ConfigureAwait(false) awaits, so it may be raised from a background thread.
            Dispatcher.RunOnUiThread(() => { IsBusy = true; });

            try
            {
                await RefreshAsync(parameter).ConfigureAwait(false);
			}
			catch (Exception e)
			{
                // Errors while offline are dropped without a trace; only failures while connected
                // are logged and alerted.
                if (!IsNotConnected)
				{
					Logger.TrackError(e);
					await App.ShowErrorAlertAsync(string.Empty, string.Empty);
				}
			}
			finally
            {
                // Runs even when the refresh fails, so a failed refresh still counts as loaded,
                // unless the view model clears IsBusy and IsLoaded itself.
                LastRefreshDate = DateTime.Now;

				if (UpdateIsBusyAndIsLoadedAfterRefresh)
				{
					// The delay keeps the busy state a little longer, e.g. a value of 300 keeps
					// IsBusy true for 300 ms after the refresh ends.
					if (UpdateIsBusyAndIsLoadedAfterRefreshDelay > 0)
						await Task.Delay(UpdateIsBusyAndIsLoadedAfterRefreshDelay).ConfigureAwait(false);
					IsBusy = false;
					IsLoaded = true;
				}
            }
		}
    }
}
