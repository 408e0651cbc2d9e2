/*
 * Loads the customer's orders for the selected market and shows them newest first as item view
 * models. Entering the page starts a refresh only while nothing is loaded yet. RefreshAsync
 * fetches the orders, maps each one to an OrderItemViewModel with formatted date, store, total and
 * status, then replaces the list contents and HasItems on the UI thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item;
using Brasavia.Mobile.App.Styles;
using Flurl.Http;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders
{
    public class OrdersViewModel : PageBaseViewModel
    {        
        private readonly ICustomerService _customerService;

        private bool _hasItems;

        public PyjamasObservableRangeCollection<OrderItemViewModel> Items { get; }

        public OrdersViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
            Title = AppResources.OrdersView_Title;
            Items = new PyjamasObservableRangeCollection<OrderItemViewModel>(StyleHelper.BrasaviaWhiteColor, StyleHelper.BrasaviaGreyLight2Color);
        }

        public bool HasItems
        {
            get { return _hasItems; }
            set { Set(ref _hasItems, value); }
        }

        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                // Later visits keep the existing list; a reload happens only while IsLoaded is
                // false.
                Refresh.Execute(null);
            }
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            try
            {
                var orders = await _customerService.GetOrdersAsync(Settings.SelectedMarket).ConfigureAwait(false);

                // The query is deferred, so each enumeration (Any below and ClearAndAdd) builds
                // fresh item view models; a null result leaves it null.
                var itemViewModels = orders?
                    .OrderByDescending(x => x.CreatedDate)
                    .Select(x => new OrderItemViewModel(x.Token)
                    {
                        OrderDateText = x.CreatedDateFriendly,
                        PickupLocationText = x.Delivery.StoreName,
                        SumText = x.OrderTotals.TotalToPay.ToPriceString(MarketLanguageService.GetCurrencyCodeForMarket(x.MarketId)),
                        Status = x.Status
                    });

                // With no orders, Items and HasItems keep whatever they held before.
                if (itemViewModels != null && itemViewModels.Any())
                {
                    // ConfigureAwait(false) may resume off the UI thread, so the bound collection
                    // and property are updated through the dispatcher.
                    Dispatcher.RunOnUiThread(() =>
                      {
                          Items.ClearAndAdd(itemViewModels);

                          HasItems = (Items != null && Items.Count > 0);
                      });
                }
            }
            catch (FlurlHttpException)
            {
                // Only Flurl HTTP failures are caught here; any other exception propagates to the
                // caller.
                ShowWebServiceExceptionMessage();
            }
        }
    }
}
