/*
 * Shows an order's latest status by taking the last entry of the history list passed to
 * RefreshAsync and copying its status and date-time text into bindable properties on the UI
 * thread. The header title is set once, from a localized resource.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Service.Localization;
using System.Linq;
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Customer;

using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    public class StatusSectionViewModel : OrderSectionBase
    {
        public StatusSectionViewModel() : base()
        {
            this.Title = AppResources.OrderView_StatusSection_Header;
        }

        private string _status;
        public string Status
        {
            set { Set(ref _status, value); }
            get { return _status; }
        }
        private string _statusDateTimeText;
        public string StatusDateTimeText
        {
            set { Set(ref _statusDateTimeText, value); }
            get { return _statusDateTimeText; }
        }

        /// <summary>
        /// A parameter that is null, not a FriendlyOrderHistoryModel sequence, or empty yields
        /// null, so the previous values stay shown. The task completes at once, without waiting for
        /// the dispatched update.
        /// </summary>
        protected override Task RefreshAsync(object parameter)
        {
            //We are going to show the latest status.
            var lastHistoryEvent = (parameter as IEnumerable<FriendlyOrderHistoryModel>)?.LastOrDefault();

            if (lastHistoryEvent != null)
                Dispatcher.RunOnUiThread(() =>
                {
                    Status = lastHistoryEvent.Status;
                    // The day-date-month text and the hour-minute text are joined by a single
                    // space.
                    StatusDateTimeText = $"{lastHistoryEvent.DayDateMonth} {lastHistoryEvent.HourMinute}";
                }
                );

            return Task.CompletedTask;
        }

        protected override void InternalOnLanguageChanged()
        {
            //nothing to do
        }
    }
}
