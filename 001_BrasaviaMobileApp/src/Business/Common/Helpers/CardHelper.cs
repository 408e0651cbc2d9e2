/*
 * Guesses a card brand from a masked card number by testing the brand regexes in list order and
 * returning the first CardType that matches, or null if none does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
	public static class CardHelper
	{
        private static readonly IEnumerable<CardType> CardTypes = new List<CardType>
		{
			new CardType
			{
				Name = "Visa",
				Pattern = "^4[0-9]{6,}$",
			},
			new CardType
			{
				Name = "MasterCard",
				Pattern = "^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$",
			},
			new CardType
			{
				Name = "American Express",
				Pattern = "^3[47][0-9]{5,}$",
			},
			new CardType
			{
				Name = "Diners Club",
				Pattern = "^3(?:0[0-5]|[68][0-9])[0-9]{4,}$",
			},
			new CardType
			{
				Name = "Discover",
				Pattern = "^6(?:011|5[0-9]{2})[0-9]{3,}$",
			},
			new CardType
			{
				Name = "JCB",
				Pattern = "^(?:2131|1800|35[0-9]{3})[0-9]{3,}$",
			}
		};

		public static CardType GetCardType(string maskedCardNumber)
		{
			// Mask characters become zeros so the patterns can match; only upper-case X is
			// replaced and spaces stay. Example: "4XXXXXX1234" matches Visa.
			string number = maskedCardNumber.Replace("X", "0");

			// Each match is limited to ten seconds and throws RegexMatchTimeoutException past
			// that.
			return CardTypes.FirstOrDefault(cardType => Regex.IsMatch(number, cardType.Pattern, RegexOptions.Compiled, System.TimeSpan.FromSeconds(10)));
		}
	}

	public class CardType
	{
		public string Name { get; set; }
		public string Pattern { get; set; }
	}
}
