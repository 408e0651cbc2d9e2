/*
 * Wraps one product model as a product row in the grouped list. The constructor builds a
 * ProductItemViewModel populated for the given store, with the lorderen flag set, and a car-parts
 * section tied to the license plate. ListItemType is always Item, which lets the list page tell
 * product rows from header rows before casting.
 */
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public class LorderenProductItemViewModel : ListItemMinimalBaseViewModel, ILorderenProductListItem
    {
        public LorderenProductModel LorderenModel { get; }
        /// <summary>
        /// The list page groups rows by this flag and puts one header before each group.
        /// </summary>
        public bool IsLorderenUniversal => LorderenModel.IsLorderenUniversal;
        public CarPartsProductSectionViewModel CarPartInfo { get; }
        public ProductItemViewModel Product { get; }
        public string LicensePlateNumber { get; }

        public LorderenProductItemViewModel(LorderenProductModel model,
            string licensePlateNumber,
            int storeId,
            bool showLocation,
            bool showStockIndicator)
        {
            LicensePlateNumber = licensePlateNumber;
            LorderenModel = model;
            // The two display flags are passed on unchanged; the list page sets both to true.
            Product = new ProductItemViewModel(showLocation, showStockIndicator, isLorderen: true);
            Product.Populate(model, storeId);
            CarPartInfo = new CarPartsProductSectionViewModel(model, licensePlateNumber);
        }

        public LorderenProductListItemEnum ListItemType
        {
            get
            {
                return LorderenProductListItemEnum.Item;
            }
        }
    }
}
