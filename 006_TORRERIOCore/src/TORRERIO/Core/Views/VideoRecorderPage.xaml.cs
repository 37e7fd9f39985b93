/*
 * Holds a bindable FilePath and keeps the NotesViewModel it is given; when the page disappears
 * with a FilePath set, it asks that view model to open its video caption popup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TORRERIO.Core.ViewModels;
using System;

namespace TORRERIO.Core.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoRecorderPage : ContentPage
    {
        private NotesViewModel notesViewModel;
        /// <summary>
        /// Registered under the name FilePath with CameraPage as the declaring type, defaulting to
        /// null.
        /// </summary>
        public static readonly BindableProperty FileProperty
            = BindableProperty.Create(nameof(FilePath), typeof(String), typeof(CameraPage), null);

        public string FilePath
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        public VideoRecorderPage(NotesViewModel notesViewModel)
        {
            InitializeComponent();
            this.notesViewModel = notesViewModel;
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // While FilePath stays at its null default, leaving the page opens no popup.
            if (FilePath != null)
            {
                await notesViewModel.OpenVideoCaptionPopup();
            }
        }
    }
}
