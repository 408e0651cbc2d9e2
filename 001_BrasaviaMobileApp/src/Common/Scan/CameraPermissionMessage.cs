/*
 * MVVM Light messenger message that reports whether camera permission was granted, along with its
 * sender.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Scan
{
    public class CameraPermissionMessage : MessageBase
    {
        public bool Granted { get; }
        public CameraPermissionMessage(bool granted, object sender) : base(sender) => Granted = granted;
    }
}
