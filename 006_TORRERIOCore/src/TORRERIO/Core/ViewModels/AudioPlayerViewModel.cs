/*
 * Wires three UI commands to a platform audio player that is looked up through DependencyService
 * each time a command runs. Play passes on the file path given to the constructor, while Pause and
 * Stop take no path.
 */
using System.Windows.Input;
using GarviTec.ViewModels;
using TORRERIO.Core.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class AudioPlayerViewModel : BaseViewModel
    {
        private string AudioFilePath;
        public AudioPlayerViewModel(string audioFilePath)
        {
            PauseCommand = new Command(Pause);
            PlayCommand = new Command(Play);
            StopCommand = new Command(Stop);
            AudioFilePath = audioFilePath;
        }



        public ICommand PauseCommand { get; set; }

        public ICommand PlayCommand { get; set; }

        public ICommand StopCommand { get; set; }

        private void Pause(object obj)
        {
            DependencyService.Get<IAudioPlayer>().Pause();
        }

        private void Play(object obj)
        {
            // A null or empty path makes Play do nothing, so the player is never asked to play
            // without a file.
            if (!string.IsNullOrEmpty(AudioFilePath))
            {
                DependencyService.Get<IAudioPlayer>().PlayAudio(AudioFilePath);
            }
        }

        private void Stop(object obj)
        {
            DependencyService.Get<IAudioPlayer>().Stop();
        }
    }
}
