/*
 * Vehicle-part lookups by market and language. Browsing by vehicle walks three calls in order,
 * since models need a manufacturer id and types need both manufacturer and model ids. Plate
 * lookups return either basic or extended car data.
 */
using Brasavia.Mobile.App.Features.Car.Find;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    /// <summary>
    /// Vehicle parts lookup by license plate or by manufacturer, then model, then type. The
    /// LorderenContext picks which categories and products come back.
    /// </summary>
    public interface ILorderenService
    {
        Task<CarDto> GetCarInfoAsync(string licensePlate, int marketId, string languageCode, CancellationToken cancellationToken);
        Task<ExtendedCarInfoModel> GetExtendedCarInfoAsync(string licensePlate, int marketId, string languageCode, CancellationToken cancellationToken);
        Task<IEnumerable<LorderenManufacturerDto>> GetManufacturersAsync(int marketId, string languageCode, CancellationToken cancellationToken);
        Task<IEnumerable<LorderenManufacturerModelModel>> GetManufacturerModelsAsync(int manufacturerId, int marketId, string languageCode, CancellationToken cancellationToken);
        /// <summary>
        /// languageCode comes before marketId here, the reverse of every other method in this
        /// interface, so positional callers must swap them.
        /// </summary>
        Task<IEnumerable<LorderenManufacturerTypeModel>> GetManufacturerTypesAsync(int manufacturerId, int modelId, string languageCode, int marketId, CancellationToken cancellationToken);
        Task<IEnumerable<CategoryNodeModel>> GetLorderenCategories(LorderenContext lorderenContext, int marketId, string languageCode, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the category call, products also take a storeId.
        /// </summary>
        Task<IEnumerable<LorderenProductModel>> GetLorderenProducts(LorderenContext lorderenContext, string categoryId, int marketId, int storeId, string languageCode, CancellationToken cancellationToken);
    }
}
