/*
 * Xamarin.Forms page that creates its own view model as the binding context and, when the page
 * leaves the screen, tells that view model to stop audio playback.
 */
using TORRERIO.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesAndDocsPage : ContentPage
    {
        public NotesAndDocsPage()
        {
            InitializeComponent();
            BindingContext = new NotesAndDocsViewModel();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // If the binding context was replaced or set to null, the pattern fails and no audio
            // is stopped.
            if (BindingContext is NotesAndDocsViewModel viewModel)
            {
                viewModel.StopAudio();
            }
        }
    }
}
