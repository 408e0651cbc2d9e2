/*
 * Declares the backend calls, one asynchronous method per operation. Each takes a request DTO or
 * no argument and returns a task of a response DTO or array. The groups cover barcode scans,
 * receipts and latest purchases, payments, stores, app settings, digital receipts, enabling push
 * notifications, bonus, coupons, campaigns and the month counts to load. These are the same
 * operations that IEpiServerService exposes as observables.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.Episerver
{
    public interface IEpiApiClient
    {
        // Barcode
        Task<ApiScanBarcodeDto> GetScanBarcode(ApiScanBarcodeRequestDto request);

        // Receipt
        Task<ApiReceiptDto> GetReceiptDetails(ApiGetReceiptRequestDto request);
        Task<List<ApiReceiptLatestPurchaseDto>> GetLatestPurchases(ApiLatestPurchaseRequestDto request);
        Task<ApiMyReceiptsDto> GetMyReceiptList(ApiMyReceiptsRequestDto request);

        // Payment
        Task<string[]> GetPaymentTypes();
        Task<ApiMyPaymentsDto> GetMyPaymentsList(ApiMyPaymentsRequestDto request);
        Task<ApiGetPaymentDetailsDto> GetPaymentDetails(ApiGetPaymentDetailsRequestDto request);

        // Stores
        Task<ApiStoreDto[]> GetStores();

        // App Settings
        Task<ApiMobileAppSettingsDto> GetMobileAppSettings(ApiMobileAppSettingsPostDto request);

        // Digital Receipt
        Task<ApiDigitalReceiptDto[]> GetDigitalReceiptList(ApiDigitalReceiptPostDto request);

        //Push notification
        Task<ApiError[]> EnableNotification(EnableNotificationRequest request);
        /// <summary>
        /// Takes no request, unlike most calls here.
        /// </summary>
        Task<ApiBlockUsersDto> GetBlockUsers();

        // Bonus
        Task<ApiCustomerBonusDto> GetBonusPoint(ApiCustomerBonusRequestDto request);

        Task<ApiCouponDto[]> GetCoupons(ApiCouponRequestDto request);
        Task<ApiCampaignDto[]> GetCampaigns(ApiCampaignRequestDto request);

        /// <summary>
        /// Returns the receipt and payment month counts held by ApiGetMonthsDto.
        /// </summary>
        Task<ApiGetMonthsDto> GetMonthsToLoad();
    }
}
