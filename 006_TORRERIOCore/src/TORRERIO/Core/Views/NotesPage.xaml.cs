/*
 * Runs a Xamarin.Forms note-taking page for a lead, bound to a NotesViewModel built from the
 * narrative name and the lead. Popups are driven by MessagingCenter: OnAppearing subscribes the
 * page to ShowPopup and the photo and video caption messages from the view model, and
 * OnDisappearing removes them and stops the audio player. The view model's own UpdateVideoFile and
 * ScreenOff subscriptions are removed only when no camera or permission popup is open and the page
 * is last on the navigation stack. Closing the popup restores its audio name template and may
 * delete an unsaved recording.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TORRERIO.Core.Interface;
using TORRERIO.Core.ViewModels;
using Models.Lead;
using ZaltaTo.TORRERIO;

namespace TORRERIO.Core.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesPage : ContentPage
    {

        public NotesPage(string narrativeName , InvestigativeLead lead)
        {

            InitializeComponent();
            this.BindingContext = new NotesViewModel(narrativeName , lead);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (this.BindingContext != null)
            {
                NotesViewModel viewModel = this.BindingContext as NotesViewModel;
                if (viewModel != null)
                {
                    // While the camera or a permission popup is open the page disappears but is
                    // still in use, so the view model keeps its subscriptions.
                    if (viewModel != null && !viewModel.isCameraOpen && !viewModel.isPermissionPopupOpen)
                    {
                        // Only when this page is the last entry of the navigation stack.
                        if ((this == Navigation.NavigationStack.LastOrDefault()))
                        {
                            MessagingCenter.Unsubscribe<App, string>(viewModel, "UpdateVideoFile");
                            MessagingCenter.Unsubscribe<Object>(viewModel, "ScreenOff");
                        }
                    }
                }
            }
            // These are removed on every disappearance because OnAppearing subscribes them again
            // each time, which avoids duplicate handlers.
            MessagingCenter.Unsubscribe<NotesViewModel, bool>(this, "ShowPopup");
            MessagingCenter.Unsubscribe<NotesViewModel>(this, "OpenPhotoCaptionPopup");
            MessagingCenter.Unsubscribe<NotesViewModel>(this, "OpenVideoCaptionPopup");
            DependencyService.Get<IAudioPlayer>().Stop();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
           
            MessagingCenter.Subscribe<NotesViewModel, bool>(this, "ShowPopup", (sender, args) =>
             {
                 // Only a true argument shows the popup, at x 0 and 215 units above the main
                 // page's bottom, e.g. y 585 on an 800-high page.
                 if(args)
                   AudioPopupLayout.Show(0, Xamarin.Forms.Application.Current.MainPage.Height - 215);
             });

            MessagingCenter.Subscribe<NotesViewModel>(this, "OpenPhotoCaptionPopup", (sender) =>
            {
                // Caption popups swap the template and stay open; AudioPopupLayout_Closed puts
                // back the audio name template and StaysOpen false.
                AudioPopupLayout.PopupView.ContentTemplate = photoCaptionDataTemplate;
                AudioPopupLayout.StaysOpen = true;
                AudioPopupLayout.Show(0, Xamarin.Forms.Application.Current.MainPage.Height - 215);
            });

            MessagingCenter.Subscribe<NotesViewModel>(this, "OpenVideoCaptionPopup", (sender) =>
            {
                AudioPopupLayout.PopupView.ContentTemplate = videoCaptionDataTemplate;
                AudioPopupLayout.StaysOpen = true;
                AudioPopupLayout.Show(0, Xamarin.Forms.Application.Current.MainPage.Height - 215);
            });
           
        }



        private void TakeNotesTabButton_Clicked(object sender, EventArgs e)
        {
            // Tab indices are 0 notes, 1 audio, 2 video, 3 photo.
            NotesTabView.SelectedIndex = 0;
        }

        private void AudioTabButton_Clicked(object sender, EventArgs e)
        {
            NotesTabView.SelectedIndex = 1;
        }

        private void VideoTabButton_Clicked(object sender, EventArgs e)
        {
            NotesTabView.SelectedIndex = 2;
        }

        private void PhotoTabButton_Clicked(object sender, EventArgs e)
        {
            NotesTabView.SelectedIndex = 3;
        }

        private void AudioPopupLayout_Closed(object sender, EventArgs e)
        {
            AudioPopupLayout.PopupView.ContentTemplate = audioNameDataTemplate;
            AudioPopupLayout.StaysOpen = false;
            var viewModel = this.BindingContext as NotesViewModel;
            if (viewModel != null)
            {
                viewModel.RecordName = "Record";
                // Neither saved nor a photo popup means the recording was dropped, so its file is
                // deleted and recording is offered again.
                if (!viewModel.IsSaveAudio && !viewModel.IsPhotoPopup)
                {
                    //once pop up closed by save/close then audio file deletion
                    if (viewModel.RecentAudioFilePath != null)
                        System.IO.File.Delete(viewModel.RecentAudioFilePath);
                    viewModel.IsRecordButtonVisible = true;
                }
                else
                {
                    viewModel.IsPhotoPopup = false; ;
                }
            }
            
        }

    }
}
