/*
 * Exposes the backend operations to the app as observables. They take plain arguments such as
 * customer ids, store codes and paging values instead of request DTOs. Most results are app models
 * such as ReceiptDetail, Store or Coupon. EnableNotification, GetBlockUsers, GetDigitalReceiptList
 * and GetMonthsToLoad return API DTOs unchanged. Optional parameters have defaults, so callers may
 * leave out paging or the customer id.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;

using Brasavia.Mobile.App.Features.Receipts;
using Brasavia.Mobile.App.Features.Information.Pages.Tracking;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Common.Service.Episerver
{
    public interface IEpiServerService
    {
        // Barcode
        IObservable<ScanBarcodeResult> GetScanBarcode(string scanCode);

        // Receipt
        IObservable<ReceiptDetail> GetReceiptDetails(string posId, string store, string date, int receiptNo);

        IObservable<List<ReceiptPurchaseProduct>> GetLatestPurchases(string customerId, int forLatestMonth);

        /// <summary>
        /// The defaults ask for page 1 with 20 receipts per page. pageSize is a long here but an
        /// int for coupons and campaigns.
        /// </summary>
        IObservable<CustomerReceipts> GetMyReceipts(string customerId, int? randomId = null, int pageNumber = 1, long pageSize = 20);

        // Payment
        IObservable<string[]> GetPaymentTypes();
        IObservable<MyPaymentsDetails> GetMyPaymentList(string customerId);

        IObservable<PaymentInformations> GetPaymentDetail(string customerId);

        // Store
        IObservable<Store[]> GetStores(int? randomId = null);

        // App Settings
        IObservable<MobileAppSettings> GetMobileAppSettings(AppType appType, string buildVersion);

        //Push notification
        IObservable<ApiError[]> EnableNotification(string notificationId, string customerId);
        IObservable<ApiBlockUsersDto> GetBlockUsers();

        IObservable<CustomerBonus> GetBonusPoint(string customerId);

        /// <summary>
        /// customerId defaults to null, so coupons can be requested without one. Paging defaults to
        /// page 1 with 10 items.
        /// </summary>
        IObservable<Coupon[]> GetCoupons(GenericCouponType category, string customerId = null, int pageNumber = 1, int pageSize = 10);

        /// <summary>
        /// Same defaults as GetCoupons: no customer id, page 1, 10 items.
        /// </summary>
        IObservable<Campaign[]> GetCampaigns(GenericCampaignType category, string customerId = null, int pageNumber = 1, int pageSize = 10);

        // Digital Receipt
        IObservable<ApiDigitalReceiptDto[]> GetDigitalReceiptList(string[] orderPlacedOn);

        // Date range for the receipt and payment
        IObservable<ApiGetMonthsDto> GetMonthsToLoad();
    }
}
