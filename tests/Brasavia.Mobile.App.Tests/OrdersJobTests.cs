/*
 * Places orders straight into the shared shop data and checks how the Orders list and an order's
 * page show them. PlacedOrder builds a pickup order with priced lines and adds it under shop.Gate.
 * OpenOrder signs in, opens the Orders page, refreshes it, opens the order's row, and waits until
 * the order's lines, pickup person and store name have all loaded. The pickup-person test follows
 * the browser request the app records, drives the track-order page over HTTP itself, then opens
 * the order again to see the change.
 */
using System;
using System.Linq;
using System.Net.Http;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders;
using Brasavia.Stub.Packages;
using Brasavia.Stub.Server;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>Orders, as anna.</summary>
    public class OrdersJobTests
    {
        /// <summary>An order anna placed for pickup in Helsingborg (the checkout's jobs place them the same way).</summary>
        private static Order PlacedOrder()
        {
            // The shop is shared by every test, so orders placed here stay for the rest of the
            // run.
            var shop = AppHarness.Shared.Shop;
            var lines = new[] { new LineIn { ArticleId = "1234567", Quantity = 2 }, new LineIn { ArticleId = "3456789", Quantity = 1 } };
            // The id comes from the order count: with three orders stored it becomes "100004", so
            // ids stay distinct while orders are only ever added. The token is a GUID without
            // dashes and is what later lookups match on.
            var order = new Order
            {
                Id = (100001 + shop.Orders.Count).ToString(), Token = Guid.NewGuid().ToString("N"), Status = "NEW", Language = "en", Username = "anna",
                Name = "Anna Andersson", Email = "anna@mail.example", Phone = "46701234567", DeliveryType = "BRASAVIA_STORE", MarketId = 1, StoreId = 121,
                Created = DateTime.Now, Ready = DateTime.Now.AddHours(2), Prices = shop.Price(lines, 1, true)
            };
            // History starts with the NEW entry at Created, matching Status.
            order.History.Add(("NEW", order.Created));
            // Orders is changed only under shop.Gate, the lock the tests take when they change
            // shop data.
            lock (shop.Gate)
            {
                shop.Orders.Add(order);
            }
            return order;
        }

        /// <summary>As the user taps "My orders" in My Brasavia, then the order's row.</summary>
        private static OrderViewModel OpenOrder(Order order)
        {
            AppHarness.Tap(ReceiptsJobTests.SignedInAsAnna().NavigateToUrl, NavigationHelper.OrdersUrl);
            var orders = AppHarness.WaitForPage<OrdersView>().ViewModel;
            // Refresh makes the page load again, so an order added after its last load is listed.
            orders.Refresh.Execute(null);
            // Rows are matched by the _orderToken field rather than the id, since the token is
            // unique per order.
            AppHarness.Until(() => orders.Items.Any(i => i._orderToken == order.Token));
            var row = orders.Items.First(i => i._orderToken == order.Token);
            // Store 121 is shown as Helsingborg on the row.
            Assert.Equal("Helsingborg", row.PickupLocationText);
            Assert.Equal("NEW", row.Status);

            AppHarness.Tap(row.ShowOrderCommand);
            var vm = AppHarness.WaitForPage<OrderView>().ViewModel;
            // Lines, pickup people and store name load separately, so the wait needs all three.
            AppHarness.Until(() => vm.Items.Count > 0 && vm.PickupPersonSection.Items.Count > 0 && vm.PickupAndStoreSection.StoreName != null);
            return vm;
        }

        [Fact]
        public void Order_shows_its_lines_status_pickup_store_and_person()
        {
            var order = PlacedOrder();
            var vm = OpenOrder(order);

            Assert.EndsWith(order.Id, vm.Title);
            Assert.Equal(new[] { "1234567", "3456789" }, vm.Items.Select(i => i.ArticleId));
            Assert.Equal("NEW", vm.StatusSection.Status);
            Assert.Equal("Helsingborg", vm.PickupAndStoreSection.StoreName);
            Assert.Equal("Anna Andersson", vm.PickupPersonSection.Items.Single().FullName);
            // Only letters and digits are compared, so spacing and separators in the formatted
            // price don't matter; a total of 399 must read "399SEK".
            Assert.Equal(order.Prices.Total.ToString("0") + "SEK", new string(vm.TotalPriceWithCurrencyCode.Where(char.IsLetterOrDigit).ToArray()));
        }

        [Fact]
        public void Changing_the_pickup_person_opens_the_track_order_site_and_the_order_then_shows_two_people()
        {
            var order = PlacedOrder();
            var vm = OpenOrder(order);
            // The count is taken before the tap so that the wait sees the request this tap adds.
            var asked = Recorded.DeviceRequests.Count;
            AppHarness.Tap(vm.PickupPersonSection.EditPickupPersonCommand);
            AppHarness.Until(() => Recorded.DeviceRequests.Count > asked);
            var request = Recorded.DeviceRequests.Last();
            Assert.Equal("Browser", request.Kind);
            // The target must start with the API base URL, then /trackorder/, market 1, language
            // en and the order's token.
            Assert.StartsWith(Environment.GetEnvironmentVariable("BRASAVIA_API_URL") + "/trackorder/1/en/" + order.Token + "/", request.Target);

            // On the track-order page the user names another pickup person and saves.
            using var http = new HttpClient();
            // The page must hold a name field; the save call then adds a second pickup person with
            // a phone number.
            Assert.Contains("name=\"name\"", http.GetStringAsync(request.Target).Result);
            Assert.True(http.GetAsync(request.Target + "/save?name=Bo%20Berg&phone=46700000001").Result.IsSuccessStatusCode);

            // OpenOrder refreshes the list and loads the page again, so the pickup people are read
            // anew from the server.
            var again = OpenOrder(order);
            Assert.Equal(2, again.PickupPersonSection.Items.Count);
            // The added person comes second, after the one stored with the order.
            Assert.Equal("Bo Berg", again.PickupPersonSection.Items[1].FullName);
        }
    }
}
