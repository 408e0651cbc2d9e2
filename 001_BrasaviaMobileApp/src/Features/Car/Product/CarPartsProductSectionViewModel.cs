/*
 * Builds a product section's two attribute lists from a LorderenProductModel. Model attributes are
 * flattened into a single Value string with a header prefix, while article attributes keep their
 * name and value apart. Each constructor creates both collections with a pair of style colors, and
 * the second one also calls Refresh. Refresh can run again later, but it replaces a list only when
 * the model has entries for it, so a null or empty source leaves the earlier list and its flag as
 * they were.
 */
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Features.Car.Product
{
    public class CarPartsProductSectionViewModel : MinimalBaseViewModel
    {
        public CarPartsProductSectionViewModel()
        {
            ModelAttributes = new PyjamasObservableRangeCollection<AttributesListItemViewModel>(StyleHelper.BrasaviaModelAttributeBlueColor, StyleHelper.BrasaviaBlueLight2Color);
            ArticleAttributes = new PyjamasObservableRangeCollection<AttributesListItemViewModel>(StyleHelper.BrasaviaGreyLight2Color, StyleHelper.BrasaviaWhiteColor);
        }

        public CarPartsProductSectionViewModel(LorderenProductModel lorderenModel, string licensePlateNumber)
        {
            ModelAttributes = new PyjamasObservableRangeCollection<AttributesListItemViewModel>(StyleHelper.BrasaviaModelAttributeBlueColor, StyleHelper.BrasaviaBlueLight2Color);
            ArticleAttributes = new PyjamasObservableRangeCollection<AttributesListItemViewModel>(StyleHelper.BrasaviaGreyLight2Color, StyleHelper.BrasaviaWhiteColor);
            Refresh(lorderenModel, licensePlateNumber);
        }

        private bool _hasModelAttributes;
        public bool HasModelAttributes
        {
            get => _hasModelAttributes;
            set => Set(ref _hasModelAttributes, value);
        }

        private bool _hasArticleAttributes;
        public bool HasArticleAttributes
        {
            get => _hasArticleAttributes;
            set => Set(ref _hasArticleAttributes, value);
        }

        private string _importantForLicensePlateNumber;
        public string ImportantForLicensePlateNumber
        {
            get => _importantForLicensePlateNumber;
            set => Set(ref _importantForLicensePlateNumber, value);
        }

        
        public LorderenProductModel LorderenProduct { get; private set; }

        public PyjamasObservableRangeCollection<AttributesListItemViewModel> ModelAttributes { get; }

        public PyjamasObservableRangeCollection<AttributesListItemViewModel> ArticleAttributes { get; }

        /// <summary>
        /// A null model returns at once, leaving LorderenProduct, both lists and IsLoaded
        /// unchanged.
        /// </summary>
        public void Refresh(LorderenProductModel lorderenModel, string licensePlateNumber)
        {
            if (lorderenModel == null)
            {
                return;
            }

            LorderenProduct = lorderenModel;

            if (lorderenModel.ModelAttributes != null && lorderenModel.ModelAttributes.Any())
            {
                // With a null or empty plate the previous ImportantForLicensePlateNumber text
                // stays in place.
                if (!string.IsNullOrEmpty(licensePlateNumber))
                {
                    ImportantForLicensePlateNumber = $"{AppResources.CarPartsProductListView_ImportantFor} {licensePlateNumber}";
                }

                // Name is left null. An attribute with Name "Engine" and Value "1.6" becomes Value
                // "Engine: 1.6", while Name "Type" gives just "1.6".
                var modelAttributes = lorderenModel.ModelAttributes.Select(x => new AttributesListItemViewModel { Value = FormatModelAttributeHeader(x.Name) + x.Value }).ToList();

                ModelAttributes.ClearAndAdd(modelAttributes);

                // Because Name is never set here, this is true only if some combined Value is
                // non-empty. Entries whose header and value are all empty give false.
                HasModelAttributes = ModelAttributes.Any(x => !string.IsNullOrEmpty(x.Name) || !string.IsNullOrEmpty(x.Value));
            }

            if (lorderenModel.ArticleAttributes != null && lorderenModel.ArticleAttributes.Any())
            {
                var articleAttributes = lorderenModel.ArticleAttributes.Select(x => new AttributesListItemViewModel { Name = x.Name, Value = x.Value }).ToList();

                ArticleAttributes.ClearAndAdd(articleAttributes);

                // This method only ever sets the flag to true and never clears it.
                HasArticleAttributes = true;
            }
            // This is computed on every non-null call, so it also reflects lists kept from an
            // earlier refresh.
            IsLoaded = ModelAttributes.Any() || ArticleAttributes.Any();
        }

        /// <summary>
        /// Returns an empty prefix for a null or empty header, or for exactly "Type"
        /// (case-sensitive). Any other header gets ": " appended.
        /// </summary>
        private static string FormatModelAttributeHeader(string header)
        {
            if (string.IsNullOrEmpty(header))
                return string.Empty;
            if (header == "Type")
                return string.Empty;

            return $"{header}: ";
        }
    }
}
