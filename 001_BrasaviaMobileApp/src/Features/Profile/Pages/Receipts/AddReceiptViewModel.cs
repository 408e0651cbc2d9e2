/*
 * Backs a page where the user links a receipt to their customer account by entering or scanning a
 * barcode and typing the receipt total. The Barcode and Sum setters re-raise the derived validity
 * flags, which combine with the busy flag into AllowAdd. The Scan command opens a scan page under
 * a fresh cache key, and WhenEnter later takes the scanned barcode from the navigation cache under
 * that key; with no pending key, WhenEnter clears the form instead. The Add command sends the
 * trimmed barcode and parsed sum to the customer service, then either navigates back on success or
 * shows a message matched to the result.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl.Http;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public class AddReceiptViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;
        /// <summary>
        /// Non-empty only between starting a scan and the next WhenEnter; it is the navigation
        /// cache key under which the scanned barcode is looked up.
        /// </summary>
        private string _waitingForCacheKey;

        public AddReceiptViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
            Title = AppResources.AddReceiptView_Title;
        }

        private bool _isBusyResolvingReceipt;

        public bool IsBusyResolvingReceipt
        {
            get => _isBusyResolvingReceipt;
            set
            {
                if (IsBusyResolvingReceipt == value) return;
                Set(ref _isBusyResolvingReceipt, value);
                // AllowAdd is computed from this flag, so its binding has to be notified
                // separately.
                RaisePropertyChanged(() => AllowAdd);
            }
        }

        public bool AllowAdd => IsValid && !IsBusyResolvingReceipt;

        private RelayCommand _validate;
        public RelayCommand Validate => _validate ?? (_validate = new RelayCommand(DoValidate));


        private TapCommand _scan;
        public TapCommand Scan => _scan ?? (_scan = new TapCommand(async () =>
        {
            // A new key for each scan means a cache entry left by an earlier scan is never read by
            // this one.
            _waitingForCacheKey = Guid.NewGuid().ToString();
            await NavigationHelper.NavigateToGenericScanAsync(AppResources.AddReceiptView_ScanReceipt, _waitingForCacheKey).ConfigureAwait(false);

            ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
            {
                { AnalyticsParameter.ItemId, "receipt_scan" },
                { AnalyticsParameter.ContentType, "profile" }
            });
        }));

        private TapCommand _add;
        public TapCommand Add => _add ?? (_add = new TapCommand(async () =>
        {
            try
            {
                string barcode;
                decimal sum;
                LinkReceiptResult response;
                try
                {
                    // Set on the UI thread so bound controls update; AllowAdd stays false until
                    // the finally block clears the flag.
                    Dispatcher.RunOnUiThread(() =>
                    {
                        IsBusyResolvingReceipt = true;
                    });
                    // Trimming and parsing sit inside the try, so a null Barcode ends in the
                    // generic error branch below.
                    barcode = Barcode.Trim();
                    sum = GetSumAsDecimal();
                    response = await _customerService.LinkReceiptToCustomerAsync(barcode, sum)
                        .ConfigureAwait(false);

                    ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                    {
                        { AnalyticsParameter.ItemId, "receipt_add" },
                        { AnalyticsParameter.ContentType, "profile" }
                    });

                    if (response == LinkReceiptResult.Ok)
                    {
                        // Only a successful link updates the receipts timestamp.
                        _customerService.ReceiptsLastUpdated = DateTime.Now;
                        Dispatcher.RunOnUiThread(async () =>
                        {
                            await NavigationHelper.NavigateBackAsync(true);
                            IsBusyResolvingReceipt = false;
                        });
                        // The finally block still runs after this return, so the busy flag is
                        // cleared there as well.
                        return;
                    }

                    Dispatcher.RunOnUiThread(() =>
                    {
                        if (response == LinkReceiptResult.CustomerOrReceiptNotFound)
                            WarningMessage = AppResources.AddReceiptView_CustomerOrReceiptNotFound;
                        else if (response == LinkReceiptResult.IsAlreadyClaimed)
                            WarningMessage = AppResources.AddReceiptView_IsAlreadyClaimed;
                        else if (response == LinkReceiptResult.ReceiptNumberNotValid)
                            WarningMessage = AppResources.AddReceiptView_ReceiptNumberNotValid;
                        else if(response == LinkReceiptResult.NotSamePrice)
                            WarningMessage = AppResources.AddReceiptView_NotSamePrice;
                        else
                            ErrorMessage = AppResources.AddReceiptView_Error;
                    });
                }
                catch (FlurlHttpException)
                {
                    // HTTP failures from the service call get the shared web-service message, not
                    // a receipt-specific one.
                    ShowWebServiceExceptionMessage();
                }
                catch (Exception)
                {
                    Dispatcher.RunOnUiThread(() => { ErrorMessage = AppResources.AddReceiptView_Error; });
                }
            }
            finally
            {
                Dispatcher.RunOnUiThread(() => { IsBusyResolvingReceipt = false; });
            }
        }));


        public bool IsValid => BarcodeIsValid && SumIsValid;
        public bool BarcodeIsValid => !string.IsNullOrEmpty(Barcode);
        /// <summary>
        /// The value -1 can't be a real total, because AllowDecimalPoint admits no sign and a
        /// negative entry never parses.
        /// </summary>
        public bool SumIsValid => GetSumAsDecimal() != -1;

        private decimal GetSumAsDecimal()
        {
            // Commas become dots before invariant parsing, so "12,50" and "12.50" both give 12.50;
            // "1.234,5" becomes "1.234.5" and fails, as does a null or empty Sum, so the method
            // returns -1.
            if (decimal.TryParse((Sum ?? string.Empty).Replace(",", "."), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture.NumberFormat, out var value))
                return value;
            return -1;
        }

        private string _barCode;
        public string Barcode
        {
            get => _barCode;
            set
            {
                if (value == Barcode) return;
                Set(ref _barCode, value);
                // Revalidates so the derived flags and AllowAdd follow each edit.
                DoValidate();
            }
        }

        private string _sum;
        public string Sum
        {
            get => _sum;
            set
            {
                if (value == Sum) return;
                Set(ref _sum, value);
                DoValidate();
            }
        }

        private void DoValidate()
        {
            RaisePropertyChanged(() => BarcodeIsValid);
            RaisePropertyChanged(() => SumIsValid);
            RaisePropertyChanged(() => IsValid);
            RaisePropertyChanged(() => AllowAdd);
        }

        protected override void WhenEnter()
        {
            // Returning from a scan replaces only the barcode, so a Sum typed before scanning is
            // kept.
            if (!string.IsNullOrEmpty(_waitingForCacheKey))
            {
                var barcodeFromCache = NavigationHelper.GetAndDeleteFromNavigationCache(_waitingForCacheKey);
                // Clearing the key here means the next entry without a scan takes the reset path
                // below.
                _waitingForCacheKey = string.Empty;
                if (!string.IsNullOrEmpty(barcodeFromCache))
                {
                    Barcode = barcodeFromCache;
                    DoValidate();
                }
                return;
            }

            // A fresh entry resets every field and both messages.
            Barcode = string.Empty;
            Sum = string.Empty;
            ErrorMessage = string.Empty;
            WarningMessage = string.Empty;
            DoValidate();
            
            if (!IsLoaded) 
                Refresh?.Execute(null);
        }

        protected override void WhenLeave()
        {
        }
    }
}
