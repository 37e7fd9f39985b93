/*
 * Hosts an audio player screen whose binding context is a view model built from the given file
 * path, and stops the platform audio service when the page leaves view.
 */
using TORRERIO.Core.Interface;
using TORRERIO.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class AudioPlayerPage : ContentPage
    {
        public AudioPlayerPage(string audioFilePath)
        {
            InitializeComponent();
            BindingContext = new AudioPlayerViewModel(audioFilePath);
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The IAudioPlayer implementation is looked up at each disappearance, after the base
            // handler runs, rather than held in a field.
            DependencyService.Get<IAudioPlayer>().Stop();
        }
    }
}
