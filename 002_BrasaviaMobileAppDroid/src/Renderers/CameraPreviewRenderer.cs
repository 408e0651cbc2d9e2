using Android.Content;
using Android.Content.PM;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Brasavia.Mobile.App.Common.Scan;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Rect = Android.Graphics.Rect;

[assembly: ExportRenderer(typeof(CameraPreview), typeof(Brasavia.Mobile.App.Droid.Renderers.CameraPreviewRenderer))]

namespace Brasavia.Mobile.App.Droid.Renderers
{
    /// <summary>
    /// Shows the back camera's preview and reads the barcodes of the page's scan view model: codes of its ScanBarCode
    /// kind inside its scan area (ScanAreaWidth x ScanAreaHeight, centred as the aiming box) that its Validation
    /// accepts go to Refresh. The camera stops at each such code; the view model turns it on again through
    /// UpdateCamera (after a failed code, or when the page is entered again, or when the camera permission comes).
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class CameraPreviewRenderer : ViewRenderer<CameraPreview, SurfaceView>, ISurfaceHolderCallback, Detector.IProcessor
    {
        // MainActivity.OnRequestPermissionsResult forwards the answer to this request as a CameraPermissionMessage.
        private const int CameraPermissionRequestCode = 8001;

        private IScanViewModel _scanner;
        private CameraSource _cameraSource;
        private bool _cameraWanted = true;
        private bool _surfaceReady;
        private bool _previewing;
        private bool _permissionAsked;

        public CameraPreviewRenderer(Context context) : base(context)
        {
        }

        protected override SurfaceView CreateNativeControl() => new SurfaceView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<CameraPreview> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null && _scanner != null)
            {
                _scanner.UpdateCamera = null;
                StopCamera();
            }

            _scanner = e.NewElement?.BindingContext as IScanViewModel;
            if (_scanner == null)
            {
                return;
            }

            var detector = new BarcodeDetector.Builder(Context)
                .SetBarcodeFormats(_scanner.ScanBarCode == BarCodeType.Interleaved2Of5Code ? BarcodeFormat.Itf : BarcodeFormat.Code128)
                .Build();
            detector.SetProcessor(this);
            var metrics = Context.Resources.DisplayMetrics;
            _cameraSource = new CameraSource.Builder(Context, detector)
                .SetFacing(CameraFacing.Back)
                .SetRequestedPreviewSize(metrics.WidthPixels, metrics.HeightPixels)
                .SetAutoFocusEnabled(true)
                .Build();

            _scanner.UpdateCamera = on =>
            {
                _cameraWanted = on;
                if (on)
                {
                    StartCamera();
                }
                else
                {
                    StopCamera();
                }
            };
            Control.Holder.AddCallback(this);
        }

        private void StartCamera()
        {
            if (!_surfaceReady || _previewing)
            {
                return;
            }

            if (ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.Camera) != Permission.Granted)
            {
                // Asked once per page: the granted answer turns the camera on through the view model.
                if (!_permissionAsked)
                {
                    _permissionAsked = true;
                    ActivityCompat.RequestPermissions((Android.App.Activity)Context, new[] { Android.Manifest.Permission.Camera }, CameraPermissionRequestCode);
                }
                return;
            }

            _cameraSource.Start(Control.Holder);
            _previewing = true;
        }

        private void StopCamera()
        {
            if (_previewing)
            {
                _cameraSource.Stop();
                _previewing = false;
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            _surfaceReady = true;
            if (_cameraWanted)
            {
                StartCamera();
            }
        }

        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            _surfaceReady = false;
            StopCamera();
        }

        /// <summary>
        /// Runs on the detector's thread for each frame; the codes found inside the scan area are read on the main
        /// thread.
        /// </summary>
        public void ReceiveDetections(Detector.Detections detections)
        {
            var frame = detections.FrameMetadata;
            var barcodes = detections.DetectedItems;
            for (var i = 0; i < barcodes.Size(); i++)
            {
                var barcode = (Barcode)barcodes.ValueAt(i);
                if (InScanArea(barcode.BoundingBox, frame.Width, frame.Height))
                {
                    Device.BeginInvokeOnMainThread(() => Read(barcode.RawValue));
                }
            }
        }

        public void Release()
        {
        }

        /// <summary>
        /// The preview spans the screen's width, so one unit of the view is frameWidth / (screen width in units)
        /// pixels of the frame; the scan area is centred in it, as the aiming box is in the view.
        /// </summary>
        private bool InScanArea(Rect box, int frameWidth, int frameHeight)
        {
            var metrics = Context.Resources.DisplayMetrics;
            var scale = frameWidth * metrics.Density / metrics.WidthPixels;
            var width = (int)(_scanner.ScanAreaWidth * scale);
            var height = (int)(_scanner.ScanAreaHeight * scale);
            return new Rect((frameWidth - width) / 2, (frameHeight - height) / 2, (frameWidth + width) / 2, (frameHeight + height) / 2).Contains(box);
        }

        // Frames that came before the camera stopped are dropped.
        private void Read(string barcode)
        {
            if (!_previewing || !_scanner.Validation.Execute(barcode))
            {
                return;
            }

            StopCamera();
            _scanner.Refresh.Execute(barcode);
        }
    }
}
