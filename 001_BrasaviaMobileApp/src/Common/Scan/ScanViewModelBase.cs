/*
 * Base view model for barcode scanning screens. Scanned codes arrive through RefreshAsync, which
 * drops empty codes, ignores new ones while a code is being processed, and hands each code to the
 * subclass's ProcessBarcodeAsync. When that returns false, a brief failure state is shown and the
 * code is remembered, so later scans of it are rejected at once. Entering the screen resets state,
 * turns the camera on and listens for camera permission grants. Leaving stops listening and turns
 * the camera off.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Logging;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Scan
{
    public abstract class ScanViewModelBase : BaseStateAwareViewModel<BarcodeProcessStatus>, IScanViewModel
    {
        private bool _isProcessing;
        /// <summary>
        /// Only ever grows: codes are added on failure and never removed, even when the screen is
        /// entered again.
        /// </summary>
        private readonly List<string> _badBarCodes;

        /// <summary>
        /// A new WeakFunc wrapping Validate is created on every read.
        /// </summary>
        public WeakFunc<string, bool> Validation => new WeakFunc<string, bool>(Validate);

        protected abstract bool Validate(string value);

        public int ScanAreaWidth => 305;
        public int ScanAreaHeight => 241;

        public BarCodeType ScanBarCode { get; }

        public Action<bool> UpdateCamera { get; set; }

        protected ScanViewModelBase(BarCodeType scanBarCode)
        {
            _badBarCodes = new List<string>();
            ScanBarCode = scanBarCode;
        }

        protected override void WhenEnter()
        {
            // Resetting the busy flag here lets a screen that is entered again accept scans, even
            // if an earlier successful scan left the flag set.
            _isProcessing = false;
            CurrentState = BarcodeProcessStatus.Waiting;

            UpdateCamera?.Invoke(true);

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<CameraPermissionMessage>(this, m =>
            {
                if (m.Granted)
                {
                    // The camera callback is run on the UI thread.
                    Dispatcher.RunOnUiThread(() => { UpdateCamera?.Invoke(true); });
                }
            });
        }

        protected override void WhenLeave()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<CameraPermissionMessage>(this);
            // Unregistering first means a late permission grant cannot turn the camera back on
            // after leaving.
            UpdateCamera?.Invoke(false);
        }

        protected async Task ShowFailure()
        {
            // set state to be failure
            Dispatcher.RunOnUiThread(() => { CurrentState = BarcodeProcessStatus.AnalyseFailed; });

            // show the failure for some time before hiding
            await Task.Delay(400);

            // hide 
            Dispatcher.RunOnUiThread(() =>
            {
                // The camera is turned back on before the state returns to Waiting.
                UpdateCamera?.Invoke(true);
                CurrentState = BarcodeProcessStatus.Waiting;
            });
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var barcode = parameter?.ToString();
            // Null or empty parameters are ignored without changing any state.
            if (string.IsNullOrEmpty(barcode))
            {
                return;
            }

            // A code that failed before is rejected at once without processing it again. This
            // check comes before the busy check, so a bad code shows failure even while another
            // scan is processing, and leaves that scan's busy flag set.
            if (_badBarCodes != null && _badBarCodes.Contains(barcode))
            {
                await ShowFailure();
                return;
            }

            if (_isProcessing)
            {
                return;
            }

            _isProcessing = true;
            Dispatcher.RunOnUiThread(() => { CurrentState = BarcodeProcessStatus.Analyse; });

            // Every code that reaches processing is tracked as an analytics event with the code in
            // its name.
            Analytics.Track($"Process barcode [{barcode}]", AnalyticsAreas.Developer, AnalyticsSeverity.Normal);

            // On success the busy flag stays set, so later scans are ignored until WhenEnter
            // resets it.
            var success = await ProcessBarcodeAsync(barcode).ConfigureAwait(false);
            if (!success)
            {
                _badBarCodes?.Add(barcode);

                // Cleared before the failure display, so a new code can start processing during
                // the 400 ms delay.
                _isProcessing = false;

                await ShowFailure().ConfigureAwait(false);
            }
        }


        protected abstract Task<bool> ProcessBarcodeAsync(string barcode);
    }
}
