/*
 * Holds a looping background video's source and turns Play, Pause and Stop calls into events that
 * a view-side listener carries out on the player.
 */
using System;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Common.Controls.Video
{
    public class BackgroundVideoViewModel : ObservableObject, IMediaElementPlaybackRequestSource
    {
        /// <summary>
        /// Keeps the constructor value so ReloadMedia can restore it after UnloadMedia has cleared
        /// Source.
        /// </summary>
        private string _initialSource;
        private string _source;

        public BackgroundVideoViewModel(string source, bool autoPlay = true)
        {
            _initialSource = source;
            Source = source;
            AutoPlay = autoPlay;
        }

        public event EventHandler PlayRequested;

        public event EventHandler PauseRequested;

        public event EventHandler StopRequested;

        public void Play()
        {
            // With no subscriber attached, the null-conditional invoke makes this call do nothing.
            PlayRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            PauseRequested?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            StopRequested?.Invoke(this, EventArgs.Empty);
        }

        public void UnloadMedia()
        {
            Source = null;
        }

        public void ReloadMedia()
        {
            Source = _initialSource;
        }

        public string Source
        {
            get => _source;
            // MvvmLight's Set raises PropertyChanged only when the value actually changes.
            private set => Set(ref _source, value);
        }

        public bool AutoPlay { get; }
        public bool IsLooping => true;
    }
}
