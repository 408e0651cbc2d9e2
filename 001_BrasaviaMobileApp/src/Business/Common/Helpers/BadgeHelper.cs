/*
 * Builds the priority-ordered list of badge models shown for a search result, a
 * LorderenItemResultDto, a product or an article, and maps chemical hazard image names to icon
 * files. Each public CreateBadgeModels overload first adds flag-driven badges (multi-price, new,
 * reduced price, warranty) at priority -1 through the matching private overload. It then turns the
 * item's numbered badges into Energy, RadOchRon or Ordinary models through
 * CreateClassifiedBadgeModels and ResolveBadgeIcon, and sorts the whole set by Priority. The
 * language code goes into the icon file names, with "en" replaced by a market default. The static
 * id lists and mapping are only read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
	public static class BadgeHelper
	{
        /// <summary>
        /// Ids that become EnergyBadgeModel entries carrying the energy declaration URL; every id
        /// here has an icon case in ResolveBadgeIcon, so keep both in step when adding one.
        /// </summary>
        private static readonly IList<int> EnergyBadgeIds = new List<int> { 6, 7, 8, 9, 10, 11, 12, 43, 44, 45, 46, 48, 49, 50, 55, 56, 57, 58, 61, 63, 70, 71, 72, 73, 74, 79, 80, 81, 83, 84 };
        /// <summary>
        /// Ids classified as BadgeType.RadOchRon; checked only after EnergyBadgeIds, so an id in
        /// both lists would be treated as energy.
        /// </summary>
        private static readonly IList<int> RadOchRonBadgeIds = new List<int> { 62 };

        /// <summary>
        /// Expression-bodied, so each read builds a fresh dictionary.
        /// </summary>
        private static IDictionary<string, string> ChemicalIconMapping => new Dictionary<string, string>
        {
            { "GHS01.JPG", "badge__danger--explosive.svg" },
            { "GHS02.JPG", "badge__danger--flammable.svg" },
            { "GHS03.JPG", "badge__danger--oxidizing.svg" },
            { "GHS04.JPG", "badge__danger--pressurized.svg" },
            { "GHS05.JPG", "badge__danger--corrosive.svg" },
            { "GHS06.JPG", "badge__danger--poisonous.svg" },
            { "GHS07.JPG", "badge__danger--healthhazard.svg" },
            { "GHS08.JPG", "badge__danger--causecancer.svg" },
            { "GHS09.JPG", "badge__danger--toxictoenvironment.svg" }
        };

        /// <summary>
        /// Returns the icon of each mapping whose key appears in imageNames; as every key is
        /// non-empty, the inner Any over its characters holds just when imageNames contains the
        /// key. The query is lazy, so imageNames is read only when the result is enumerated, and
        /// names missing from the table are dropped. Example: { "GHS02.JPG", "X.JPG" } yields only
        /// "badge__danger--flammable.svg".
        /// </summary>
        public static IEnumerable<string> ResolveChemicalIcons(IEnumerable<string> imageNames)
        {
            return ChemicalIconMapping
                .Where(pair => pair.Key.Any(x => imageNames.Contains(pair.Key)))
                .Select(x => x.Value);
        }

		/// <summary>
		/// Search results carry their own badge element type, so each is copied into a BadgeDto
		/// before classification. Unclassified badges all have Priority -1 and OrderBy is stable,
		/// so they come out ahead of classified badges with priority -1 or higher, in the order
		/// multi-price, new, reduced price, warranty. Example: a reduced-price hit with classified
		/// priorities 5 and 2 gives [reduced price, badge 2, badge 5]. A null Badges yields only
		/// the flag badges; a null product throws.
		/// </summary>
		public static IEnumerable<BadgeModel> CreateBadgeModels(SearchableItemResultDto product, string languageCode, int marketId, string energyDeclarationImageUrl)
		{
			var badgeModels = new List<BadgeModel>();

			IEnumerable<BadgeDto> badges = product.Badges?.Select(b => new BadgeDto
			{
				BadgeId = b.BadgeId,
				Name = b.Name,
				Priority = b.Priority
			}) ?? Enumerable.Empty<BadgeDto>();

			badgeModels.AddRange(CreateUnclassifiedBadgeModels(product, languageCode, marketId));
			badgeModels.AddRange(CreateClassifiedBadgeModels(badges, energyDeclarationImageUrl));

			return badgeModels
				.OrderBy(b => b.Priority)
				.ToList();
		}

		/// <summary>
		/// Same flow as the search-result overload, but energy badges get a null Url because no
		/// declaration image URL is passed on.
		/// </summary>
		public static IEnumerable<BadgeModel> CreateBadgeModels(LorderenItemResultDto product, string languageCode, int marketId)
		{
			var badgeModels = new List<BadgeModel>();

			IEnumerable<BadgeDto> badges = product.Badges?.Select(b => new BadgeDto
			{
				BadgeId = b.BadgeId,
				Name = b.Name,
				Priority = b.Priority
			}) ?? Enumerable.Empty<BadgeDto>();

			badgeModels.AddRange(CreateUnclassifiedBadgeModels(product, languageCode, marketId));
			badgeModels.AddRange(CreateClassifiedBadgeModels(badges, null));

			return badgeModels
				.OrderBy(b => b.Priority)
				.ToList();
		}




		/// <summary>
		/// ProductDto already holds BadgeDto items, so its list is classified without copying.
		/// </summary>
		public static IEnumerable<BadgeModel> CreateBadgeModels(ProductDto product, string languageCode, int marketId, string energyDeclarationImageUrl)
		{
			var badgeModels = new List<BadgeModel>();

			IEnumerable<BadgeDto> badges = product.Badges ?? Enumerable.Empty<BadgeDto>();

			badgeModels.AddRange(CreateUnclassifiedBadgeModels(product, languageCode, marketId));
			badgeModels.AddRange(CreateClassifiedBadgeModels(badges, energyDeclarationImageUrl));

			return badgeModels
				.OrderBy(b => b.Priority)
				.ToList();
		}

		/// <summary>
		/// Article version of the same flow; its badges are used without copying and the flag
		/// badges come from the ArticleDto fields.
		/// </summary>
		public static IEnumerable<BadgeModel> CreateBadgeModels(ArticleDto article, string languageCode, int marketId, string energyDeclarationImageUrl)
		{
			var badgeModels = new List<BadgeModel>();

			IEnumerable<BadgeDto> badges = article.Badges ?? Enumerable.Empty<BadgeDto>();

			badgeModels.AddRange(CreateUnclassifiedBadgeModels(article, languageCode, marketId));
			badgeModels.AddRange(CreateClassifiedBadgeModels(badges, energyDeclarationImageUrl));

			return badgeModels
				.OrderBy(b => b.Priority)
				.ToList();
		}

		/// <summary>
		/// Fallback language for icon names when the caller asks for English: 1 sv, 2 nb, 3 fi, 4
		/// da, and any other market id sv.
		/// </summary>
		private static string GetDefaultMarketLanguage(int marketId)
		{
			switch (marketId)
			{
				case 1: return "sv";
				case 2: return "nb";
				case 3: return "fi";
				case 4: return "da";
				default: return "sv";
			}
		}

		private static IEnumerable<BadgeModel> CreateUnclassifiedBadgeModels(SearchableItemResultDto product, string languageCode, int marketId)
		{
			var badges = new List<BadgeModel>();

			// Only the exact lower-case "en" is replaced, so "EN" reaches the icon names
			// unchanged. Example: "en" with marketId 2 gives "badge__buymoreandsave__nb.svg".
			if (languageCode == "en")
			{
				languageCode = GetDefaultMarketLanguage(marketId);
			}

			if (product.IsMultiPrice)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsMultiPrice),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__buymoreandsave__" + languageCode + ".svg"
				});
			}

			// Finnish has its own icon; every other code, nb and da included, shares one. A null
			// languageCode throws here when IsNew is set.
			if (product.IsNew)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsNew),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = (languageCode.ToLower() == "fi" ? "badge__new__fi.svg" : "badge__new__sv-da-fi-no.svg")
				});
			}

			if (product.IsReducedPrice)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsReducedPrice),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__loweredprice__" + languageCode + ".svg"
				});
			}

			// A warranty of 0 or 1 adds no badge; 3 gives "badge__warranty__3.svg", so an icon
			// file must exist for each value that can arrive.
			if (product.Warranty > 1)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.Warranty),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = $"badge__warranty__{product.Warranty}.svg"
				});
			}

			return badges;
		}


		/// <summary>
		/// Same rules as the search-result version, reading the LorderenItemResultDto fields.
		/// </summary>
		private static IEnumerable<BadgeModel> CreateUnclassifiedBadgeModels(LorderenItemResultDto product, string languageCode, int marketId)
		{
			var badges = new List<BadgeModel>();

			if (languageCode == "en")
			{
				languageCode = GetDefaultMarketLanguage(marketId);
			}

			if (product.IsMultiPrice)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsMultiPrice),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__buymoreandsave__" + languageCode + ".svg"
				});
			}

			if (product.IsNew)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsNew),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = (languageCode.ToLower() == "fi" ? "badge__new__fi.svg" : "badge__new__sv-da-fi-no.svg")
				});
			}

			if (product.IsReducedPrice)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsReducedPrice),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__loweredprice__" + languageCode + ".svg"
				});
			}

			if (product.Warranty > 1)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.Warranty),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = $"badge__warranty__{product.Warranty}.svg"
				});
			}

			return badges;
		}


		/// <summary>
		/// Same rules, but the flags come from News, IsPriceReduced and BestWarranty, and nameof
		/// makes those the badge names, unlike the IsNew, IsReducedPrice and Warranty names of the
		/// search-result badges.
		/// </summary>
		private static IEnumerable<BadgeModel> CreateUnclassifiedBadgeModels(ProductDto product, string languageCode, int marketId)
		{
			var badges = new List<BadgeModel>();

			if (languageCode == "en")
			{
				languageCode = GetDefaultMarketLanguage(marketId);
			}

			if (product.IsMultiPrice)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsMultiPrice),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__buymoreandsave__" + languageCode + ".svg"
				});
			}

			if (product.News)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.News),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = (languageCode.ToLower() == "fi" ? "badge__new__fi.svg" : "badge__new__sv-da-fi-no.svg")
				});
			}

			if (product.IsPriceReduced)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.IsPriceReduced),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__loweredprice__" + languageCode + ".svg"
				});
			}

			if (product.BestWarranty > 1)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(product.BestWarranty),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = $"badge__warranty__{product.BestWarranty}.svg"
				});
			}

			return badges;
		}

		private static IEnumerable<BadgeModel> CreateUnclassifiedBadgeModels(ArticleDto article, string languageCode, int marketId)
		{
			var badges = new List<BadgeModel>();

			if (languageCode == "en")
			{
				languageCode = GetDefaultMarketLanguage(marketId);
			}

			if (article.IsMultiPrice)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(article.IsMultiPrice),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__buymoreandsave__" + languageCode + ".svg"
				});
			}

			// Only an explicit true adds the new badge.
			if (article.News == true)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(article.News),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = (languageCode.ToLower() == "fi" ? "badge__new__fi.svg" : "badge__new__sv-da-fi-no.svg")
				});
			}

			if (article.IsPriceReduced)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(article.IsPriceReduced),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = "badge__loweredprice__" + languageCode + ".svg"
				});
			}

			if (article.Warranty > 1)
			{
				badges.Add(new BadgeModel
				{
					Name = nameof(article.Warranty),
					Priority = -1,
					Type = BadgeType.Unclassified,
					Icon = $"badge__warranty__{article.Warranty}.svg"
				});
			}

			return badges;
		}

		/// <summary>
		/// Builds the same model as the multi-price flag badge, Name "IsMultiPrice" included, so
		/// callers can show it without a full item; "en" is mapped to the market language as in the
		/// list builders.
		/// </summary>
		public static BadgeModel CreateDiscountBadgeModel(string languageCode, int marketId)
		{
			if (languageCode == "en")
			{
				languageCode = GetDefaultMarketLanguage(marketId);
			}

			return new BadgeModel
			{
				Name = nameof(SearchableItemResultDto.IsMultiPrice),
				Priority = -1,
				Type = BadgeType.Unclassified,
				Icon = "badge__buymoreandsave__" + languageCode + ".svg"
			};
		}

		/// <summary>
		/// Unlike the list builders this has no warranty &gt; 1 check, so 0 gives
		/// "badge__warranty__0.svg", and nameof(warranty) yields the lower-case Name "warranty",
		/// not "Warranty".
		/// </summary>
		public static BadgeModel GetWarrantyBadge(int warranty)
		{
			return new BadgeModel
			{
				Name = nameof(warranty),
				Priority = -1,
				Type = BadgeType.Unclassified,
				Icon = $"badge__warranty__{warranty}.svg"
			};
		}

		/// <summary>
		/// Materialises the input once because it is enumerated twice, by Any and by the loop, and
		/// the search and Lorderen overloads pass a Select query. The empty early return gives the
		/// same result as an empty loop. Each badge keeps its id, name and priority, and its type
		/// comes from the id lists, energy checked first.
		/// </summary>
		private static IEnumerable<BadgeModel> CreateClassifiedBadgeModels(IEnumerable<BadgeDto> badges, string energyDeclarationImageUrl)
		{
			var badgeList = badges.ToList();

			if (!badgeList.Any())
			{
				return Enumerable.Empty<BadgeModel>();
			}

			var badgeModels = new List<BadgeModel>();

			foreach (BadgeDto badge in badgeList)
			{
				// EnergyBadgeModel adds the declaration URL, which may be null, as from the
				// Lorderen overload.
				if (EnergyBadgeIds.Contains(badge.BadgeId))
				{
					badgeModels.Add(new EnergyBadgeModel
					{
						BadgeId = badge.BadgeId,
						Name = badge.Name,
						Priority = badge.Priority,
						Type = BadgeType.Energy,
						Icon = ResolveBadgeIcon(badge),
						Url = energyDeclarationImageUrl
					});
				}
				else if (RadOchRonBadgeIds.Contains(badge.BadgeId))
				{
					badgeModels.Add(new BadgeModel
					{
						BadgeId = badge.BadgeId,
						Name = badge.Name,
						Priority = badge.Priority,
						Type = BadgeType.RadOchRon,
						Icon = ResolveBadgeIcon(badge)
					});
				}
				else
				{
					// Any id in neither list lands here, including 51, 52, 66 and 67, which do
					// have icons; ids without an icon case get a null Icon.
					badgeModels.Add(new BadgeModel
					{
						BadgeId = badge.BadgeId,
						Name = badge.Name,
						Priority = badge.Priority,
						Type = BadgeType.Ordinary,
						Icon = ResolveBadgeIcon(badge)
					});
				}
			}

			return badgeModels;
		}
        /// <summary>
        /// Maps a badge id to its icon file name and returns null for ids without a case; only the
        /// id is read, not the name.
        /// </summary>
        private static string ResolveBadgeIcon(BadgeDto badge)
		{
			switch (badge.BadgeId)
			{
				case 6:
					return "badge__energylabels__bulbs-a-plus-plus.svg";

				case 7:
					return "badge__energylabels__bulbs-a-plus.svg";

				case 8:
					return "badge__energylabels__bulbs-a.svg";

				case 9:
					return "badge__energylabels__bulbs-b.svg";

				case 10:
					return "badge__energylabels__bulbs-c.svg";

				case 11:
					return "badge__energylabels__bulbs-d.svg";

				case 12:
					return "badge__energylabels__bulbs-e.svg";

				case 79:
					return "badge__energylabels__bulbs-f.svg";

				case 80:
					return "badge__energylabels__bulbs-g.svg";

				case 51:
					return "badge__lightangle__100.svg";

				case 52:
					return "badge__light__dimmable.svg";

				case 43:
					return "badge__energylabels__fridge-a.svg";

				case 61:
					return "badge__energylabels__fridge-d.svg";

				case 70:
					return "badge__energylabels__fridge-b.svg";

				case 71:
					return "badge__energylabels__fridge-c.svg";

				case 72:
					return "badge__energylabels__fridge-e.svg";

				case 73:
					return "badge__energylabels__fridge-f.svg";

				case 74:
					return "badge__energylabels__fridge-g.svg";

				case 63:
					return "badge__energylabels__vaccumc-a.svg";

				case 46:
					return "badge__energylabels__vaccumc-b.svg";

				case 44:
					return "badge__energylabels__vaccumc-c.svg";

				case 45:
					return "badge__energylabels__vaccumc-d.svg";

				case 48:
					return "badge__energylabels__fans-a.svg";

				case 49:
					return "badge__energylabels__fans-b.svg";

				case 50:
					return "badge__energylabels__fans-c.svg";

				case 55:
					return "badge__energylabels__heater-a.svg";

				case 56:
					return "badge__energylabels__heater-b.svg";

				case 57:
					return "badge__energylabels__heater-c.svg";

				case 58:
					return "badge__energylabels__heater-d.svg";

				case 81:
					return "badge__energylabels__heater-a-plus.svg";

				case 83:
					return "badge__energylabels__heater-e.svg";

				case 84:
					return "badge__energylabels__heater-f.svg";

				case 62:
					return "badge__radron__apr-2017.svg";

				case 66:
					return "badge__sbsc.svg";

				case 67:
					return "badge__fg.svg";
			}

			return null;
		}
	}
}
