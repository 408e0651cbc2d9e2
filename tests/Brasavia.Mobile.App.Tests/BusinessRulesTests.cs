/*
 * Checks that an English-language, reduced-price item with warranty 3 gets two badges in this
 * order: the reduced-price icon with the fi suffix, then the warranty-3 icon.
 */
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class BusinessRulesTests
    {
        [Fact]
        public void Badges_in_english_use_the_market_language_artwork()
        {
            var badges = BadgeHelper.CreateBadgeModels(new SearchableItemResultDto { IsReducedPrice = true, Warranty = 3 }, "en", 3, null);

            Assert.Equal(new[] { "badge__loweredprice__fi.svg", "badge__warranty__3.svg" }, badges.Select(b => b.Icon));
        }
    }
}
