/*
 * Holds the display state for a store-location box: text, an optional number, background and text
 * colours, and three layout flags, all derived by Update from an ArticleStockModel. Update chooses
 * one of three layouts. A stock with no area gives plain generic text. A last word with no digit
 * gives a coloured box without a number. Otherwise the number is split off into its own field. An
 * empty or missing location leaves all earlier state unchanged.
 */
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Styles;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Lists.Controls
{
	public class LocationBoxViewModel : MinimalBaseViewModel
	{
		private string _description;
		public string Description
		{
			get { return _description; }
			set { Set(ref _description, value); }
		}

		private string _number;
		public string Number
		{
			get { return _number; }
			set { Set(ref _number, value); }
		}

		private Color _boxColor;
		public Color BoxColor
		{
			get { return _boxColor; }
			set { Set(ref _boxColor, value); }
		}

        private Color _boxTextColor;
        public Color BoxTextColor
        {
            get { return _boxTextColor; }
            set { Set(ref _boxTextColor, value); }
        }

		private bool _hasColorAndNumber;
		public bool HasColorAndNumber
		{
			get { return _hasColorAndNumber; }
			set { Set(ref _hasColorAndNumber, value); }
		}

		private bool _hasColor;
		public bool HasColor
		{
			get { return _hasColor; }
			set { Set(ref _hasColor, value); }
		}

		private bool _isGeneric;
		public bool IsGeneric
		{
			get { return _isGeneric; }
			set { Set(ref _isGeneric, value); }
		}

		/// <summary>
		/// The box starts white with black text until Update applies an area colour.
		/// </summary>
		public LocationBoxViewModel()
		{
			BoxColor = StyleHelper.BrasaviaWhiteColor;
            BoxTextColor = StyleHelper.BrasaviaBlackColor;
		}

		public void Update(ArticleStockModel stock)
		{
			// A null stock, a null location or a whitespace-only location returns before any
			// property changes, so the previous values stay.
			var location = stock?.LocationInStore?.Trim();
			if (string.IsNullOrEmpty(location))
			{
				return;
			}

			// When there is no area, the colours keep whatever values they had before.
			if (string.IsNullOrWhiteSpace(stock.Area))
			{
				Description = location;
				IsGeneric = true;
				HasColor = false;
				HasColorAndNumber = false;
				return;
			}

            // Sets the correct color
			BoxColor = StyleHelper.GetMainCategoryColor(stock.Area);
            // Only the yellow area colour gets black text; every other area colour gets white
            // text.
            if (BoxColor == StyleHelper.BrasaviaYellowOfficeColor)
                BoxTextColor = StyleHelper.BrasaviaBlackColor;
            else
                BoxTextColor = StyleHelper.BrasaviaWhiteColor;

			var number = GetLocationNumber(location);
			if (string.IsNullOrEmpty(number))
			{
				Description = location;
				IsGeneric = false;
                HasColor = true;
				HasColorAndNumber = false;
				return;
			}

			// Example: "Shelf 12" gives Number "12" and Description "Shelf". Replace removes every
			// occurrence of the number's text, not just the last word.
			Number = number;
			Description = location.Replace(Number, "")?.Trim();
			
			HasColorAndNumber = true;
			IsGeneric = false;
            HasColor = false;
			HasColorAndNumber = true;
		}

		private string GetLocationNumber(string location)
		{
			if (string.IsNullOrEmpty(location))
			{
				return string.Empty;
			}
			
			// The location is split on single spaces, and fewer than two parts yields no number,
			// so a lone "12" stays as plain description.
			var list = location.Split(' ').ToList();
			if (list == null || list.Count < 2)
			{
				return string.Empty;
			}

			var last = list.Last().Trim();
			if (last.Length == 0)
			{
				return string.Empty;
			}

			// The last word counts as a number if it contains any digit, so "B3" qualifies while a
			// word with no digits does not.
			return last.Any(c => char.IsDigit(c)) ? last : string.Empty;
		}
	}
}
