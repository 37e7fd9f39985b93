/*
 * Hands a picture taken on this page to the notes, private chat or group chat view model it was
 * built with, once the page closes. The constructor keeps the view model in the field of its type,
 * FilePath holds the picture path, and OnDisappearing acts only when FilePath is non-null.
 */
using GarviTec.ViewModels.Communications;
using TORRERIO.Core.ViewModels;
using Syncfusion.SfBadgeView.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : ContentPage
    {
        /// <summary>
        /// Only the field matching the constructor argument's type gets set; the rest stay null and
        /// are skipped in OnDisappearing.
        /// </summary>
        NotesViewModel notesViewModel;
        PrivateChatViewModel privateChatViewModel;
        GroupChatViewModel groupChatViewModel;

        #region Properties
        /// <summary>
        /// Default null means no picture yet, which each branch of OnDisappearing checks.
        /// </summary>
        public static readonly BindableProperty FileProperty =
                    BindableProperty.Create("FilePath", typeof(string),
                    typeof(CameraPage), null);

        public string FilePath
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }
        #endregion

        public CameraPage(object viewModel)
        {
            InitializeComponent();

            if (viewModel is NotesViewModel)
            {
                var notesViewModel = (NotesViewModel)viewModel;
                this.notesViewModel = notesViewModel;
            }

            if (viewModel is PrivateChatViewModel)
            {
                var privateChatViewModel = (PrivateChatViewModel)viewModel;
                this.privateChatViewModel = privateChatViewModel;
            }

            if (viewModel is GroupChatViewModel)
            {
                var groupChatViewModel = (GroupChatViewModel)viewModel;
                this.groupChatViewModel = groupChatViewModel;
            }
        }

        /// <summary>
        /// Acts only after the page leaves the screen; with no matching view model or a null
        /// FilePath nothing is passed on.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            // save picture captured into notes
            if (notesViewModel != null)
            {
                if (FilePath != null)
                {
                    // The notes branch opens a caption popup rather than passing FilePath on.
                    await notesViewModel.OpenPhotoCaptionPopup();
                }
            }

            // save picture captured into chat
            if (privateChatViewModel != null)
            {
                if (FilePath != null)
                {
                    privateChatViewModel.AddCapturedImageToChat(FilePath);
                }
            }

            if (groupChatViewModel != null)
            {
                if (FilePath != null)
                {
                    groupChatViewModel.AddCapturedImageToChat(FilePath);
                }
            }
        }
    }
}
