/*
 * Turns licence plates and variant ids into car, category and product data for the app by querying
 * two JSON APIs, building each URL with Flurl and fetching it through a cached GET helper.
 * Manufacturer, model-series and variant lists are fetched one level at a time, each keyed by ids
 * from the level above, and flagged as first or last item for list display. Category and product
 * lookups share a private path: GetLorderen2Categories loads the tree for the car in a
 * LorderenContext, GetNewRoot finds the chosen category in it, and GetProductIdsFromLorderen2Tree
 * collects the product nodes below it. Each product is then fetched from the find API and joined
 * with model and article attributes. Public methods log any exception through the error logger and
 * rethrow it.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car.Find;
using Flurl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Brasavia.Mobile.App.Business.Common.Helpers.BrasaviaApiHelper;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    /// <summary>
    /// Looks cars up by plate or by variant id and maps the lorderen and find API answers into app
    /// models. Every call goes through GetCachedJsonAsync with CacheDuration.Default, so repeated
    /// lookups within that time reuse the cached answer.
    /// </summary>
    public class LorderenService : ILorderenService
    {
        /// <summary>
        /// Receives every exception caught by the public methods and by GetLorderenModelAttributes
        /// before it is rethrown.
        /// </summary>
        private readonly IErrorLoggerService _logger;
        /// <summary>
        /// Passed to every GetCachedJsonAsync call together with CacheDuration.Default.
        /// </summary>
        private readonly ILocalMachineCache _cache;

        /// <summary>
        /// Used only for the per-product document requests in GetLorderenProducts.
        /// </summary>
        private readonly string _findApiBaseUrl;
        /// <summary>
        /// Base for every other request: manufacturers, model series, variants, vehicle
        /// information, categories and article mappings.
        /// </summary>
        private readonly string _lorderen2ApiBaseUrl;

        public LorderenService(
            IErrorLoggerService logger,
            ILocalMachineCache cache) : base()
        {
            _logger = logger;
            _cache = cache;

            // The base URLs are taken from BrasaviaApiHelper constants when the service is
            // constructed, not per call.
            _findApiBaseUrl = FIND_API_BASE_URL;
            _lorderen2ApiBaseUrl = LORDEREN2_API_BASE_URL;
        }

        #region Lorderen

        #region Get Manufacturers

        public async Task<IEnumerable<LorderenManufacturerDto>> GetManufacturersAsync(
            int marketId,
            string languageCode,
            CancellationToken cancellationToken)
        {
            try
            {
                // Every lorderen call sends the language code in upper case, while the find API and
                // the shop link use lower case or the code as given. languageCode must not be
                // null, because ToUpper is called on it.
                var manufacturers = await _lorderen2ApiBaseUrl
                    .AppendPathSegments("Manufacturers")
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<List<Lorderen2ManufacturerDTO>>(
                        _cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(false);

                // The result is a lazy projection over the fetched list, evaluated when the caller
                // enumerates it. Each element compares its index with the list count, so with
                // three manufacturers index 0 gets IsFirstItem and index 2 gets IsLastItem, and
                // with one manufacturer both flags are true on the same item. CommonBrand is
                // always false here.
                return manufacturers
                    .Select((x, index) => new LorderenManufacturerDto
                    {
                        ManufacturerId = x.ExternalId,
                        Name = x.Name,
                        CommonBrand = false,
                        IsFirstItem = index == 0,
                        IsLastItem = index == manufacturers.Count() - 1
                    });
            }
            catch (Exception exc)
            {
                // throw without an argument keeps the original exception and its stack trace for
                // the caller after logging.
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion

        #region Get ModelModels

        public async Task<IEnumerable<LorderenManufacturerModelModel>> GetManufacturerModelsAsync(
            int manufacturerId,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken)
        {
            try
            {
                // Requests the same Manufacturers/{id}/ModelSeries URL that
                // GetManufacturerTypesAsync uses for its first request.
                var _models = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "Manufacturers", manufacturerId, "ModelSeries" })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<List<Lorderen2ModelsDTO>>(
                        _cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(false);


                // The display name joins the series name with its production years. A series named
                // "X" running from 2008 to 2012 becomes "X 2008-2012". Only the Year of
                // ProductionStart and ProductionEnd is used, and CarIds is left empty.
                return _models
                    .Select((model, index) =>
                {
                    var yearFrom = model.ProductionStart.Year;
                    var yearTo = model.ProductionEnd.Year;
                    return new LorderenManufacturerModelModel
                    {
                        ModelId = model.ExternalId,
                        Name = $"{model.Name} {yearFrom}-{yearTo}",
                        CarIds = Enumerable.Empty<int>(),
                        IsFirstItem = index == 0,
                        IsLastItem = index == _models.Count() - 1
                    };
                });
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion

        #region Get ModelTypes

        /// <summary>
        /// Needs two requests because variants carry no years of their own. The model series list
        /// supplies the selected series' production years, and those years are copied onto every
        /// variant of that series.
        /// </summary>
        public async Task<IEnumerable<LorderenManufacturerTypeModel>> GetManufacturerTypesAsync(
            int manufacturerId,
            int modelId,
            string languageCode,
            int marketId,
            CancellationToken cancellationToken)
        {
            try
            {
                var models = await _lorderen2ApiBaseUrl
                  .AppendPathSegments(new object[] { "Manufacturers", manufacturerId, "ModelSeries" })
                  .SetQueryParam("market", marketId)
                  .SetQueryParam("language", languageCode.ToUpper())
                  .GetCachedJsonAsync<List<Lorderen2ModelsDTO>>(
                      _cache, CacheDuration.Default, cancellationToken)
                  .ConfigureAwait(false);

                // If modelId is not among the returned series, selectedModel is null. Reading its
                // years below then throws, and the catch logs and rethrows that exception.
                var selectedModel = models
                    .Where(x => x.ExternalId == modelId)
                    .FirstOrDefault();

                var variants = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "Manufacturers", manufacturerId, "ModelSeries", modelId, "Variants" })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<List<Lorderen2VariantDTO>>(
                        _cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(false);

                var fromYear = selectedModel.ProductionStart.Year;
                var toYear = selectedModel.ProductionEnd.Year;
                // Unlike the other list methods, this one materialises the list with ToList. A
                // null VariantName becomes an empty string, and the first/last flags follow the
                // variant order returned by the API.
                return variants.Select((variant, index) => new LorderenManufacturerTypeModel()
                {
                    Name = variant.VariantName ?? string.Empty,
                    CarId = variant.VariantId,
                    YearOfConstructionFrom = fromYear,
                    YearOfConstructionTo = toYear,
                    IsFirstItem = index == 0,
                    IsLastItem = index == variants.Count() - 1
                }).ToList();
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion

        #region Get Get CategoryTree

        public async Task<IEnumerable<CategoryNodeModel>> GetLorderenCategories(
           LorderenContext lorderenContext,
           int marketId,
           string languageCode,
           CancellationToken cancellationToken)
        {
            try
            {

                var currentItem = await GetLorderen2Categories(lorderenContext, marketId, languageCode, cancellationToken);

                // Keeps only inner category nodes, sorted by name: those with at least one child
                // and no Articles. Nodes that carry Articles are the product nodes that
                // GetProductIdsFromLorderen2Tree collects. A null Children on the tree root makes
                // OrderBy throw.
                var chil = currentItem
                                .Children
                                .OrderBy(x => x.Name)
                                .Where(c => c.Children != null && c.Children.Any() && c.Articles == null);

                // Builds two levels only. Each kept node lists its direct children as
                // subcategories, unsorted and unfiltered, and anything deeper is dropped. Ids are
                // turned into strings, which is also the form GetLorderenProducts expects for
                // categoryId.
                var model = chil
                            .Select(c =>
                                new CategoryNodeModel
                                {
                                    CategoryId = c.Id.ToString(),
                                    CategoryName = c.Name,
                                    SubCategories = c.Children?.Select(s => new CategoryNodeModel
                                    {
                                        CategoryId = s.Id.ToString(),
                                        CategoryName = s.Name
                                    }) ?? Enumerable.Empty<CategoryNodeModel>()
                                }) ?? Enumerable.Empty<CategoryNodeModel>();

                return model;

            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion

        #region Get Categories

        public async Task<IEnumerable<LorderenProductModel>> GetLorderenProducts(
          LorderenContext lorderenContext,
          string categoryId,
          int marketId,
          int storeId,
          string languageCode,
          CancellationToken cancellationToken)
        {
            try
            {

                Lorderen2CategoryTreeDTO lorderen2Currentcategory = await GetLorderen2Categories(lorderenContext, marketId, languageCode, cancellationToken);
                // GetNewRoot returns null when categoryId is not in the tree.
                // GetProductIdsFromLorderen2Tree then reads Children on null and throws, and the
                // catch logs and rethrows that exception.
                var startCategory = GetNewRoot(lorderen2Currentcategory, categoryId);
                // Only descendants of the start node are collected; the start node's own Articles
                // are not checked.
                var products = GetProductIdsFromLorderen2Tree(startCategory);

                // Fetched once per call, and the same attribute list is attached to every product
                // returned.
                var modelAttributes = await GetLorderenModelAttributes(lorderenContext, marketId, languageCode, cancellationToken);

                var lorderenProducts = new List<LorderenProductModel>();
                // The product loop runs inside Task.Run and is awaited, so this method completes
                // without blocking its calling thread once every product has been fetched. Products
                // are fetched one after another, so their order in the result follows the category
                // tree order.
                var lorderenProductTask = Task.Run(async () =>
                {
                    // Each product costs a find API request, plus an article mapping request when
                    // a document is found. Awaiting them one after another keeps all writes to
                    // lorderenProducts on a single logical flow, and the list is read only after
                    // the task has finished.
                    for (int i = 0; i < products.Count; i++)
                    {
                        var product = products[i];

                        // The path is v1/web/products/{storeId}/{language in lower case}/{product
                        // id}.
                        var model = await _findApiBaseUrl
                            .AppendPathSegments("v1/web/products", storeId, languageCode.ToLower(), product.Id)
                            .GetCachedJsonAsync<FindProductResultDto>(_cache,
                                CacheDuration.Default,
                                cancellationToken)
                            .ConfigureAwait(false);

                        // The find answer may hold several documents, so the one whose Id matches
                        // the tree node is picked. A product without a matching document is
                        // skipped, so the result can be shorter than the product list.
                        var document = model.Documents.Where(x => x.Id == product.Id).FirstOrDefault();
                        if (document != null)
                        {
                            // The four image URLs differ only in their size segment and end with
                            // product id and market id. The host comes from GetHostUrl, with a
                            // fallback host given as the second argument. ArticleId falls back to
                            // the product id as a string when the node has no articles.
                            var image = new Business.Common.Service.Image.ImageModel
                            {
                                ArticleId = product.Articles.FirstOrDefault()?.Id ?? product.Id.ToString(),
                                SmallImageUrl = $"{BrasaviaApiHelper.GetHostUrl("productimages", "https://productimages.example")}/v1/Image/app/Product/small/{product.Id}/{marketId}",
                                MediumImageUrl = $"{BrasaviaApiHelper.GetHostUrl("productimages", "https://productimages.example")}/v1/Image/app/Product/medium/{product.Id}/{marketId}",
                                LargeImageUrl = $"{BrasaviaApiHelper.GetHostUrl("productimages", "https://productimages.example")}/v1/Image/app/Product/large/{product.Id}/{marketId}",
                                XLargeImageUrl = $"{BrasaviaApiHelper.GetHostUrl("productimages", "https://productimages.example")}/v1/Image/app/Product/xlarge/{product.Id}/{marketId}",
                                FileName = "productimage.jpg"
                            };


                            // FirstArticleChild from the find document is the article id used for
                            // the mapping lookup.
                            var articleAttributes = await GetLorderenArticleAttributes(lorderenContext, document.FirstArticleChild, marketId, languageCode, cancellationToken);

                            // MainImageUrl is the same as the medium image URL, and
                            // FirstArticleChildFormatted receives the unchanged FirstArticleChild
                            // value. ArticleCount falls back to 0 when ArticleData is null.
                            // WebsiteUrl uses languageCode exactly as given, unlike the upper- and
                            // lower-case forms used in the requests.
                            var rProduct = new LorderenProductModel
                            {
                                Id = product.Id,
                                Description = document.Description,
                                Title = document.Name,
                                Price = document.PriceRaw,
                                PreviousPrice = document.PreviousPriceRaw,
                                IsTested = document.IsTested,
                                IsPriceReduced = document.IsReducedPrice,
                                MainImageUrl = $"{BrasaviaApiHelper.GetHostUrl("productimages", "https://productimages.example")}/v1/Image/app/Product/medium/{product.Id}/{marketId}",
                                IsNew = document.IsNew,
                                IsSingleArticle = document.IsSingleArticle,
                                FirstArticleChild = document.FirstArticleChild,
                                FirstArticleChildFormatted = document.FirstArticleChild,
                                ArticleCount = document?.ArticleData?.Count() ?? 0,
                                IsPhasedOut = document.IsPhasedOut,
                                IsLorderenUniversal = document.IsLorderenUniversal,
                                CategoryName = document.CategoryName,
                                WebsiteUrl = $"{BrasaviaApiHelper.GetHostUrl("web", "https://webshop.example")}/redirect/productrelative/{marketId}/{languageCode}/{product.Id}",
                                Discounts = document.Discounts,
                                Images = new List<ImageModel> { image },
                                ArticleAttributes = articleAttributes,
                                ModelAttributes = modelAttributes
                            };
                            lorderenProducts.Add(rProduct);
                        }
                    }

                    return;
                });

                // Awaiting the task rethrows the original failure from the loop, which the catch
                // below logs and rethrows.
                await lorderenProductTask.ConfigureAwait(false);
                // The awaited task has filled the list by now, in category tree order minus the
                // skipped products.
                return lorderenProducts;
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion

        #region Get CarInfo

        public async Task<CarDto> GetCarInfoAsync(
            string licensePlate,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken)
        {
            try
            {
                var carInfo = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "VehicleInformation/LicensePlate", licensePlate })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<Lorderen2VehicleInformation>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);

                // Only a summary is built. The name is Manufacturer and ModelName joined by one
                // space, the year is turned into a string and CarIds is empty. The plate passed in
                // is stored as given, not as returned by the API.
                return new CarDto
                {
                    LicensePlateNbr = licensePlate,
                    ModelYear = carInfo.ModelYear.ToString(),
                    NameOfTheCar = carInfo.Manufacturer + " " + carInfo.ModelName,
                    CarIds = new int[] { }
                };
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion

        #region Get Extended CarInfo

        /// <summary>
        /// Chooses the request by the form of lorderenIdentity. Text that parses as an int, such as
        /// "12345", is treated as a variant id. Any other non-empty text, such as "ABC123", is
        /// treated as a licence plate, and the empty string throws. A plate made only of digits
        /// therefore takes the variant path.
        /// </summary>
        public async Task<ExtendedCarInfoModel> GetExtendedCarInfoAsync(
            string lorderenIdentity,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken)
        {
            try
            {
                Lorderen2VehicleInformation carInfo = new Lorderen2VehicleInformation();
                if (int.TryParse(lorderenIdentity, out int carId))
                {
                    carInfo = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "VehicleInformation/Variant", carId })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<Lorderen2VehicleInformation>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);
                }
                else if (lorderenIdentity != string.Empty)
                {
                    carInfo = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "VehicleInformation/LicensePlate", lorderenIdentity })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<Lorderen2VehicleInformation>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    throw new ArgumentNullException("No selected car id or license plate was found");
                }

                // Joins the engine codes with a comma and space, the same result as string.Join.
                // For ["A1", "B2", "C3"] the result is "A1, B2, C3", one code gives no separator,
                // and an empty list gives an empty string. MotorCodes must not be null.
                string motorCodes = string.Empty;
                for (int i = 0; i < carInfo.MotorCodes.Count; i++)
                {
                    motorCodes += carInfo.MotorCodes[i];
                    if (i < carInfo.MotorCodes.Count - 1)
                    {
                        motorCodes += ", ";
                    }
                }

                // The property rows are shown in array order. Both the month-and-year row and the
                // model-year row carry carInfo.ModelYear, and the cylinder and capacity numbers
                // are turned into strings.
                ExtendedCarInfoModel extendedCarInfoModel = new ExtendedCarInfoModel
                {
                    Brand = carInfo.Manufacturer,
                    NameOfTheCar = carInfo.ModelName,
                    MonthAndYearManufacturedFriendlyName = carInfo.ModelYear.ToString(),
                    Properties = new[] {
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_Brand, Value = carInfo.Manufacturer },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_Model, Value = carInfo.ModelName },
                            new ExtendedCarInfoPropertyModel {
                                Name = AppResources.CarInfo_MonthAndYearManufactured,
                                Value = carInfo.ModelYear.ToString()
                            },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_ModelYear, Value = carInfo.ModelYear.ToString() },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_ChassieNumber, Value = carInfo.VinNumber },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_FuelType, Value = carInfo.Fuel },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_Cylinder, Value = carInfo.Cylinders.ToString() },
                            new ExtendedCarInfoPropertyModel {
                                Name = AppResources.CarInfo_CylinderCapacityCcm,
                                Value = carInfo.CylinderVolumeCc.ToString()
                            },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_MotorType, Value = carInfo.Engine },
                            new ExtendedCarInfoPropertyModel { Name = AppResources.CarInfo_EngineCode, Value = motorCodes }
                        }
                };

                return extendedCarInfoModel;
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Uses the same plate-then-single-id rule as GetLorderen2Categories. Gives engine codes, VIN
        /// and model year for display under each product.
        /// </summary>
        private async Task<List<LorderenAttributeDto>> GetLorderenModelAttributes(
          LorderenContext lorderenContext,
          int marketId,
          string languageCode,
          CancellationToken cancellationToken)
        {
            try
            {
                Lorderen2VehicleInformation currentItem;
                if (lorderenContext.LicensePlate != null && lorderenContext.LicensePlate != string.Empty)
                {
                    currentItem = await _lorderen2ApiBaseUrl
                        .AppendPathSegments(new object[] { "VehicleInformation/LicensePlate", lorderenContext.LicensePlate })
                        .SetQueryParam("market", marketId)
                        .SetQueryParam("language", languageCode.ToUpper())
                        .GetCachedJsonAsync<Lorderen2VehicleInformation>(
                         _cache,
                         CacheDuration.Default,
                         cancellationToken).ConfigureAwait(false);
                }
                else if (lorderenContext?.Ids != null && lorderenContext?.Ids.Count() == 1)
                {
                    currentItem = await _lorderen2ApiBaseUrl
                        .AppendPathSegments(new object[] { "VehicleInformation/Variant", lorderenContext.Ids.First() })
                        .SetQueryParam("market", marketId)
                        .SetQueryParam("language", languageCode.ToUpper())
                        .GetCachedJsonAsync<Lorderen2VehicleInformation>(
                         _cache,
                         CacheDuration.Default,
                         cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    throw new ArgumentNullException("No selected car id or license plate was found");
                }

                // Builds the same comma-separated engine code string as in
                // GetExtendedCarInfoAsync.
                string motorCodes = string.Empty;
                for (int i = 0; i < currentItem.MotorCodes.Count; i++)
                {
                    motorCodes += currentItem.MotorCodes[i];
                    if (i < currentItem.MotorCodes.Count - 1)
                    {
                        motorCodes += ", ";
                    }
                }

                // Returns exactly three attributes in fixed order: engine codes, VIN and model
                // year.
                return new List<LorderenAttributeDto>
                {
                    new LorderenAttributeDto { Name = AppResources.CarInfo_EngineCode, Value = motorCodes },
                    new LorderenAttributeDto { Name = AppResources.CarInfo_ChassieNumber, Value = currentItem.VinNumber },
                    new LorderenAttributeDto { Name = AppResources.CarInfo_ModelYear, Value = currentItem.ModelYear.ToString() },
                };
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        /// <summary>
        /// Looks up how one article fits the car in the context, keyed by plate or by the single
        /// variant id under the same rule as GetLorderen2Categories. This method has no catch of
        /// its own, so its failures reach the catch in GetLorderenProducts.
        /// </summary>
        private async Task<List<LorderenAttributeDto>> GetLorderenArticleAttributes(
         LorderenContext lorderenContext,
         string articleId,
         int marketId,
         string languageCode,
         CancellationToken cancellationToken)
        {
            // Replaced in both lookup branches; the only other branch throws.
            List<Lorderen2ArticleMappingDTO> mappingResult = new List<Lorderen2ArticleMappingDTO>();

            if (lorderenContext.LicensePlate != null && lorderenContext.LicensePlate != string.Empty)
            {
                mappingResult = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "Mapping/LicensePlate", lorderenContext.LicensePlate, articleId })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<List<Lorderen2ArticleMappingDTO>>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);
            }
            else if (lorderenContext?.Ids != null && lorderenContext?.Ids.Count() == 1)
            {
                mappingResult = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "Mapping/Variant", lorderenContext?.Ids.First(), articleId })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<List<Lorderen2ArticleMappingDTO>>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);

            }
            else
            {
                throw new ArgumentNullException("No selected car id or license plate was found");
            }

            var lorderenAttribute = new List<LorderenAttributeDto>();

            // Flattens the mapping into display rows. Each linking entry adds a heading row with
            // an empty value, followed by its criteria as name/value rows. Two linking entries
            // with two and one criteria give five rows: heading, two criteria, heading, one
            // criterion.
            foreach (var attribute in mappingResult)
            {
                foreach (var mapItem in attribute.LinkingInformation)
                {
                    lorderenAttribute.Add(new LorderenAttributeDto { Name = mapItem.LinkingDescription, Value = "" });
                    lorderenAttribute.AddRange(mapItem.LinkageCriteria.Select(x => new LorderenAttributeDto { Name = x.Description, Value = x.Value }));
                }
            }

            return lorderenAttribute;
        }

        /// <summary>
        /// Chooses the lookup key. A non-empty licence plate wins over ids. Ids are used only when
        /// there is exactly one, because a category tree is asked for a single variant. Zero or
        /// several ids throw ArgumentNullException. lorderenContext itself must not be null, because
        /// LicensePlate is read before the null-conditional checks.
        /// </summary>
        private async Task<Lorderen2CategoryTreeDTO> GetLorderen2Categories(LorderenContext lorderenContext, int marketId, string languageCode, CancellationToken cancellationToken)
        {
            if (lorderenContext.LicensePlate != null && lorderenContext.LicensePlate != string.Empty)
            {

                var currentCategory = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "Categories/LicensePlate", lorderenContext.LicensePlate })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<Lorderen2CategoryTreeDTO>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);

                return currentCategory;
            }
            else if (lorderenContext?.Ids != null && lorderenContext?.Ids.Count() == 1)
            {

                // The null-conditional reads here follow the Count check above, so Ids holds
                // exactly one value and First takes it.
                var currentCategory = await _lorderen2ApiBaseUrl
                    .AppendPathSegments(new object[] { "Categories/Variant", lorderenContext?.Ids.First() })
                    .SetQueryParam("market", marketId)
                    .SetQueryParam("language", languageCode.ToUpper())
                    .GetCachedJsonAsync<Lorderen2CategoryTreeDTO>(
                     _cache,
                     CacheDuration.Default,
                     cancellationToken).ConfigureAwait(false);

                return currentCategory;
            }

            throw new ArgumentNullException("No selected car id or license plate was found");
        }

        /// <summary>
        /// Depth-first, pre-order search for the node whose Id, turned into a string, equals
        /// startCategoryId; with duplicate ids the first one found wins. With returnParent set, the
        /// parent of the matching node is returned instead. For a tree 1 → 2 → 5, searching "5"
        /// gives node 5, or node 2 with returnParent. curr must not be null.
        /// </summary>
        private Lorderen2CategoryTreeDTO GetNewRoot(Lorderen2CategoryTreeDTO curr, string startCategoryId, bool returnParent = false)
        {
            // A match on curr itself is returned even when returnParent is set, since this call
            // has no parent to give back. Comparison is by exact string, so "05" does not match id
            // 5.
            if (curr.Id.ToString() == startCategoryId)
            {
                return curr;
            }
            if (curr.Children == null)
            {
                return null;
            }

            foreach (var child in curr.Children)
            {
                if (child.Id.ToString() == startCategoryId)
                {
                    if (returnParent)
                    {
                        return curr;
                    }
                    return child;
                }
                var newRoot = GetNewRoot(child, startCategoryId, returnParent);
                if (newRoot != null)
                {
                    return newRoot;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects, depth-first, every descendant whose Articles is not null and does not search
        /// below such a node. Nodes without Articles are searched recursively. For a root with
        /// children A (articles) and B (no articles), where B has C and D with articles, the result
        /// is [A, C, D].
        /// </summary>
        private List<Lorderen2CategoryTreeDTO> GetProductIdsFromLorderen2Tree(Lorderen2CategoryTreeDTO curr)
        {
            var products = new List<Lorderen2CategoryTreeDTO>();

            // A leaf without Articles and a null Children contributes nothing, so an empty list is
            // returned rather than null.
            if (curr.Children != null)
            {
                foreach (var child in curr.Children)
                {
                    if (child.Articles != null)
                    {
                        products.Add(child);
                    }
                    else
                    {
                        products.AddRange(GetProductIdsFromLorderen2Tree(child));
                    }
                }
            }

            return products;
        }

        #endregion
    }
}
