/*
 * Event data that reports whether a zoomable view is now zoomed.
 */
using System;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class ZoomEventArgs : EventArgs
    {
        public bool IsZoomed { get; set; }
    }
}
