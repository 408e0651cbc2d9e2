/*
 * Builds display models for an article's chemical classifications. Each classification entry
 * becomes one model holding its type and signal word, its hazard and precaution phrase texts, and
 * the icon ids that BadgeHelper.ResolveChemicalIcons gives for the entry's images. A null
 * classification list yields an empty list, and entries may be filtered out along the way.
 */
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class ChemicalClassificationHelper
    {
        private const string Hazardous = "H";
        private const string Precautionary = "P";

        public static IEnumerable<ChemicalClassificationModel> CreateChemicalClassificationModel(ArticleDto article)
        {
            var chemicalClassificationList = new List<ChemicalClassificationModel>();

            if (article.ChemicalClassification == null) { return chemicalClassificationList; }

            foreach (var item in article.ChemicalClassification)
            {
                var productChemicalClassificationModel = new ChemicalClassificationModel { Type = item.Type, SignalWord = item.SignalWord };

                if (item.Phrases.Any())
                {
                    // Hazard phrases are those whose type equals "H" exactly; their descriptions
                    // are joined with single spaces, in source order.
                    productChemicalClassificationModel.HazardousText = string.Join(" ", item.Phrases.Where(x => x.PhraseType.Equals(Hazardous)).Select(p => p.Description));

                    // An entry that has phrases but no non-blank hazard text is dropped without
                    // icons. An entry with no phrases at all is still added, with both texts
                    // unset.
                    if (string.IsNullOrWhiteSpace(productChemicalClassificationModel.HazardousText)) { continue; }

                    productChemicalClassificationModel.PrecautionaryText = string.Join(" ", item.Phrases.Where(x => x.PhraseType.Equals(Precautionary)).Select(p => p.Description));
                }

                var svgIds = BadgeHelper.ResolveChemicalIcons(item.Images);
                productChemicalClassificationModel.SvgIds = svgIds.ToList();

                chemicalClassificationList.Add(productChemicalClassificationModel);
            }

            return chemicalClassificationList;
        }
    }
}
