/*
 * Shows who is tied to an order's pickup, always the customer and, if the delivery names one, a
 * separate pickup person, and offers a command that opens a web page to change that person.
 * RefreshAsync takes a delivery model with status and tokens, keeps both tokens, builds the
 * entries, then swaps them in on the UI thread together with the delivered flag and the title.
 * EditPickupPersonCommand reads the stored tokens, so it does nothing until a refresh has supplied
 * both.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using Flurl;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    public class PickupPersonSectionViewModel : OrderSectionBase
    {
        private readonly string _trackOrderBaseUrl;
        private const string EditPickupPerson = "editpickupperson";

        private string _token;
        private string _deliveryChangeToken;
        private bool _isDelivered;
        private TapCommand _editPickupPersonCommand;

        public ObservableRangeCollection<SimpleCustomerModel> Items { get; }

        public PickupPersonSectionViewModel()
        {
            // Resolved once in the constructor from the market selected at that moment, so a later
            // market change does not alter this URL.
            _trackOrderBaseUrl = BrasaviaApiHelper.GetHostUrl("trackorder", $"https://trackorder.{MarketLanguageService.GetShortWebsiteForMarket(Settings.SelectedMarket)}");
            Items = new ObservableRangeCollection<SimpleCustomerModel>();
        }

        public bool IsDelivered
        {
            get => _isDelivered;
            set => Set(ref _isDelivered, value);
        }

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public TapCommand EditPickupPersonCommand => _editPickupPersonCommand ??= new TapCommand(
            async () =>
            {
                // Both tokens are path segments of the edit URL, so the page is not opened while
                // either is missing.
                if (string.IsNullOrEmpty(_token) || string.IsNullOrEmpty(_deliveryChangeToken))
                    return;

                // With market "se", language "sv" and tokens "a" and "b", this opens
                // base/se/sv/a/b/editpickupperson.
                await Browser.OpenAsync(_trackOrderBaseUrl
                    .AppendPathSegments(Settings.SelectedMarket, Settings.SelectedLanguageCode, _token, _deliveryChangeToken, EditPickupPerson),
                    new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred });
            });

        protected override Task RefreshAsync(object parameter)
        {
            // Any other parameter type, or a null DeliveryModel, leaves tokens, items and title
            // unchanged.
            if(parameter is DeliveryModel.WithStatusAndTokens modelWithStatusAndTokens &&
                modelWithStatusAndTokens.DeliveryModel is { } deliveryModel)
            {
                _token = modelWithStatusAndTokens.Token;
                _deliveryChangeToken = modelWithStatusAndTokens.DeliveryChangeToken;

                var items = new List<SimpleCustomerModel>();

                // The customer is always the first entry, with the whole name in FirstName.
                items.Add(new SimpleCustomerModel
                {
                    FirstName = deliveryModel.CustomerName,
                    LastName = null,
                    Phone = deliveryModel.CustomerPhone,
                    Email = deliveryModel.CustomerEmail
                });

                if (deliveryModel.HasOtherPickupPerson)
                {
                    // The second entry carries no email, only name and phone.
                    items.Add(new SimpleCustomerModel
                    {
                        FirstName = deliveryModel.PickupName,
                        LastName = null,
                        Phone = deliveryModel.PickupPhone,
                    });
                }

                Dispatcher.RunOnUiThread(() =>
                {
                    Items.ClearAndAdd(items);

                    // Exact, case-sensitive match; any other status counts as not delivered.
                    IsDelivered = modelWithStatusAndTokens.Status == "DELIVERED";
                    if(IsDelivered)
                    {
                        Title = AppResources.Common_PickedUpBy;
                    }
                    else
                    {
                        // Two entries give the plural header, one the singular.
                        Title = Items.Count > 1
                            ? AppResources.OrderView_PickupPersonSection_Header_Multiple
                            : AppResources.OrderView_PickupPersonSection_Header_Single;
                    }
                });
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Titles are not recomputed here; they update on the next refresh.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
        }
    }
}
