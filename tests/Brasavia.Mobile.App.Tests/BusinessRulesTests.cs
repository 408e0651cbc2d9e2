using System;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Newtonsoft.Json;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class BusinessRulesTests
    {
        [Fact]
        public void Api_url_setting_turns_every_host_into_a_path_under_it()
        {
            var before = Environment.GetEnvironmentVariable("BRASAVIA_API_URL");
            try
            {
                Environment.SetEnvironmentVariable("BRASAVIA_API_URL", null);
                Assert.Equal("https://find.retailer.example", BrasaviaApiHelper.FIND_API_BASE_URL);

                Environment.SetEnvironmentVariable("BRASAVIA_API_URL", "http://127.0.0.1:5999/");
                Assert.Equal("http://127.0.0.1:5999/find", BrasaviaApiHelper.FIND_API_BASE_URL);
                Assert.Equal("http://127.0.0.1:5999/id", BrasaviaApiHelper.ID_API_BASE_URL);
                Assert.Equal("http://127.0.0.1:5999/www", BrasaviaApiHelper.GetHostUrl("www", "https://www.brasavia.se"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("BRASAVIA_API_URL", before);
            }
        }

        [Fact]
        public void Order_read_back_maps_its_delivery_block()
        {
            var dto = JsonConvert.DeserializeObject<OrderDto>(
                "{\"token\":\"t1\",\"delivery\":{\"storeId\":121,\"customerName\":\"Ann\",\"hasOtherPickupPerson\":true,\"pickupName\":\"Eva\",\"preliminaryDeliveryDate\":\"2024-05-01T10:00:00\"},\"payment\":{},\"orderTotals\":{}}");

            var delivery = dto.ToModel(1, null).Delivery;

            Assert.Equal((121, "Ann", true, "Eva", new DateTime(2024, 5, 1, 10, 0, 0)),
                (delivery.StoreId, delivery.CustomerName, delivery.HasOtherPickupPerson, delivery.PickupName, delivery.PreliminaryDeliveryDate.Value));
        }

        [Fact]
        public void Badges_in_english_use_the_market_language_artwork()
        {
            var badges = BadgeHelper.CreateBadgeModels(new SearchableItemResultDto { IsReducedPrice = true, Warranty = 3 }, "en", 3, null);

            Assert.Equal(new[] { "badge__loweredprice__fi.svg", "badge__warranty__3.svg" }, badges.Select(b => b.Icon));
        }
    }
}
