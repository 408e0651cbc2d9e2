/*
 * Backs a car part product page: it reuses the shared product view model behaviour for
 * LorderenProductModel, takes a license plate from navigation, and in Preset hands the model and
 * plate to a car part section view model.
 */
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Features.Product;
using Xamarin.Forms;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Cart;

namespace Brasavia.Mobile.App.Features.Car.Product
{
    /// <summary>
    /// Xamarin.Forms Shell sets LicensePlateNo from the licenseplatenumber navigation query
    /// parameter; without that parameter it stays null.
    /// </summary>
    [QueryProperty(nameof(LicensePlateNo), "licenseplatenumber")]
    public class CarPartsProductViewModel : ProductViewModelBase<LorderenProductModel>
    {
        public CarPartsProductSectionViewModel CarPartInfo { get; }

        public string LicensePlateNo { get; set; }

        public CarPartsProductViewModel(IProductService productService,
            IProductImageService productImageService,
            IDocumentService documentService,
            IWishListService wishListService,
            ICartService cartService,
            IStockService stockService,
            ICustomerService customerService,
            IStoreService storeService) : base(productService, productImageService, documentService, wishListService, cartService, stockService, customerService, storeService)
        {
            // The get-only property keeps this one section instance, so each Preset call refreshes
            // it in place rather than replacing it.
            CarPartInfo = new CarPartsProductSectionViewModel();
        }

        protected override void Preset()
        {
            // Passes the current Model with the plate, which is null when navigation supplied
            // none.
            CarPartInfo.Refresh(Model, LicensePlateNo);
        }
    }
}
