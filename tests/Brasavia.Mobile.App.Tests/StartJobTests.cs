using Brasavia.Mobile.App.Features.Startup;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class StartJobTests
    {
        [Fact]
        public void First_start_leaves_the_splash_for_market_selection()
        {
            var app = AppHarness.Shared;

            Assert.IsType<SelectMarketView>(app.FirstPage);
            Assert.EndsWith("/selectmarket", app.FirstLocation);
        }
    }
}
