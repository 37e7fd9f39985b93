/*
 * Loads the current agent's narratives for the current incident page by page from the Captin
 * client, groups them by calendar day into Notes entries, and exposes them alongside commands that
 * open videos and photos and play or pause audio. The constructor wires the commands and then
 * queues the first load, while LoadMoreNotes fetches later pages through the same GetAgentsNotes
 * method. Paging state lives in the shared skip and take fields, and skip moves forward only after
 * a page has been read successfully. When a page contains a day that NotesItem already shows, its
 * content is merged into that entry instead of adding a second one. Audio playback goes through
 * the platform IAudioPlayer service, and a 250 ms timer mirrors the player's position onto the
 * selected Audio.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TORRERIO.Core.Interface;
using TORRERIO.Core.Models;
using TORRERIO.Core.Models.Enums;
using TORRERIO.Core.Views;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Interface;
using GarviTec.ViewModels;
using GarviTec.Views;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Models.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using App = ZaltaTo.TORRERIO.App;
using Photo = GarviTec.Models.Photo;

namespace TORRERIO.Core.ViewModels
{
    /// <summary>
    /// Preserve(AllMembers = true) stops the Xamarin linker from stripping members that are reached
    /// only through bindings or reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class NotesAndDocsViewModel : BaseViewModel
    {
        private ObservableCollection<Notes> notesItem;
        /// <summary>
        /// This holds the audio item currently selected for playback; StartPlayingAudio writes this
        /// field directly, so that assignment raises no AudioFile change notification.
        /// </summary>
        private Audio audioFile;
        private bool isLoadMoreNotes;
        /// <summary>
        /// This is the page size passed to the service, and LoadMoreNotes resets it to
        /// App.LoadMoreItemCount before every extra page.
        /// </summary>
        int take = App.LoadMoreItemCount;
        /// <summary>
        /// This is the paging offset, which starts at 0 and is advanced only by GetAgentsNotes.
        /// </summary>
        int skip;

        #region Properties

        /// <summary>
        /// The command parameter is read through reflection for an ItemData property, so any event
        /// argument type that exposes that property can trigger it.
        /// </summary>
        public DelegateCommand VideoSelectedCommand { get; set; }
        /// <summary>
        /// Gets or sets the photo selected command.
        /// </summary>
        public DelegateCommand PhotoSelectedCommand { get; set; }

        /// <summary>
        /// Gets or sets the play audio command.
        /// </summary>
        public DelegateCommand PlayAudioCommand { get; set; }

        /// <summary>
        /// Gets or sets the pause audio command.
        /// </summary>
        public DelegateCommand PauseAudioCommand { get; set; }

        /// <summary>
        /// Unlike the other commands, this is a Xamarin.Forms Command bound to the list's load-more
        /// trigger.
        /// </summary>
        public ICommand LoadMoreNotesCommand { get; set; }

        public ObservableCollection<Notes> NotesItem
        {
            get { return notesItem; }
            set
            {
                notesItem = value;
                OnPropertyChanged(nameof(NotesItem));
            }
        }

        public Audio AudioFile
        {
            get { return audioFile; }
            set
            {
                audioFile = value;
                OnPropertyChanged(nameof(AudioFile));
            }
        }

        public bool IsLoadMoreNotes
        {
            get { return isLoadMoreNotes; }
            set
            {
                isLoadMoreNotes = value;
                OnPropertyChanged(nameof(IsLoadMoreNotes));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesAndDocsViewModel"/> class.
        /// </summary>
        public NotesAndDocsViewModel()
        {
            InitializeCommands();
            // The first load is queued to the main thread and then moved onto a thread-pool task,
            // so NotesItem stays null until InitializeData finishes.
            Device.BeginInvokeOnMainThread(() => Task.Run(() => InitializeData()));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            VideoSelectedCommand = new DelegateCommand(PlayVideo);
            PhotoSelectedCommand = new DelegateCommand(ShowPhoto);
            PlayAudioCommand = new DelegateCommand(StartPlayingAudio);
            PauseAudioCommand = new DelegateCommand(PauseAudio);
            LoadMoreNotesCommand = new Command(LoadMoreNotes);
        }

        /// <summary>
        /// Initializes the data.
        /// </summary>
        private async void InitializeData()
        {
            // While IsBusy is set, LoadMoreNotes returns at once, which keeps a scroll-triggered
            // page from overlapping the first load.
            IsBusy = true;
            // If GetAgentsNotes hits an exception it returns null, and that null is stored here.
            NotesItem = await GetAgentsNotes();
            IsBusy = false;
        }

        private async void PlayVideo(object obj)
        {
            // ItemData is looked up by name on the runtime type of the parameter, and only a Video
            // value leads to navigation.
            var itemData = obj.GetType().GetProperty("ItemData").GetValue(obj, null);

            if (itemData is Video video)
            {
                var path = video.Path;
                // The player page receives the name of the Url enum member as its source kind,
                // along with the video's path.
                await Application.Current.MainPage.Navigation.PushAsync(new VideoPlayerPage(VideoPlayerSource.Url.ToString(), path));
            }
        }

        private async void ShowPhoto(object obj)
        {
            // This works the same way as PlayVideo, except that only a Photo opens the image
            // preview page.
            var itemData = obj.GetType().GetProperty("ItemData").GetValue(obj, null);

            if (itemData is Photo photo)
            {
                var path = photo.Path;
                await Application.Current.MainPage.Navigation.PushAsync(new ImagePreviewPage(path));
            }
        }

        private void StartPlayingAudio(object obj)
        {
            // When a different audio item was already selected, its play button is restored and
            // the player is stopped before switching to the new one.
            if (audioFile != null && (audioFile != (Audio)obj))
            {
                AudioFile.IsPlayVisible = true;
                StopAudio();
            }

            if (obj is Audio audio)
            {
                // The new selection replaces the old one, and hiding its play button shows the
                // pause control instead.
                audioFile = audio;
                audioFile.IsPlayVisible = false;
                var path = AudioFile.AudioURL;
                DependencyService.Get<IAudioPlayer>().PlayAudio(path);
                // Each call starts its own polling timer, which keeps running until the player
                // reports that playback has finished.
                SetCurrentAudioPosition();
            }
        }

        private void PauseAudio(object obj)
        {
            if (obj is Audio audio)
            {
                // Pausing keeps AudioFile selected, so pressing play on the same item later skips
                // the stop branch and simply calls PlayAudio again.
                audio.IsPlayVisible = true;
                DependencyService.Get<IAudioPlayer>().Pause();
            }
        }

        public void StopAudio()
        {
            // The player is stopped only once some audio has been selected.
            if (AudioFile != null)
            {
                DependencyService.Get<IAudioPlayer>().Stop(); // stops media player
            }
        }

        /// <summary>
        /// Sets the current audio position.
        /// </summary>
        private void SetCurrentAudioPosition()
        {
            // The timer fires every 250 ms, and returning true keeps it running while returning
            // false ends it.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 250), () =>
            {
                if (AudioFile != null)
                {
                    // The position is copied onto the selected Audio each tick so that bound
                    // progress controls can update.
                    AudioFile.CurrentAudioPosition = DependencyService.Get<IAudioPlayer>().GetCurrentPlayTime();
                    if (DependencyService.Get<IAudioPlayer>().CheckFinishedPlayingAudio())
                    {
                        // When the player reports it has finished, the play button is shown again
                        // and the timer ends; if no audio is selected the timer keeps polling.
                        AudioFile.IsPlayVisible = true;
                        return false;
                    }
                }

                return true;
            });
        }

        /// <summary>
        /// Gets the agents notes.
        /// </summary>
        /// <returns>The agents notes.</returns>
        private async Task<ObservableCollection<Notes>> GetAgentsNotes()
        {
            try
            {
                var agentNotes = new ObservableCollection<Notes>();
                // An empty incident Guid means there is no open incident, so the user gets the
                // closed-incident alert, an empty collection comes back and skip stays where it
                // is.
                if (App.IncidentId != default(Guid))
                {
                var tokenSource = new CancellationTokenSource();

                // The client is resolved from the service container, and the page is requested
                // using the shared skip offset and take size.
                var response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                    .GetAgentLeadNarratives(App.AgentId, App.IncidentId, false, App.AuthToken, tokenSource.Token, skip, take);

                // A failed response shows the server's message and returns an empty collection
                // without moving skip, so the next load asks for the same page again.
                if (!response.Success)
                {
                    await ShowPopup("Alert", response.Message, "Ok");
                    return agentNotes;
                }

                // Items are sorted by TimeStamp and then grouped by calendar date, so every group
                // covers one day in ascending order; for example, stamps of day 2 at 10:00, day 1
                // at 09:00 and day 1 at 15:00 produce [day 1 09:00, day 1 15:00] and [day 2
                // 10:00].
                var list = response.Data.OrderBy(x => x.TimeStamp).GroupBy(x => x.TimeStamp.Date).Select(y => y.ToList()).ToList();

                foreach (var narrativeList in list)
                {
                    // Days are matched on the formatted string (full month name, two-digit day,
                    // four-digit year, in the current culture), and the check runs against
                    // NotesItem, so a day shown by an earlier page takes the merge branch below.
                    if (NotesItem == null || !NotesItem.Any(s => s.Date == narrativeList.Select(x => x.TimeStamp.Date).FirstOrDefault().ToString("MMMM dd yyyy")))
                    {
                            var narative = new Notes
                            {
                                Date = narrativeList.Select(x => x.TimeStamp.Date).FirstOrDefault().ToString("MMMM dd yyyy")
                            };

                            var narrativeNotes = new List<string>();
                            var videos = new List<Video>();
                            var photos = new List<Photo>();
                            var audios = new List<Audio>();

                            foreach (var nar in narrativeList)
                            {
                                if (!string.IsNullOrEmpty(nar.Text))
                                    narrativeNotes.Add(nar.Text);

                                foreach (var artifact in nar.DigitalArtifacts)
                                {
                                    if (artifact != null)
                                    {
                                        // A Uri that does not yet contain "?sv=" gets a shared
                                        // access signature from KeyVaultManager appended, while a
                                        // signed one is left as it is so that re-reading the same
                                        // artifact never adds the signature twice; a null Uri
                                        // stays null.
                                        artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=")
                                            ? artifact.Uri
                                            : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri, false);

                                        if (artifact.ThumnailUri != null)
                                        {
                                            artifact.ThumnailUri = artifact.ThumnailUri.Contains("?sv=")
                                                ? artifact.ThumnailUri
                                                : artifact.ThumnailUri + KeyVaultManager.GetFileAccessSignature(artifact.ThumnailUri, false);
                                        }

                                        // FileType is compared case-sensitively with "Video",
                                        // "Photo" and "Audio", and any other type is skipped.
                                        if (artifact.FileType.Equals("Video"))
                                        {
                                            // When the artifact has no thumbnail URI, the
                                            // thumbnail is generated from the video URI by
                                            // IThumbnail, and a missing duration is worked out the
                                            // same way.
                                            var video = new Video
                                            {
                                                Path = artifact.Uri,
                                                Thumbnail = artifact.ThumnailUri == null
                                                    ? DependencyService.Get<IThumbnail>().GetThumbNail(artifact.Uri, false)
                                                    : ImageSource.FromUri(new Uri(artifact.ThumnailUri)),
                                                VideoTimeSpan = artifact.VideoTimeSpan == null
                                                    ? DependencyService.Get<IThumbnail>().GetVideoLength(artifact.Uri)
                                                    : artifact.VideoTimeSpan,
                                                Caption = artifact.Caption
                                            };
                                            videos.Add(video);
                                        }
                                        else if (artifact.FileType.Equals("Photo"))
                                        {
                                            photos.Add(new Photo
                                            {
                                                Path = artifact.Uri,
                                                Caption = artifact.Caption
                                            });
                                        }
                                        else if (artifact.FileType.Equals("Audio"))
                                        {
                                            var audio = new Audio
                                            {
                                                AudioName = artifact.Name,
                                                AudioURL = artifact.Uri,
                                                Caption = artifact.Caption
                                            };
                                            audios.Add(audio);
                                        }
                                    }
                                }
                            }

                            narative.Audios = audios;
                            narative.NarrativeNotes = narrativeNotes;
                            narative.Photos = photos;
                            narative.Videos = videos;

                            // Only newly seen days go into the returned collection; the caller
                            // either appends it or uses it as the whole list.
                            agentNotes.Add(narative);
                    }
                    else
                    {
                        // The existing entry for this day is looked up again by its formatted date
                        // string and updated in place, so nothing for this day is added to the
                        // returned collection.
                        var notes = NotesItem.FirstOrDefault(s => s.Date == narrativeList.Select(x => x.TimeStamp.Date).FirstOrDefault().ToString("MMMM dd yyyy"));
                        if (notes != null)
                        {
                            var narrativeNotes = new List<string>();
                            var videos = new List<Video>();
                            var photos = new List<Photo>();
                            var audios = new List<Audio>();

                            foreach (var narative in narrativeList)
                            {
                                if (!string.IsNullOrEmpty(narative.Text))
                                    narrativeNotes.Add(narative.Text);

                                foreach (var artifact in narative.DigitalArtifacts)
                                {
                                    if (artifact != null)
                                    {
                                        artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=")
                                            ? artifact.Uri
                                            : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri, false);

                                        if (artifact.ThumnailUri != null)
                                        {
                                            artifact.ThumnailUri = artifact.ThumnailUri.Contains("?sv=")
                                                ? artifact.ThumnailUri
                                                : artifact.ThumnailUri + KeyVaultManager.GetFileAccessSignature(artifact.ThumnailUri, false);
                                        }

                                        if (artifact.FileType.Equals("Video"))
                                        {
                                            var video = new Video
                                            {
                                                Path = artifact.Uri,
                                                Thumbnail = artifact.ThumnailUri == null
                                                    ? DependencyService.Get<IThumbnail>().GetThumbNail(artifact.Uri, false)
                                                    : ImageSource.FromUri(new Uri(artifact.ThumnailUri)),
                                                VideoTimeSpan = artifact.VideoTimeSpan == null
                                                    ? DependencyService.Get<IThumbnail>().GetVideoLength(artifact.Uri)
                                                    : artifact.VideoTimeSpan,
                                                Caption = artifact.Caption
                                            };
                                            videos.Add(video);
                                        }
                                        else if (artifact.FileType.Equals("Photo"))
                                        {
                                            photos.Add(new Photo
                                            {
                                                Path = artifact.Uri,
                                                Caption = artifact.Caption
                                            });
                                        }
                                        else if (artifact.FileType.Equals("Audio"))
                                        {
                                            var audio = new Audio
                                            {
                                                AudioName = artifact.Name,
                                                AudioURL = artifact.Uri,
                                                Caption = artifact.Caption
                                            };
                                            audios.Add(audio);
                                        }
                                    }
                                }
                            }

                            if (narrativeNotes.Any())
                            {
                                // New text lines are appended after the entry's existing lines,
                                // keeping their time order.
                                notes.NarrativeNotes = notes.NarrativeNotes.Concat(narrativeNotes).ToList();
                            }

                            if (audios.Any())
                            {
                                // Union drops items that the default equality comparer of the
                                // media type counts as equal, and keeps the existing items ahead
                                // of the new ones.
                                notes.Audios = notes.Audios.Union(audios).ToList();
                            }

                            if (photos.Any())
                            {
                                notes.Photos = notes.Photos.Union(photos).ToList();
                            }

                            if (videos.Any())
                            {
                                notes.Videos = notes.Videos.Union(videos).ToList();
                            }
                        }
                    }
                }

                    // The offset advances by the configured page size rather than by the number of
                    // items returned; with a size of 10, skip goes from 0 to 10 and the next call
                    // asks for items starting at 10.
                    skip += App.LoadMoreItemCount;
                }
                else
                {
                    await ShowPopup("Alert", AppResource.IncidentClosedAlertMessage, "Ok");
                }

                return agentNotes;
            }
            catch (Exception e)
            {
                // Any exception is shown to the user, and null is returned so that callers can
                // tell it apart from an empty page.
                await ShowPopup("Alert", e.Message, "Ok");
                return null;
            }
        }

        private async void LoadMoreNotes(object obj)
        {
            // This guard stops loads from overlapping, since concurrent calls would read and
            // advance the same skip offset.
            if (IsLoadMoreNotes || IsBusy)
                return;
            take = App.LoadMoreItemCount; 
            IsLoadMoreNotes = true;
            var narrativeList = await GetAgentsNotes();

            if (narrativeList != null)
            {
                // When the first load left NotesItem null, this page becomes the entire list.
                if (NotesItem == null)
                {
                    NotesItem = narrativeList;
                }
                else
                {
                    // Only the new days get appended here, because days already present were
                    // merged in place by GetAgentsNotes.
                    foreach (var narrative in narrativeList)
                    {
                        NotesItem.Add(narrative);
                    }
                }
            }
            // The flag is cleared even when the page came back null, so later scrolling can retry.
            IsLoadMoreNotes = false;
        }
        #endregion
    }
}
