/*
 * Shows a video built by a view model from the two constructor strings, and resumes playback where
 * it stopped after the page goes away and comes back. When the page disappears it pauses the
 * player, saves the position and clears the timer flag. Each appearance starts a one-second
 * repeating timer. On a tick after such a disappearance, if the player is paused, it seeks back to
 * the saved position and plays.
 */
using System;
using TORRERIO.Core.Models.Enums;
using TORRERIO.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class VideoPlayerPage : ContentPage
    {
        TimeSpan timeSpan;
        bool shouldTimerRun = true;
        bool isAppInBackground;
        public VideoPlayerPage(string VideoSource, string SourcePath)
        {
            InitializeComponent();
            BindingContext = new VideoPlayerViewModel(VideoSource, SourcePath);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            shouldTimerRun = true;
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Only the first tick after a return resumes playback, because this block
                    // clears isAppInBackground.
                    if (isAppInBackground && shouldTimerRun && videoPlayer.Status == VideoStatus.Paused)
                    {
                        isAppInBackground = false;
                        videoPlayer.Position = timeSpan;
                        videoPlayer.Play();
                    }                        
                    videoPlayer.UpdateVideoStatus();
                });
                // Returning false stops the repeating timer once OnDisappearing has cleared the
                // flag.
                return shouldTimerRun;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            videoPlayer.Pause();
            isAppInBackground = true;
            shouldTimerRun = false;
            timeSpan = videoPlayer.Position;
        }
    }
}
