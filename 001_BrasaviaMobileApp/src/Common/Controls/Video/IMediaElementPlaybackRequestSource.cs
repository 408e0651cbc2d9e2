/*
 * Raises events asking a media element to play, pause or stop.
 */
using System;

namespace Brasavia.Mobile.App.Common.Controls.Video
{
    public interface IMediaElementPlaybackRequestSource
    {
        event EventHandler PlayRequested;
        event EventHandler PauseRequested;
        event EventHandler StopRequested;
    }
}
