// Stands in for the phone's back camera and what the head calls to use it: Google Play services' vision library
// (Android.Gms.Vision: CameraSource, the barcode detector), Android's SurfaceView that shows the preview, Rect and
// SparseArray, and the runtime permissions of AndroidX.Core (ContextCompat, ActivityCompat) with the system's
// permission dialog. What the camera sees is a barcode held in the middle of its view: CameraSource.Show, or at start
// the setting BRASAVIA_CAMERA ("Code128:3456789", "Itf:R-2001"). A started camera sends a frame every 100 ms, on a
// worker thread, to its detector, which finds the barcode when it reads that barcode's format.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
        }
    }
}

namespace Android.Graphics
{
    public enum Format { Opaque = -1 }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public bool Contains(Rect r) => Left <= r.Left && Top <= r.Top && Right >= r.Right && Bottom >= r.Bottom;
    }
}

namespace Android.Util
{
    public class SparseArray : Java.Lang.Object
    {
        readonly List<Java.Lang.Object> values = new List<Java.Lang.Object>();
        public void Append(int key, Java.Lang.Object value) => values.Add(value);
        public int Size() => values.Count;
        public Java.Lang.Object ValueAt(int index) => values[index];
    }
}

namespace Android.Views
{
    public interface ISurfaceHolderCallback
    {
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    /// <summary>A view that draws into its own surface. The surface is made on the next frame after the view (the
    /// views of a shown page are on the screen here), and its holder's callbacks are told.</summary>
    public class SurfaceView : View, ISurfaceHolder
    {
        readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();

        public SurfaceView(Context context) : base(context)
        {
            Post(() =>
            {
                foreach (var c in callbacks.ToArray())
                {
                    c.SurfaceCreated(this);
                    c.SurfaceChanged(this, Format.Opaque, Width, Height);
                }
            });
        }

        public ISurfaceHolder Holder => this;
        public void AddCallback(ISurfaceHolderCallback callback) => callbacks.Add(callback);
    }
}

namespace Android.Gms.Vision
{
    public enum CameraFacing { Back = 0, Front = 1 }

    public class Frame : Java.Lang.Object
    {
        public class Metadata : Java.Lang.Object
        {
            internal Metadata(int width, int height) { Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
        }
    }

    public abstract class Detector : Java.Lang.Object
    {
        IProcessor processor;
        public void SetProcessor(IProcessor processor) => this.processor = processor;

        // What the detector finds in a frame of this size.
        internal abstract SparseArray Detect(int width, int height);

        internal void ReceiveFrame(int width, int height) => processor?.ReceiveDetections(new Detections(Detect(width, height), new Frame.Metadata(width, height)));

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            internal Detections(SparseArray items, Frame.Metadata metadata) { DetectedItems = items; FrameMetadata = metadata; }
            public SparseArray DetectedItems { get; }
            public Frame.Metadata FrameMetadata { get; }
        }
    }

    /// <summary>The phone's camera as a source of frames for a detector: started, it needs the camera permission and
    /// sends the detector a frame of the preview size every 100 ms until it is stopped.</summary>
    public class CameraSource : Java.Lang.Object
    {
        static readonly object gate = new object();
        static int started;
        internal static (BarcodeFormat format, string value)? InView = Parse(Environment.GetEnvironmentVariable("BRASAVIA_CAMERA"));

        readonly Detector detector;
        readonly int width, height;
        Timer frames;

        CameraSource(Detector detector, int width, int height) { this.detector = detector; this.width = width; this.height = height; }

        /// <summary>Whether the camera is on (some camera source started).</summary>
        public static bool CameraOn { get { lock (gate) return started > 0; } }

        /// <summary>Holds a barcode of this format and value in the middle of the camera's view (null: nothing).</summary>
        public static void Show(BarcodeFormat format, string value) => InView = value == null ? ((BarcodeFormat, string)?)null : (format, value);

        static (BarcodeFormat, string)? Parse(string setting)
        {
            var parts = setting?.Split(new[] { ':' }, 2);
            return parts?.Length == 2 ? ((BarcodeFormat)Enum.Parse(typeof(BarcodeFormat), parts[0], true), parts[1]) : ((BarcodeFormat, string)?)null;
        }

        public CameraSource Start(ISurfaceHolder holder)
        {
            if (ContextCompat.CheckSelfPermission(null, Manifest.Permission.Camera) != Permission.Granted)
                throw new UnauthorizedAccessException("Fail to connect to camera service");
            lock (gate)
            {
                if (frames != null)
                    return this;
                started++;
                frames = new Timer(_ => detector.ReceiveFrame(width, height), null, 100, 100);
            }
            return this;
        }

        public void Stop()
        {
            lock (gate)
            {
                if (frames == null)
                    return;
                frames.Dispose();
                frames = null;
                started--;
            }
        }

        public class Builder : Java.Lang.Object
        {
            readonly Detector detector;
            int width = 1024, height = 768;
            public Builder(Context context, Detector detector) { this.detector = detector; }
            public Builder SetFacing(CameraFacing facing) => this;
            public Builder SetAutoFocusEnabled(bool enabled) => this;
            public Builder SetRequestedPreviewSize(int width, int height) { this.width = width; this.height = height; return this; }
            public CameraSource Build() => new CameraSource(detector, width, height);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [Flags] public enum BarcodeFormat { Code128 = 1, Itf = 128 }

    public class Barcode : Java.Lang.Object
    {
        internal Barcode(string rawValue, Rect box) { RawValue = rawValue; BoundingBox = box; }
        public string RawValue { get; }
        public Rect BoundingBox { get; }
    }

    /// <summary>Finds the barcode in view when it reads its format; the barcode is held in the middle of the frame,
    /// half the frame wide and a tenth of it high.</summary>
    public class BarcodeDetector : Android.Gms.Vision.Detector
    {
        readonly BarcodeFormat formats;
        BarcodeDetector(BarcodeFormat formats) { this.formats = formats; }

        internal override SparseArray Detect(int width, int height)
        {
            var found = new SparseArray();
            var inView = Android.Gms.Vision.CameraSource.InView;
            if (inView.HasValue && (formats & inView.Value.format) != 0)
                found.Append(0, new Barcode(inView.Value.value, new Rect(width / 4, height * 9 / 20, width * 3 / 4, height * 11 / 20)));
            return found;
        }

        public class Builder : Java.Lang.Object
        {
            BarcodeFormat formats = BarcodeFormat.Code128 | BarcodeFormat.Itf;
            public Builder(Context context) { }
            public Builder SetBarcodeFormats(BarcodeFormat formats) { this.formats = formats; return this; }
            public BarcodeDetector Build() => new BarcodeDetector(formats);
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        // The permissions the user has granted this app (kept while the process runs).
        internal static readonly HashSet<string> Granted = new HashSet<string>();

        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (Granted)
                return Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace AndroidX.Core.App
{
    using AndroidX.Core.Content;

    public static class ActivityCompat
    {
        /// <summary>As the system does: permissions all granted are answered at once, others by the user in the
        /// permission dialog; the answer goes to the activity's OnRequestPermissionsResult on the main thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (permissions.All(p => ContextCompat.CheckSelfPermission(activity, p) == Permission.Granted))
                PermissionDialog.Answer(activity, permissions, requestCode, Permission.Granted);
            else
                new PermissionDialog(activity, permissions, requestCode).Show();
        }
    }

    /// <summary>The system's dialog asking the user for permissions: Allow grants them; back (Cancel) denies them.</summary>
    public sealed class PermissionDialog : Dialog, IDialogInterfaceOnCancelListener
    {
        readonly Activity activity;
        readonly int requestCode;

        internal PermissionDialog(Activity activity, string[] permissions, int requestCode) : base(activity)
        {
            this.activity = activity;
            Permissions = permissions;
            this.requestCode = requestCode;
            SetOnCancelListener(this);
        }

        public string[] Permissions { get; }

        public void Allow()
        {
            lock (ContextCompat.Granted)
                ContextCompat.Granted.UnionWith(Permissions);
            Dismiss();
            Answer(activity, Permissions, requestCode, Permission.Granted);
        }

        void IDialogInterfaceOnCancelListener.OnCancel(IDialogInterface dialog) => Answer(activity, Permissions, requestCode, Permission.Denied);

        internal static void Answer(Activity activity, string[] permissions, int requestCode, Permission result)
            => MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => result).ToArray()));
    }
}
