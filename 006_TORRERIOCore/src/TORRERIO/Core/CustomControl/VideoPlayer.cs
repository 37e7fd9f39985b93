/*
 * Keeps a video view's state in bindable properties that bindings and platform code can read and
 * write: Source, Status (starting at NotReady), Duration and Position (both starting at zero).
 * Play and Pause only move Status between its states, and UpdateVideoStatus only raises
 * UpdateStatus for whoever listens.
 */
using System;
using TORRERIO.Core.Helper;
using TORRERIO.Core.Interface;
using TORRERIO.Core.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.CustomControl
{
    /// <summary>
    /// Plays a video from its <see cref="Source"/>; the page starts, pauses and polls it.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class VideoPlayer : View, IVideoPlayerController
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer));

        public static readonly BindableProperty StatusProperty =
            BindableProperty.Create(nameof(Status), typeof(VideoStatus), typeof(VideoPlayer), VideoStatus.NotReady);

        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);

        /// <summary>
        /// Raised when the page asks the player for its status (once a second); the platform's player answers by setting Status and Position.
        /// </summary>
        public event EventHandler UpdateStatus;

        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public VideoStatus Status
        {
            get { return (VideoStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public TimeSpan Position
        {
            get { return (TimeSpan)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Without a Source the call does nothing, so Status stays as it was; with one, Status
        /// becomes Playing from any state.
        /// </summary>
        public void Play()
        {
            if (Source != null)
                Status = VideoStatus.Playing;
        }

        /// <summary>
        /// Only Playing becomes Paused, so pausing a NotReady player leaves it NotReady.
        /// </summary>
        public void Pause()
        {
            if (Status == VideoStatus.Playing)
                Status = VideoStatus.Paused;
        }

        public void UpdateVideoStatus()
        {
            // With no handler attached the call does nothing.
            UpdateStatus?.Invoke(this, EventArgs.Empty);
        }
    }
}
