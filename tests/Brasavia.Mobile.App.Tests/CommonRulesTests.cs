/*
 * Unit checks on value converters, phone and email validation, and market-specific text lookup.
 * Converters are called through one helper with the invariant culture. Validators return a (valid,
 * normalised value) pair, with null as the value when invalid. The last test changes the selected
 * market and restores it in finally.
 */
using System.Globalization;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class CommonRulesTests
    {
        /// <summary>
        /// Target type is object, so each converter is judged only by the value it returns.
        /// </summary>
        private static object Convert(IValueConverter converter, object value, object parameter = null) =>
            converter.Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture);

        [Fact]
        public void Converters_do_what_their_names_say()
        {
            Assert.Equal(new object[] { true, false }, new[] { Convert(new NotConverter(), false), Convert(new NotConverter(), true) });
            Assert.Equal(new object[] { true, false }, new[] { Convert(new IsNotNullConverter(), ""), Convert(new IsNotNullConverter(), null) });
            Assert.Equal(true, Convert(new IsNullConverter(), null));
            Assert.Equal("ABC 1", Convert(new ToUpperValueConverter(), "abc 1"));
            // A whitespace-only string counts as false, not just an empty one.
            Assert.Equal(new object[] { false, true }, new[] { Convert(new StringToBoolConverter(), " "), Convert(new StringToBoolConverter(), "x") });
            Assert.Equal(new object[] { DisableConverter.DisabledOpacity, 1d }, new[] { Convert(new DisableConverter(), true), Convert(new DisableConverter(), false) });
            Assert.Equal(Color.White, Convert(new ContrastTextColorConverter(), Color.FromHex("#0071B9")));
            Assert.Equal(Color.Black, Convert(new ContrastTextColorConverter(), Color.White));
            // 3 rows at 76 each give 228.
            Assert.Equal(228d, Convert(new ListItemsAutoSizeConverter(), 3, 76d));
            Assert.Equal(new object[] { true, false }, new[] { Convert(new IsGreaterThanConverter(), 2, 1), Convert(new IsGreaterThanConverter(), 0) });
            Assert.Equal(true, Convert(new ContainsConverter(), new[] { "Home", "Store" }, "Store"));
        }

        [Fact]
        public void Phone_numbers_are_normalised_before_they_are_checked()
        {
            Assert.Equal((true, "+46"), "46".ValidatePhoneCountryCode());
            // Spaces and the leading 0 are dropped: "070 123 45 67" becomes "701234567", while a
            // number with +46 keeps its prefix.
            Assert.Equal((true, "701234567"), "070 123 45 67".ValidatePhone(false));
            Assert.Equal((true, "+46701234567"), "+46 70 123 45 67".ValidatePhone(false));
            Assert.Equal((false, null), "12345".ValidatePhone(true));
        }

        [Fact]
        public void Email_must_be_a_bare_address()
        {
            Assert.Equal((true, "a.b@example.com"), "a.b@example.com".ValidateEmail());
            Assert.Equal((false, null), "Name <a@example.com>".ValidateEmail());
            Assert.Equal((false, null), "no-at-sign".ValidateEmail());
        }

        [Fact]
        public void Market_texts_fall_back_to_the_shared_texts()
        {
            // Reads AppHarness.Shared before the locator is used; the ToString result is
            // discarded.
            AppHarness.Shared.ToString();
            var settings = ViewModelLocator.Settings;
            var market = settings.SelectedMarket;
            try
            {
                settings.SelectedMarket = 4;
                Assert.Equal("support.dk@example.com", Localizer.GetString("SupportEmail", true));
                settings.SelectedMarket = 1;
                Assert.Equal("support@example.com", Localizer.GetString("SupportEmail", true));
                // Market 0 yields an empty string, not the shared text.
                settings.SelectedMarket = 0;
                Assert.Equal(string.Empty, Localizer.GetString("SupportEmail", true));
            }
            finally
            {
                // Restores the market that was selected, even when an assertion failed.
                settings.SelectedMarket = market;
            }
        }
    }
}
