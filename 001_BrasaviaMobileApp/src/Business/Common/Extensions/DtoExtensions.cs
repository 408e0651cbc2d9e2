/*
 * Converts DTOs from the search, content, stock, store, customer, checkout and document services
 * into the app's model objects, using static ToModel extension methods overloaded by source type.
 * The product and article mappers share private helpers: GetFormattedArticleId builds the dashed
 * display id, ToImageModels builds image lists with a product-level fallback, and
 * GetProductWebsiteUrl or GetArticleWebsiteUrl build web links from a per-market host. Image,
 * barcode and energy-label URLs come from the IProductImageService that each caller passes in.
 * Market ids are either passed in or derived from a store id through StoreHelper. Composite
 * mappers such as the order, delivery and validation ones call the smaller overloads for their
 * child DTOs, and no state is kept between calls.
 */
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car.Find;
using Flurl;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Extensions
{
    /// <summary>
    /// Which ToModel runs is decided at compile time by the receiver's static type and the extra
    /// arguments, so a caller holding a base-typed reference gets whichever overload matches that
    /// type.
    /// </summary>
    public static class DtoExtensions
    {
        /// <summary>
        /// Maps a search hit seen from one store. The market id is derived from storeId, and the
        /// stock list holds a single entry built from the hit's own location and indicator for that
        /// store, so no other store's stock appears in the result.
        /// </summary>
        public static ProductModel ToModel(this SearchableItemResultDto product, IProductImageService productImageService, int storeId, string languageCode)
        {
            var marketId = StoreHelper.GetStoreMarketId(storeId);

            // Picks the article shown as the product's first child. It uses the id the hit names;
            // otherwise the first non-accessory article; otherwise the first article of any kind;
            // otherwise null. For example, with no FirstArticleChild and articles [A1 accessory,
            // A2], the result is A2, and with only [A1 accessory] it is A1.
            var articleId = product.FirstArticleChild
                ?? product.Articles?.FirstOrDefault(a => !a.IsAccessory)?.ArticleId
                ?? product.Articles?.FirstOrDefault()?.ArticleId;

            var model = new ProductModel
            {
                Id = product.Id,
                Description = product.Description,
                Title = product.Name,
                CategoryName = product.CategoryName,
                IsNew = product.IsNew,
                IsTested = product.IsTested,
                Price = product.PriceRaw,
                PreviousPrice = product.PreviousPriceRaw,
                IsPriceReduced = product.IsReducedPrice,
                MainImageUrl = productImageService.GetProductImageUrl(product.Id, StoreHelper.GetStoreMarketId(storeId), "small"),
                IsSingleArticle = product.IsSingleArticle,
                FirstArticleChild = articleId,
                FirstArticleChildFormatted = GetFormattedArticleId(articleId),
                Badges = BadgeHelper.CreateBadgeModels(product, languageCode, marketId: marketId,
                                    energyDeclarationImageUrl: product.IsSingleArticle
                                    ? productImageService.GetEnergyDeclarationImageUrl(product.Articles?.FirstOrDefault()?.ArticleId, marketId, "large")
                                    : null),
                AllStoresStockInfo = new List<ProductStockModel>
                {
                    new ProductStockModel
                    {
                        // The stock entry has no numeric quantity, only the indicator and shelf
                        // location carried on the search hit.
                        ProductId = product.Id,
                        StoreId = storeId,
                        LocationInStore = product.LocationInStore,
                        QuantityIndicator = product.StockIndicator,
                    }
                },
                Images = ToImageModels(product.Images, product.Id, marketId, productImageService),
                WebsiteUrl = GetProductWebsiteUrl(product.Id, marketId, languageCode),
                ArticleCount = product.Articles?.Count(a => !a.IsAccessory) ?? 0,
                AccessoryCount = product.Articles?.Count(a => a.IsAccessory) ?? 0,
                Discounts = product.Discounts?.Select(d => new DiscountModel
                {
                    Name = d.Name,
                    Description = d.Description,
                    Quantity = d.Quantity,
                    ArticleId = d.ArticleId,
                    DiscountId = d.DiscountId,
                    Price = d.Price.GetValueOrDefault()
                }).ToList(),
                IsPhasedOut = product.IsPhasedOut
            };

            return model;
        }

        /// <summary>
        /// Maps a full product page from the content service, including its articles,
        /// recommendations, related products and a shortened category path. It expects marketId
        /// directly instead of deriving it from a store.
        /// </summary>
        public static ProductModelWithArticles ToModel(this AppContentProductDto product, string languageCode, int marketId, IProductImageService productImageService)
        {
            // Recommended products become article models with "medium" images. A missing list
            // becomes an empty sequence, so the model never carries null here.
            var recommendedArticles = product.RecommendedProducts?.Select(p => p.ToModel(languageCode, marketId, "medium", productImageService)).ToList() ?? Enumerable.Empty<ArticleModel>();

            // Related products are mapped with an empty stock list because no stock data is
            // available at this point.
            var relatedProducts = product.RelatedProducts?.Select(p => p.ToModel(languageCode, marketId, productImageService, new List<ProductStockModel>())).ToList() ?? Enumerable.Empty<ProductModel>();

            // Keeps only the deepest one or two levels of the category path. With 5 levels, 3 are
            // skipped and the last 2 remain. With 2 levels, 1 is skipped and 1 remains. With 1
            // level, nothing is skipped. With a null path the count is 0 and the result is empty.
            var categoryLevelsMax = product.CategoryPath?.Count() ?? 0;
            var categoryLevelsToSkip = categoryLevelsMax - (categoryLevelsMax > 2 ? 2 : 1);
            var categories = product.CategoryPath?.Skip(categoryLevelsToSkip) ?? Enumerable.Empty<CategoryStructureDto>();

            // Prefers the content service's FirstChild. Otherwise it takes the non-accessory
            // article with the lowest ArticleId under default string ordering. Unlike the search
            // mapper, it never falls back to an accessory, so a product with only accessories gets
            // null here.
            var articleId = product.FirstChild ?? product.Articles?.OrderBy(a => a.ArticleId).FirstOrDefault(a => a.IsAccessory == false)?.ArticleId;

            var model = new ProductModelWithArticles
            {
                Id = product.ProductId,
                Description = product.Description,
                Title = product.Name,
                MainImageUrl = productImageService.GetProductImageUrl(product.ProductId, marketId, "large"),
                Images = ToImageModels(product.Images, product.ProductId, marketId, productImageService),
                Articles = product.Articles?.Select(a => a.ToModel(languageCode, marketId, "small", productImageService)).ToList() ?? Enumerable.Empty<ArticleModel>(),
                IsNew = product.News,
                IsTested = product.HasTestedArticle,
                IsSingleArticle = product.IsSingleArticle,
                FirstArticleChild = articleId,
                FirstArticleChildFormatted = GetFormattedArticleId(articleId),
                Price = product.BestPrice,
                IsPriceReduced = product.IsPriceReduced,
                Properties = product.Properties,
                Badges = BadgeHelper.CreateBadgeModels(product, languageCode, marketId: marketId,
                    energyDeclarationImageUrl: product.IsSingleArticle ? productImageService.GetEnergyDeclarationImageUrl(product.Articles?.FirstOrDefault()?.ArticleId, marketId, "large") : null),
                AllStoresStockInfo = new List<ProductStockModel>(),
                WebsiteUrl = GetProductWebsiteUrl(product.ProductId, marketId, languageCode),
                RecommendedArticles = recommendedArticles,
                RelatedProducts = relatedProducts,
                CategoryPath = categories.Select(c => new CategoryShortModel { Id = c.CategoryId.ToString(), Name = c.Name }).ToList(),
                TestInformation = product.TestInformation,
            };

            // The content service gives discounts per article; a single article's are the product's.
            if (model.IsSingleArticle)
            {
                // Matches on articleId chosen above, so if that id is null or absent from
                // Articles, Discounts stays null.
                model.Discounts = model.Articles.FirstOrDefault(a => a.ArticleId == articleId)?.Discounts;
            }

            if (model.IsPriceReduced && model.IsSingleArticle)
            {
                // The previous price is copied only when the price is reduced and there is exactly
                // one article conceptually. It is taken from the first mapped article, not from
                // the article matched by id.
                model.PreviousPrice = model.Articles?.FirstOrDefault()?.PreviousPrice;
            }

            return model;
        }

        /// <summary>
        /// Maps a product list entry from the content service. Counts, previous price and first
        /// child arrive precomputed on the DTO, so nothing is derived from an article list here.
        /// </summary>
        public static ProductModel ToModel(this AppContentListProductDto product, string languageCode, int marketId, IProductImageService productImageService, List<ProductStockModel> productStock)
        {
            var mainImageUrl = productImageService.GetProductImageUrl(product.ProductId, marketId, "medium");

            var model = new ProductModel
            {
                Id = product.ProductId,
                Title = product.Name,
                MainImageUrl = mainImageUrl,
                Images = ToImageModels(product.Images, product.ProductId, marketId, productImageService),
                IsNew = product.News,
                IsTested = product.HasTestedArticle,
                IsSingleArticle = product.IsSingleArticle,
                FirstArticleChild = product.FirstChild,
                FirstArticleChildFormatted = GetFormattedArticleId(product.FirstChild),
                Price = product.BestPrice,
                PreviousPrice = product.PreviousBestPrice,
                IsPriceReduced = product.IsPriceReduced,
                Properties = product.Properties,
                Badges = BadgeHelper.CreateBadgeModels(product, languageCode, marketId: marketId,
                    energyDeclarationImageUrl: product.IsSingleArticle ? productImageService.GetEnergyDeclarationImageUrl(product.FirstChild, marketId, "large") : null),
                AllStoresStockInfo = productStock,
                WebsiteUrl = GetProductWebsiteUrl(product.ProductId, marketId, languageCode),
                ArticleCount = product.ArticleCount,
                AccessoryCount = product.AccessoryCount,
                Discounts = product.Discounts?.Select(d => new DiscountModel
                {
                    Name = d.Name,
                    Description = d.Description,
                    Quantity = d.Quantity,
                    ArticleId = d.ArticleId,
                    DiscountId = d.DiscountId,
                    Price = d.Price
                }).ToList(),
            };

            return model;
        }

        /// <summary>
        /// Builds image models from content-service images. Each image yields one model whose URLs
        /// are resolved from the file names, and FileName records the small file. This overload has
        /// no medium size, so MediumImageUrl is never set.
        /// </summary>
        private static IEnumerable<ImageModel> ToImageModels(IEnumerable<ArticleImageDto> images, int productId, int marketId, IProductImageService productImageService)
        {
            if (images != null && images.Any())
            {
                return images.Select(i => new ImageModel
                {
                    ArticleId = i.ArticleId,
                    FileName = i.SmallImageFile,
                    SmallImageUrl = productImageService.GetFileImageUrl(i.SmallImageFile),
                    LargeImageUrl = productImageService.GetFileImageUrl(i.LargeImageFile),
                    XLargeImageUrl = productImageService.GetFileImageUrl(i.XLargeImageFile)
                }).ToList();
            }

            // With no images, a single fallback model is returned with an empty ArticleId and
            // product-level URLs per size. This means callers always get at least one image.
            return new[]
            {
                new ImageModel
                {
                    ArticleId = string.Empty,
                    SmallImageUrl = productImageService.GetProductImageUrl(productId, marketId, "small"),
                    LargeImageUrl = productImageService.GetProductImageUrl(productId, marketId, "large"),
                    XLargeImageUrl = productImageService.GetProductImageUrl(productId, marketId, "xlarge"),
                }
            };
        }

        /// <summary>
        /// Same as the overload above but for search images, which also carry a medium file. The
        /// fallback requests a "medium" product image as well.
        /// </summary>
        private static IEnumerable<ImageModel> ToImageModels(IEnumerable<SearchImageDto> images, int productId, int marketId, IProductImageService productImageService)
        {
            if (images != null && images.Any())
            {
                return images.Select(i => new ImageModel
                {
                    ArticleId = i.ArticleId,
                    FileName = i.SmallImageFile,
                    SmallImageUrl = productImageService.GetFileImageUrl(i.SmallImageFile),
                    MediumImageUrl = productImageService.GetFileImageUrl(i.MediumImageFile),
                    LargeImageUrl = productImageService.GetFileImageUrl(i.LargeImageFile),
                    XLargeImageUrl = productImageService.GetFileImageUrl(i.XLargeImageFile)
                }).ToList();
            }

            return new[]
            {
                new ImageModel
                {
                    // An empty ArticleId marks the entry as the product-wide fallback rather than
                    // one article's picture.
                    ArticleId = string.Empty,
                    SmallImageUrl = productImageService.GetProductImageUrl(productId, marketId, "small"),
                    MediumImageUrl = productImageService.GetProductImageUrl(productId, marketId, "medium"),
                    LargeImageUrl = productImageService.GetProductImageUrl(productId, marketId, "large"),
                    XLargeImageUrl = productImageService.GetProductImageUrl(productId, marketId, "xlarge"),
                }
            };
        }

        /// <summary>
        /// Maps a search hit of the Lorderen kind and attaches attributes split by type. The
        /// attributes argument is iterated directly, so it must not be null.
        /// </summary>
        public static LorderenProductModel ToModel(this LorderenSearchableItemResultDto product, IEnumerable<LorderenAttributeDto> attributes, IProductImageService productImageService, int storeId, string languageCode)
        {
            var modelAttributes = new List<LorderenAttributeDto>();
            var articleAttributes = new List<LorderenAttributeDto>();

            // Sorts attributes by their exact, case-sensitive AttributeType. "Model" entries go to
            // ModelAttributes and "Article" entries to ArticleAttributes, and any other type is
            // dropped.
            foreach (var attribute in attributes)
            {
                if (attribute.AttributeType == "Model")
                {
                    modelAttributes.Add(attribute);
                }
                else if (attribute.AttributeType == "Article")
                {
                    articleAttributes.Add(attribute);
                }
            }

            var marketId = StoreHelper.GetStoreMarketId(storeId);

            var model = new LorderenProductModel
            {
                Id = product.Id,
                Description = product.Description,
                Title = product.Name,
                CategoryName = product.CategoryName,
                IsNew = product.IsNew,
                IsTested = product.IsTested,
                Price = product.Price,
                PreviousPrice = product.PreviousPriceRaw,
                IsPriceReduced = product.IsReducedPrice,
                MainImageUrl = productImageService.GetProductImageUrl(product.Id, StoreHelper.GetStoreMarketId(storeId), "medium"),
                IsSingleArticle = product.IsSingleArticle,
                FirstArticleChild = product.Articles?.FirstOrDefault(),
                FirstArticleChildFormatted = GetFormattedArticleId(product.Articles?.FirstOrDefault()),
                Badges = BadgeHelper.CreateBadgeModels(product, languageCode, marketId: marketId,
                                    energyDeclarationImageUrl: product.IsSingleArticle
                                    ? productImageService.GetEnergyDeclarationImageUrl(product.Articles?.FirstOrDefault(), marketId, "large")
                                    : null),
                AllStoresStockInfo = new List<ProductStockModel>
                {
                    new ProductStockModel
                    {
                        ProductId = product.Id,
                        StoreId = storeId,
                        LocationInStore = product.LocationInStore,
                        QuantityIndicator = product.StockIndicator,
                    }
                },
                ModelAttributes = modelAttributes,
                ArticleAttributes = articleAttributes,
                Images = ToImageModels(product.Images, product.Id, marketId, productImageService),
                WebsiteUrl = GetProductWebsiteUrl(product.Id, marketId, languageCode),
                IsLorderenUniversal = product.IsLorderenUniversal,
            };

            return model;
        }

        /// <summary>
        /// Maps a single Lorderen item. Unlike the search variant, attributes come from the DTO
        /// itself, and both attribute lists are read without null checks.
        /// </summary>
        public static LorderenProductModel ToModel(this LorderenItemResultDto product, int marketId, int storeId, string languageCode, IProductImageService productImageService)
        {
            // Each model-specific attribute is copied into a new LorderenAttributeDto stamped with
            // this product's id. This lets the results be mixed with attributes from other
            // products and still be told apart.
            var modelAttributes = product.ModelSpecificAttributes.Select(a =>
            new LorderenAttributeDto
            {
                Name = a.Name,
                Value = a.Value,
                ProductId = product.Id,
            }).ToList();

            var articleAttributes = product.ArticleAttributes.Select(a =>
            new LorderenAttributeDto
            {
                Name = a.Name,
                Value = a.Value,
                ProductId = product.Id,
            }).ToList();

            var model = new LorderenProductModel
            {
                Id = product.Id,
                Description = product.Description,
                Title = product.Name,
                CategoryName = product.CategoryName,
                IsNew = product.IsNew,
                IsTested = product.IsTested,
                Price = product.PriceRaw,
                PreviousPrice = product.PreviousPriceRaw,
                IsPriceReduced = product.IsReducedPrice,
                MainImageUrl = productImageService.GetProductImageUrl(product.Id, StoreHelper.GetStoreMarketId(storeId), "medium"),
                IsSingleArticle = product.IsSingleArticle,
                FirstArticleChild = product.Articles?.FirstOrDefault(),
                FirstArticleChildFormatted = GetFormattedArticleId(product.Articles?.FirstOrDefault()),
                Badges = BadgeHelper.CreateBadgeModels(product, languageCode, marketId: marketId),
                AllStoresStockInfo = new List<ProductStockModel>
                {
                    new ProductStockModel
                    {
                        ProductId = product.Id,
                        StoreId = storeId,
                        LocationInStore = product.LocationInStore,
                        QuantityIndicator = product.StockIndicator,
                    }
                },
                ModelAttributes = modelAttributes,
                ArticleAttributes = articleAttributes,
                Images = ToImageModels((IEnumerable<ArticleImageDto>)null, product.Id, marketId, productImageService),
                WebsiteUrl = GetProductWebsiteUrl(product.Id, marketId, languageCode),
                IsLorderenUniversal = product.IsLorderenUniversal,
            };

            return model;
        }

        /// <summary>
        /// Inserts a dash after the second character for display. "1234567" becomes "12-34567".
        /// Null, blank or ids of two characters or fewer give an empty string, so callers need no
        /// separate null check.
        /// </summary>
        private static string GetFormattedArticleId(string articleId) => string.IsNullOrWhiteSpace(articleId) || articleId.Length <= 2 ? string.Empty : articleId.Insert(2, "-");

        /// <summary>
        /// Maps vehicle data into summary fields plus a labelled property list for display.
        /// </summary>
        public static ExtendedCarInfoModel ToModel(this ExtendedCarDto car)
        {
            var model = new ExtendedCarInfoModel
            {
                Brand = car.Brand,
                MonthAndYearManufacturedFriendlyName = car.MonthAndYearManufacturedFriendlyName,
                LatestMilageInKm = car.LatestMilageInKm,
                LatestMilageDate = car.LatestMilageDate,
                NameOfTheCar = car.NameOfTheCar,
                Properties = new[]
                {
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_Brand, Value = car.Brand },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_Model, Value = car.Model },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_InspectionPeriod, Value = car.InspectionPeriod },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_MonthAndYearManufactured, Value = car.MonthAndYearManufacturedFriendlyName },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_ConstructionType, Value = car.ConstructionType },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_MotorType, Value = car.MotorType },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_FuelType, Value = car.FuelType },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_FuelTypeProcess, Value = car.FuelTypeProcess },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_ModelYear, Value = car.ModelYear },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_RegistrationDate, Value = car.RegistrationDate },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_ImpulsionType, Value = car.ImpulsionType },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_Cylinder, Value = car.Cylinder },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_CylinderCapacityCcm, Value = car.CylinderCapacityCcm },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_GearBox, Value = car.GearBox },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_ChassieNumber, Value = car.ChassieNumber },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_EngineCode, Value = car.EngineCode },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_GroupCode, Value = car.GroupCode },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_Color, Value = car.Color },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_TypeOfVehicle, Value = car.TypeOfVehicle },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_TireDimensions, Value = car.TireDimensions },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_WeightKg, Value = car.WeightKg },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_Lenght, Value = car.Lenght },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_MaxWeightKg, Value = car.MaxWeightKg },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_PowerKw, Value = car.PowerKw },
                    new ExtendedCarInfoPropertyModel() { Name = AppResources.CarInfo_PowerHp, Value = car.PowerHp },
                },
            };

            return model;
        }

        /// <summary>
        /// Copies a receipt summary. GrandTotal takes the DTO's friendly text, not a number.
        /// </summary>
        public static CustomerListReceiptModel ToModel(this ReceiptListDto dto)
        {
            var model = new CustomerListReceiptModel()
            {
                ReceiptId = dto.ReceiptId,
                StoreName = dto.StoreName,
                GrandTotal = dto.GrandTotalFriendlyName,
                Currency = dto.Currency,
                PurchaseDate = dto.PurchaseDate,
            };

            return model;
        }

        /// <summary>
        /// Maps a full receipt, attaching warranties and documents to each line. Dates are
        /// formatted with the "g" pattern, which is the short date and short time of the current
        /// culture.
        /// </summary>
        public static ReceiptModel ToModel(this ReceiptDto dto, IProductImageService productImageService, IEnumerable<DocumentModel> documents, int marketId)
        {
            var model = new ReceiptModel
            {
                Title = $"{AppResources.ReceiptView_Title} - {(dto.PurchaseDateTime).ToString("g")}",
                ReceiptId = dto.ReceiptId,
                ReceiptNumber = dto.Barcode?.Value,
                PurchaseDateTime = dto.PurchaseDateTime.ToString("g"),
                TotalAmount = $"{dto.GrandTotal?.Value} {dto.GrandTotal?.Currency}",
                TotalVat = $"{dto.GrandTotal?.Vat} {dto.GrandTotal?.Currency}",
                MerchantName = dto.Merchant.Name.ToLower() == "brasavia" ? dto.Merchant.City : dto.Merchant.Name,
                BarcodeUrl = productImageService.GetBarcodeUrl(dto.Barcode?.Value, 600, 90),
                ReceiptLines = dto.ReceiptLines.Select(l =>
                {
                    var line = new ReceiptLineModel
                    {
                        Name = l.Name,
                        ItemNumber = l.ItemNumber,
                        Quantity = l.Amount,
                        ItemPrice = l.ItemPrice.Value,
                        TotalPrice = l.TotalPrice.Value,
                        TotalVat = l.TotalPrice.Vat,
                        Warranties = dto.Warranties?
                            .Where(w => w.ArticleId == l.ItemNumber && w.MarketId == marketId && w.Warranty > 1)
                            .Select(w => new WarrantyModel
                            {
                                ArticleId = w.ArticleId,
                                Warranty = w.Warranty,
                                Badge = BadgeHelper.GetWarrantyBadge(w.Warranty)
                            })
                            .ToList() ?? Enumerable.Empty<WarrantyModel>(),
                        Documents = documents.Where(d => d.ArticleId == l.ItemNumber),
                    };

                    return line;
                })
                .ToList(),
            };

            return model;
        }

        /// <summary>
        /// Maps one article. imageSize only controls MainImageUrl, while the large and xlarge URLs
        /// are always fixed sizes. stockInfo, when given, becomes the only stock entry.
        /// </summary>
        public static ArticleModel ToModel(this ArticleDto article, string languageCode, int marketId, string imageSize, IProductImageService productImageService, ArticleStockModel stockInfo = null)
        {
            var model = new ArticleModel
            {
                ArticleId = article.ArticleId,
                ArticleIdFormatted = GetFormattedArticleId(article.ArticleId),
                ProductId = article.ProductId,
                Name = article.Name,
                Warranty = article.Warranty.GetValueOrDefault(),
                IsPriceReduced = article.IsPriceReduced,
                MainImageUrl = productImageService.GetArticleImageUrl(article.ArticleId, marketId, imageSize),
                MainImageLargeUrl = productImageService.GetArticleImageUrl(article.ArticleId, marketId, "large"),
                MainImageXLargeUrl = productImageService.GetArticleImageUrl(article.ArticleId, marketId, "xlarge"),
                Price = article.Price,
                Badges = BadgeHelper.CreateBadgeModels(article, languageCode, marketId: marketId, energyDeclarationImageUrl: productImageService.GetEnergyDeclarationImageUrl(article.ArticleId, marketId, "large")),
                ChemicalClassification = ChemicalClassificationHelper.CreateChemicalClassificationModel(article),
                Description = article.Description,
                Discounts = article.Discounts
                .Select(d => new DiscountModel
                {
                    Name = d.Name,
                    Description = d.Description,
                    Quantity = d.Quantity,
                    ArticleId = d.ArticleId,
                    DiscountId = d.DiscountId,
                    Price = d.Price
                }).ToList(),
                Grouping = article.Grouping,
                IsAccessory = article.IsAccessory.GetValueOrDefault(false),
                IsMultiPrice = article.IsMultiPrice,
                PreviousPrice = article.PreviousPrice,
                Properties = article.Properties,
                Models = article.Models,
                RankingScore = article.RankingScore,
                IsTested = article.Tested.GetValueOrDefault(false),
                AllStoresStockInfo = stockInfo == null ? new List<ArticleStockModel>() : new List<ArticleStockModel> { stockInfo },
                WebsiteUrl = GetArticleWebsiteUrl(article.ArticleId, marketId, languageCode),
                Services = article.Services != null ? article.Services.Select(s => new ServiceModel
                {
                    ServiceId = s.ServiceId,
                    Name = s.Name,
                    Description = s.Description,
                    Price = s.Price,
                    PriceExVAT = s.PriceExVAT,
                    VAT = s.VAT,
                    AffectsPickupTime = s.AffectsPickupTime,
                    ServiceCanBeCombined = s.ServiceCanBeCombined,
                }).ToList() : new List<ServiceModel>(),
                IsAssemblyRequiredByPersonnel = article.IsAssemblyRequiredByPersonnel,
                HasMaxQuantity = article.HasMaxQuantity,
                MaxQuantity = article.MaxQuantity,
                Weight = article.Weight,
                NotToBeSoldInWebShop = article.NotToBeSoldInWebShop.GetValueOrDefault(),
                News = article.News,
            };

            return model;
        }

        /// <summary>
        /// Maps stock for one product in one store. QuantityFormatted is computed from quantity and
        /// indicator by StockInfoFormatter. Shelf data is optional, and without it LocationInStore
        /// is null.
        /// </summary>
        public static ProductStockModel ToModel(this ProductStockDto s, ProductShelfLocationDto shelf = null)
        {
            var stock = new ProductStockModel
            {
                ProductId = s.ProductId,
                StoreId = s.StoreId,
                Quantity = s.Quantity,
                QuantityIndicator = s.QuantityIndicator,
                QuantityFormatted = StockInfoFormatter.FormatStockInfo(s.Quantity, s.QuantityIndicator),
                RestockEta = s.RestockEta,
                CentralRestockEta = s.CentralRestockEta,
                IsComingSoon = s.IsComingSoon,
                LocationInStore = shelf?.Location,
            };

            return stock;
        }

        /// <summary>
        /// Same as the product stock mapper but keyed by article, and the shelf also supplies the
        /// store Area.
        /// </summary>
        public static ArticleStockModel ToModel(this ArticleStockDto s, ArticleShelfLocationDto shelf = null)
        {
            var stock = new ArticleStockModel
            {
                ArticleId = s.ArticleId,
                StoreId = s.StoreId,
                Quantity = s.Quantity,
                QuantityIndicator = s.QuantityIndicator,
                QuantityFormatted = StockInfoFormatter.FormatStockInfo(s.Quantity, s.QuantityIndicator),
                RestockEta = s.RestockEta,
                CentralRestockEta = s.CentralRestockEta,
                IsComingSoon = s.IsComingSoon,
                LocationInStore = shelf?.Location,
                Area = shelf?.Area,
            };

            return stock;
        }

        /// <summary>
        /// Maps store data from the store service, including parsed coordinates and opening hours.
        /// </summary>
        public static StoreModel ToModel(this StoreDto s)
        {
            // Coordinates are read from a "latitude,longitude" text. Each part is parsed by
            // StoreHelper, and only the first two parts are used. Text without a comma, or null,
            // gives (0, 0) from the zeroed array. Text ending in a comma yields fewer than two
            // parts after parsing only if Split drops them, which it does not, so two parts are
            // always read.
            var gpsLocation = s.GPSDecimal != null && s.GPSDecimal.Contains(',') ? s.GPSDecimal.Split(',').Select(StoreHelper.ParseGpsCoordinates).ToArray() : new double[2];

            var model = new StoreModel
            {
                Id = s.StoreId,
                MarketId = s.MarketId,
                Name = s.Name,
                Address = s.Address,
                GpsLocation = (gpsLocation[0], gpsLocation[1]),
                HasCafe = s.HasCafe,
                HasPayAndCollect = s.HasPayAndCollect,
                HasPayAndCollectDriveIn = s.HasPayAndCollectDriveIn,
                HasSelfCheckout = s.HasSelfCheckout,
                OpeningHoursToday = s.TodaysOpeningHoursFriendly ?? StoreHelper.CreateStoreOpeningHoursToday(s),
                OpeningHours = StoreHelper.CreateStoreOpeningHoursFrom(s),
                Phone = s.Phone,
                Email = s.Email,
                WebsiteUrl = s.WebsiteUrl,
            };

            return model;
        }

        /// <summary>
        /// Maps a store from the content service. It parses coordinates and builds hours the same
        /// way, and adds images, café details and a description.
        /// </summary>
        public static StoreModel ToModel(this AppContentStoreDto s)
        {
            var gpsLocation = s.GPSDecimal != null && s.GPSDecimal.Contains(',') ? s.GPSDecimal.Split(',').Select(StoreHelper.ParseGpsCoordinates).ToArray() : new double[2];

            var model = new StoreModel
            {
                Id = s.StoreId,
                MarketId = s.MarketId,
                Name = s.Name,
                Address = s.Address,
                GpsLocation = (gpsLocation[0], gpsLocation[1]),
                HasCafe = s.HasCafe,
                HasPayAndCollect = s.HasPayAndCollect,
                HasPayAndCollectDriveIn = s.HasPayAndCollectDriveIn,
                HasSelfCheckout = s.HasSelfCheckout,
                OpeningHoursToday = s.TodaysOpeningHoursFriendly ?? StoreHelper.CreateStoreOpeningHoursToday(s),
                OpeningHours = StoreHelper.CreateStoreOpeningHoursFrom(s),
                Image = s.Image,
                Description = s.AppDescription ?? s.WebDescription,
                InspirationImages = s.InspirationImages,
                CafeIntro = s.CafeIntro,
                CafeImages = s.CafeImages,
                Phone = s.Phone,
                Email = s.Email,
            };

            return model;
        }

        /// <summary>
        /// Maps a wish list. Items are read without a null check, so the DTO must carry a list.
        /// </summary>
        public static WishListModel ToModel(this WishListDto dto)
        {
            var model = new WishListModel
            {
                ListId = dto.ListId,
                Name = dto.Name,
                Items = dto.Items.Select(y => new WishListItemModel
                {
                    ArticleId = y.ArticleId,
                    Quantity = y.Quantity,
                }).ToList(),
            };

            return model;
        }

        public static SearchCategoryModel ToModel(this SearchCategory dto)
        {
            var model = new SearchCategoryModel
            {
                Id = dto.Id,
                Name = dto.Name,
                ParentId = dto.ParentId,
                ParentName = dto.ParentName,
            };

            return model;
        }

        /// <summary>
        /// Copies home-screen content for one market and language.
        /// </summary>
        public static AppContentModel ToModel(this AppContentDto dto)
        {
            var model = new AppContentModel
            {
                StartDate = dto.StartDate,
                MarketId = dto.MarketId,
                LanguageId = dto.LanguageId,
                HomeBackgroundUrl = dto.HomeBackgroundUrl,
                HomeWelcomeText = dto.HomeWelcomeText,
                HomeWelcomeTextLoggedIn = dto.HomeWelcomeTextLoggedIn,
            };

            return model;
        }

        public static EstimatedPickupTimeModel ToModel(this EstimatedPickupTimeDto dto)
        {
            var model = new EstimatedPickupTimeModel
            {
                PickupTimeRaw = dto.PickupTimeRaw,
                FriendlyPickupDate = dto.FriendlyPickupDate,
                FriendlyPickupTime = dto.FriendlyPickupTime,
                FriendlyPickupDayAndDate = dto.FriendlyPickupDayAndDate,
                IsCloseToClosingTime = dto.IsCloseToClosingTime,
            };

            return model;
        }

        /// <summary>
        /// Maps an order and its children. marketId and the image service are used only to build
        /// the line images. The model's own MarketId comes from the DTO.
        /// </summary>
        public static OrderModel ToModel(this OrderDto dto, int marketId, IProductImageService productImageService)
        {
            var model = new OrderModel
            {
                Id = dto.Id,
                Token = dto.Token,
                DeliveryChangeToken = dto.DeliveryChangeToken,
                MarketId = dto.MarketId,
                Status = dto.Status,
                CreatedDate = dto.CreatedDate,
                CreatedDateFriendly = dto.CreatedDateFriendly,
                Delivery = ToModel(dto.Delivery),
                Payment = ToModel(dto.Payment),
                PreferredLanguage = dto.PreferredLanguage,
                StoreboxReceiptId = dto.StoreboxReceiptId,
                CanCancel = dto.CanCancel,
                HasArticleToBeAssembledByStorePersonnel = dto.HasArticleToBeAssembledByStorePersonnel,
                OrderTotals = ToModel(dto.OrderTotals),
                OrderLines = dto.OrderLines?.Select(x => ToModel(x, marketId, productImageService)).ToList() ?? new List<Service.Customer.OrderLineModel>(),
                OrderHistory = dto.OrderHistory?.Select(x => ToModel(x)).ToList() ?? new List<FriendlyOrderHistoryModel>(),
            };

            return model;
        }

        /// <summary>
        /// Copies delivery and pickup-person details. The customer and pickup contact fields are
        /// kept separate and may differ when HasOtherPickupPerson is set.
        /// </summary>
        public static Service.Customer.DeliveryModel ToModel(this Service.Customer.DeliveryDto dto)
        {
            var model = new Service.Customer.DeliveryModel
            {
                StoreId = dto.StoreId,
                StoreName = dto.StoreName,
                DeliveryType = dto.DeliveryType,
                PreliminaryDeliveryDate = dto.PreliminaryDeliveryDate,
                CustomerName = dto.CustomerName,
                CustomerPhone = dto.CustomerPhone,
                CustomerEmail = dto.CustomerEmail,
                HasOtherPickupPerson = dto.HasOtherPickupPerson,
                PickupName = dto.PickupName,
                PickupPhone = dto.PickupPhone,
                PickupEmail = dto.PickupEmail,
                PreliminaryPickupTime = dto.PreliminaryPickupTime,
                PreliminaryPickupDayAndDate = dto.PreliminaryPickupDayAndDate,
            };

            return model;
        }

        /// <summary>
        /// The only mapper here that tolerates a null receiver: a null dto gives a model with an
        /// empty PaymentParts list.
        /// </summary>
        public static PaymentModel ToModel(this PaymentDto dto)
        {
            var model = new PaymentModel
            {
                PaymentParts = dto?.PaymentParts?.Select(x => ToModel(x)).ToList() ?? new List<PaymentPartModel>(),
            };

            return model;
        }

        public static PaymentPartModel ToModel(this PaymentPartDto dto)
        {
            var model = new PaymentPartModel
            {
                PaymentMethod = dto.PaymentMethod,
            };

            return model;
        }

        public static OrderTotalsModel ToModel(this OrderTotalsDto dto)
        {
            var model = new OrderTotalsModel
            {
                TotalAmountItems = dto.TotalAmountItems,
                TotalAmountServices = dto.TotalAmountServices,
                TotalDiscountedAmount = dto.TotalDiscountedAmount,
                TotalVAT = dto.TotalVAT,
                TotalToPayExVAT = dto.TotalToPayExVAT,
                TotalToPay = dto.TotalToPay,
                TotalToPayExlServices = dto.TotalToPayExlServices,
            };

            return model;
        }

        /// <summary>
        /// Maps a customer order line. The small and xlarge images are resolved per article for the
        /// given market. Selected services are mapped, and a missing list gives an empty list.
        /// </summary>
        public static Service.Customer.OrderLineModel ToModel(this Service.Customer.OrderLineDto dto, int marketId, IProductImageService productImageService)
        {
            var model = new Service.Customer.OrderLineModel
            {
                MainImageUrl = productImageService.GetArticleImageUrl(dto.ArticleId, marketId, "small"),
                MainImageXLargeUrl = productImageService.GetArticleImageUrl(dto.ArticleId, marketId, "xlarge"),
                ArticleId = dto.ArticleId,
                ArticleIdFormatted = GetFormattedArticleId(dto.ArticleId),
                Name = dto.Name,
                Quantity = dto.Quantity,
                QuantityDelivered = dto.QuantityDelivered,
                QuantityUnit = dto.QuantityUnit,
                Price = dto.Price,
                TotalPrice = dto.TotalPrice,
                BasePrice = dto.BasePrice,
                DiscountAmount = dto.DiscountAmount,
                IsMyBrasaviaDiscount = dto.IsMyBrasaviaDiscount,
                PartlyDeliverable = dto.PartlyDeliverable,
                RelatedArticleId = dto.RelatedArticleId,
                SelectedServices = dto.SelectedServices?.Select(x => ToModel(x)).ToList() ?? new List<ServiceLineModel>(),
            };

            return model;
        }

        public static ServiceLineModel ToModel(this ServiceLine dto)
        {
            var model = new ServiceLineModel
            {
                ServiceId = dto.ServiceId,
                Name = dto.Name,
                Quantity = dto.Quantity,
                QuantityDelivered = dto.QuantityDelivered,
                Price = dto.Price,
                TotalPrice = dto.TotalPrice,
                PartlyDeliverable = dto.PartlyDeliverable,
            };

            return model;
        }

        public static FriendlyOrderHistoryModel ToModel(this FriendlyOrderHistoryDto dto)
        {
            var model = new FriendlyOrderHistoryModel
            {
                Day = dto.Day,
                DayDateMonth = dto.DayDateMonth,
                HourMinute = dto.HourMinute,
                YearMonthDate = dto.YearMonthDate,
                OrderId = dto.OrderId,
                Status = dto.Status,
                ChangeDate = dto.ChangeDate,
            };

            return model;
        }

        /// <summary>
        /// Copies checkout configuration for the client, such as URLs and currency and phone codes.
        /// </summary>
        public static ConfigurationModel ToModel(this ClientConfigurationResponseDto dto)
        {
            var model = new ConfigurationModel
            {
                RequiresZipCode = dto.RequiresZipCode,
                TrackOrderUrl = dto.TrackOrderUrl,
                MyOrderDetailsUrl = dto.MyOrderDetailsUrl,
                DeliveryTermsUrl = dto.DeliveryTermsUrl,
                PhoneCountryCode = dto.PhoneCountryCode,
                CurrencyCode = dto.CurrencyCode,
                MarketShortName = dto.MarketShortName,
            };

            return model;
        }

        /// <summary>
        /// Maps the delivery options response. DeliveryGroups is left as a deferred Select, so each
        /// enumeration builds new group models.
        /// </summary>
        public static Service.Checkout.DeliveryModel ToModel(this ClientDeliveryResponseDto dto)
        {
            var model = new Service.Checkout.DeliveryModel
            {
                OrderTotalWeightInKG = dto.OrderTotalWeightInKG,
                DeliveryGroups = dto.DeliveryGroups?.Select(x => x.ToModel()) ?? new List<DeliveryGroupModel>(),
            };

            return model;
        }

        /// <summary>
        /// A missing option list becomes an empty list. Otherwise options stay deferred, as above.
        /// </summary>
        public static DeliveryGroupModel ToModel(this DeliveryGroupDto dto)
        {
            var model = new DeliveryGroupModel
            {
                Identifier = dto.Identifier,
                IsEnabled = dto.IsEnabled,
                IsComingSoon = dto.IsComingSoon,
                DeliveryOptions = dto.DeliveryOptions?.Select(x => x.ToModel()) ?? new List<DeliveryOptionModel>(),
            };

            return model;
        }

        /// <summary>
        /// Maps one delivery option. DeliverySpecificModules is materialized with ToList, while
        /// PickupPoints and ViolatingArticles stay deferred. A missing Limitation stays null.
        /// </summary>
        public static DeliveryOptionModel ToModel(this DeliveryOptionDto dto)
        {
            var model = new DeliveryOptionModel
            {
                Identifier = dto.Identifier,
                Key = dto.Key,
                Provider = dto.Provider,
                DeliveryType = dto.DeliveryType,
                Modules = dto.Modules,
                DeliverySpecificModules = dto.DeliverySpecificModules?.Select(x => x.ToModel()).ToList() ?? new List<DeliverySpecificModuleModel>(),
                DisplayName = dto.DisplayName,
                Description = dto.Description,
                PriceWithVAT = dto.PriceWithVAT,
                PriceWithoutVAT = dto.PriceWithoutVAT,
                Vat = dto.Vat,
                CutOffTime = dto.CutOffTime,
                ExpectedDeliveryDate = dto.ExpectedDeliveryDate,
                FriendlyExpectedDeliveryDate = dto.FriendlyExpectedDeliveryDate,
                FriendlyExpectedDeliveryTime = dto.FriendlyExpectedDeliveryTime,
                HasPickupPoint = dto.HasPickupPoint,
                MaxWeight = dto.MaxWeight,
                PickupPoints = dto.PickupPoints?.Select(x => x.ToModel()) ?? new List<PickupPointModel>(),
                Violations = dto.Violations,
                ViolatingArticles = dto.ViolatingArticles?.Select(x => x.ToModel()) ?? new List<ViolatingArticleModel>(),
                Warnings = dto.Warnings,
                ValidateOnSelection = dto.ValidateOnSelection,
                RefetchOnCartChange = dto.RefetchOnCartChange,
                Limitation = dto.Limitation?.ToModel() ?? null,
            };

            return model;
        }

        public static LimitationModel ToModel(this LimitationDto dto)
        {
            var model = new LimitationModel
            {
                Blocked = dto.Blocked,
                Cost = dto.Cost,
            };

            return model;
        }

        public static PickupPointModel ToModel(this PickupPointDto dto)
        {
            var model = new PickupPointModel
            {
                PickupPointId = dto.PickupPointId,
                PickupType = dto.PickupType,
                Name = dto.Name,
                StreetAddress = dto.StreetAddress,
                PostalCode = dto.PostalCode,
                City = dto.City,
                Country = dto.Country,
                Latitude = dto.Latitude,
                Longitude = dto.Longitude,
            };

            return model;
        }

        public static ViolatingArticleModel ToModel(this ViolatingArticleDto dto)
        {
            var model = new ViolatingArticleModel
            {
                ArticleId = dto.ArticleId,
                Violations = dto.Violations,
            };

            return model;
        }

        public static DeliverySpecificModuleModel ToModel(this DeliverySpecificModuleDto dto)
        {
            var model = new DeliverySpecificModuleModel
            {
                Module = dto.Module,
                DataKeys = dto.DataKeys,
                Data = dto.Data,
            };

            return model;
        }

        /// <summary>
        /// Maps checkout validation. Missing error or valid-line lists become empty lists, and both
        /// remain deferred queries.
        /// </summary>
        public static ValidationModel ToModel(this ClientValidateResponseDto dto)
        {
            var model = new ValidationModel
            {
                ValidationErrors = dto.ValidationErrors?.Select(x => x.ToModel()) ?? new List<ValidationErrorModel>(),
                ValidOrderLines = dto.ValidOrderLines?.Select(x => x.ToModel()) ?? new List<Service.Checkout.OrderLineModel>(),
            };

            return model;
        }

        public static ValidationErrorModel ToModel(this ValidationErrorDto dto)
        {
            var model = new ValidationErrorModel
            {
                ArticleId = dto.ArticleId,
                Error = dto.Error,
                Intel = dto.Intel,
                Item = dto.Item.ToModel(),
            };

            return model;
        }

        /// <summary>
        /// Maps a checkout order line. The qualified names keep it apart from the customer
        /// order-line types above.
        /// </summary>
        public static Service.Checkout.OrderLineModel ToModel(this Service.Checkout.OrderLineDto dto)
        {
            var model = new Service.Checkout.OrderLineModel
            {
                ArticleId = dto.ArticleId,
                Quantity = dto.Quantity,
                SelectedServices = dto.SelectedServices?.Select(x => x.ToModel()) ?? new List<ServiceItemModel>(),
            };

            return model;
        }

        /// <summary>
        /// Builds the service item through its constructor from id and quantity only.
        /// </summary>
        public static ServiceItemModel ToModel(this Service.Checkout.ServiceDto dto)
        {
            return new ServiceItemModel(dto.ServiceId, dto.Quantity);
        }

        /// <summary>
        /// NewCheckoutData is mapped without a null check.
        /// </summary>
        public static NewCheckoutResponseModel ToModel(this NewCheckoutResponseDto dto)
        {
            var model = new NewCheckoutResponseModel
            {
                NewCheckoutData = dto.NewCheckoutData.ToModel(),
            };

            return model;
        }

        /// <summary>
        /// Copies the data needed to show the payment step: order id and token, the HTML, iframe
        /// and script, and the base URLs of the checkout app and API.
        /// </summary>
        public static NewCheckoutModel ToModel(this NewCheckoutDto dto)
        {
            var model = new NewCheckoutModel
            {
                OrderId = dto.OrderId,
                Token = dto.Token,
                CheckoutHtml = dto.CheckoutHtml,
                Iframe = dto.Iframe,
                Script = dto.Script,
                PaymentProvider = dto.PaymentProvider,
                CheckoutWebAppBaseUrl = dto.CheckoutWebAppBaseUrl,
                CheckoutWebApiBaseUrl = dto.CheckoutWebApiBaseUrl,
                MerchantConfirmationUrl = dto.MerchantConfirmationUrl,
                HtmlUrls = dto.HtmlUrls,
            };

            return model;
        }

        /// <summary>
        /// Copies the finalize result. IsAlreadyFinalized tells callers the order had been
        /// finalized before this call.
        /// </summary>
        public static FinalizeModel ToModel(this ClientFinalizeCheckoutResponseDto dto)
        {
            var model = new FinalizeModel
            {
                OrderId = dto.OrderId,
                MarketId = dto.MarketId,
                LanguageId = dto.LanguageId,
                DeliveryType = dto.DeliveryType,
                TrackOrderUrl = dto.TrackOrderUrl,
                MyOrderDetailsUrl = dto.MyOrderDetailsUrl,
                DeliveryTermsUrl = dto.DeliveryTermsUrl,
                IsAlreadyFinalized = dto.IsAlreadyFinalized,
            };

            return model;
        }

        /// <summary>
        /// Copies document metadata. ArticleId is left unset here, and the overload below fills it.
        /// </summary>
        public static DocumentModel ToModel(this EntityDocumentDto dto)
        {
            var model = new DocumentModel
            {
                DocTypeName = dto.DocTypeName,
                CanonicalName = dto.CanonicalName,
                FileName = dto.FileName,
                Description = dto.Description,
                Meta = dto.Meta,
                OrderValue = dto.OrderValue,
            };

            return model;
        }

        /// <summary>
        /// Tags the document with the article it belongs to. ReceiptModel lines later match on this
        /// value.
        /// </summary>
        public static DocumentModel ToModel(this EntityDocumentDto dto, string articleId)
        {
            var model = dto.ToModel();
            model.ArticleId = articleId;
            return model;
        }

        public static CartLimitationModel ToModel(this CartLimitationDto dto)
        {
            var model = new CartLimitationModel
            {
                Identifier = dto.Identifier,
                Text = dto.Text,
                ReadMoreUrl = dto.ReadMoreUrl,
            };

            return model;
        }

        /// <summary>
        /// Limitations is left as a deferred Select and read without a null check.
        /// </summary>
        public static AppLimitationsModel ToModel(this AppLimitationsDto dto)
        {
            var model = new AppLimitationsModel
            {
                Limitations = dto.Limitations.Select(x => x.ToModel()),
            };

            return model;
        }

        public static AppLimitationModel ToModel(this AppLimitationDto dto)
        {
            var model = new AppLimitationModel
            {
                Identifier = dto.Identifier,
                IsWarning = dto.IsWarning,
                IsBlocked = dto.IsBlocked,
                FriendlyText = dto.FriendlyText,
                FriendlyTitle = dto.FriendlyTitle,
                MinimumVersion = dto.MinimumVersion,
            };

            return model;
        }

        /// <summary>
        /// Builds a product link as the market's web host followed by the segments
        /// "redirect/productrelative", the market id, the language code and the product id,
        /// appended in that order with Flurl.
        /// </summary>
        private static string GetProductWebsiteUrl(int productId, int marketId, string languageCode) => GetBaseWebsiteUrl(marketId).AppendPathSegments($"redirect/productrelative", marketId, languageCode, productId);

        /// <summary>
        /// Same shape as the product link, but it uses "redirect/articlerelative" and the article
        /// id.
        /// </summary>
        private static string GetArticleWebsiteUrl(string articleId, int marketId, string languageCode) => GetBaseWebsiteUrl(marketId).AppendPathSegments($"redirect/articlerelative", marketId, languageCode, articleId);

        /// <summary>
        /// Market ids 1 to 4 each choose their own default host, and any other id falls back to the
        /// same host as id 1. The default is handed to a helper that returns the final host for the
        /// "web" key.
        /// </summary>
        private static string GetBaseWebsiteUrl(int marketId) => BrasaviaApiHelper.GetHostUrl("web", marketId switch
        {
            1 => "https://www.brasavia.se",
            2 => "https://www.brasavia.no",
            3 => "https://www.brasavia.fi",
            4 => "https://www.brasavia.dk",
            _ => "https://www.brasavia.se",
        });
    }
}
