/*
 * Drives a page where an agent adds typed notes, recorded audio, videos and photos to one
 * narrative of an investigative lead, and browses the media already stored for that narrative
 * kind. The constructor builds a single LeadNarrative with a fresh Id that every later save
 * reuses. It then loads the first page of stored narratives on the main thread and sorts their
 * artifacts into the Audios, VideoList and PhotoList collections. Audio and photo captures upload
 * their file through BaseViewModel.UploadFileInAzure, while videos arrive in AddVideo with a blob
 * path. Each capture then appends a DigitalArtifact to the shared narrative, can post a geotagged
 * EvidenceItem, and resends the whole narrative to the create endpoint picked by the narrative
 * name. Per-type skip counters track how many items are listed so the load-more commands ask for
 * the next page, and MessagingCenter messages hand caption popups and captured video files to the
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GarviTec;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.Interface;
using GarviTec.Models;
using GarviTec.ViewModels;
using GarviTec.ViewModels.Communications;
using GarviTec.Views;
using FFImageLoading;
using TORRERIO.Core.Interface;
using TORRERIO.Core.Models;
using TORRERIO.Core.Models.Enums;
using TORRERIO.Core.Views;
using Models.Brief;
using Models.Evidence;
using Models.Lead;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Models.Evidence;
using ZaltaTo.Captin.Models.Lead;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.TORRERIO;
using Xamarin.Essentials;
using Xamarin.Forms;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;
using PluginPermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace TORRERIO.Core.ViewModels
{
    /// <summary>
    /// Preserve with AllMembers set keeps every member from being stripped by the linker; the
    /// commands and properties here are reached only through bindings, so none of them has a direct
    /// code reference that would keep it alive.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class NotesViewModel : GarviTec.ViewModels.BaseViewModel
    {
        #region Fields
        private string recordingName;
        private string currentDate;
        private string currentTime;
        private string currentLocation;
        private string timerLabel;
        /// <summary>
        /// Local path returned by IRecord.StopRecord; SendRecording uploads the file at this path,
        /// so a recording has to be stopped before it can be sent.
        /// </summary>
        private string recentAudioFilePath;

        /// <summary>
        /// True from the first successful start until a stop or reset, and it stays true while
        /// paused. StartRecording reads it to choose between a fresh start and ResumeRecording, and
        /// the Stop and Reset commands are enabled only while it is set.
        /// </summary>
        private bool isRecordingAudio;
        /// <summary>
        /// True only while audio is actively being captured. The one-second timer advances only
        /// while it is set, and the screen-off handler pauses only when it is set, so a paused
        /// session is left alone.
        /// </summary>
        private bool isRecord;
        private bool isRecordButtonVisible;
        private bool isPauseButtonVisible;
        private bool isDetailGridVisible;
        private bool isPopupOpen;
        /// <summary>
        /// Cleared when a recording stops and set once a named recording starts saving in
        /// SendRecording.
        /// </summary>
        private bool isSaveAudio;

        /// <summary>
        /// Elapsed recording time, formatted as minutes and seconds into TimerLabel on each tick of
        /// RunTimer.
        /// </summary>
        private TimeSpan timerValue;
        /// <summary>
        /// The audio item currently playing, or null when nothing plays; the 250 ms position timer
        /// writes into it and StopAudio clears it.
        /// </summary>
        private Audio audioFile;

        private ObservableCollection<Audio> audios;
        private bool isAudioLoading;

        private bool isAudioEvidenceItemChecked;
        private bool isPhotoEvidenceItemChecked;
        private bool isVideoEvidenceItemChecked;

        private bool isLoadMoreAudios;
        /// <summary>
        /// Number of audio items already shown. It is sent as the skip offset of the next audio
        /// page request and goes up by one for each recording saved here.
        /// </summary>
        private int skipAudios;

        private string notes;

        private ObservableCollection<Video> videoList;
        private string videoDirectory;
        private bool isVideoLoading;
        private string videoCaption;
        private bool isLoadMoreVideos;
        private int skipVideos;

        private ObservableCollection<Photo> photoList;
        private string photoDirectory;
        private bool isPhotoLoading;
        private string photoCaption;
        private bool isLoadMorePhotos;
        private int skipPhotos;

        private InvestigativeLead investigativeLead;

        /// <summary>
        /// Starts as "Add Notes" and changes to "Update Notes" after the first successful text
        /// save.
        /// </summary>
        private string noteButtonText = "Add Notes";
        #endregion

        #region Field to check camera and permission popup open
        /// <summary>
        /// Public flags that other code can read. isCameraOpen is set only around the plugin video
        /// capture, and isPermissionPopupOpen only while RecordVideo is waiting on permission
        /// prompts.
        /// </summary>
        public bool isCameraOpen;
        public bool isPermissionPopupOpen;
        #endregion
        #region Properties

        /// <summary>
        /// Guard that blocks a second audio save while one is running; SendRecording releases it in
        /// its finally block.
        /// </summary>
        private bool canSaveAudio = true;
        /// <summary>
        /// Page size for audio load-more requests, starting at App.LoadMoreItemCount.
        /// </summary>
        private int takeAudios = App.LoadMoreItemCount;

        /// <summary>
        /// A new source is created before each narrative save and each evidence post and stored
        /// here; nothing in this class cancels it.
        /// </summary>
        public CancellationTokenSource cancelToken { get; set; }
        /// <summary>
        /// Compared against the NarrativeType descriptions for Case, Event and
        /// RecommendedDisposition. It decides which lead collection the first fetch fills and which
        /// create endpoint every save calls.
        /// </summary>
        private string narrativeName { get; set; }
        /// <summary>
        /// The one narrative this page builds. It collects the note text and every artifact added
        /// here, and the whole object is resent on each save.
        /// </summary>
        private LeadNarrative narrative { get; set; }

        public ICommand LoadMoreAudioCommand { get; set; }

        /// <summary>
        /// Text bound to the note editor; it reaches the narrative only when AddNotesCommand runs.
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
                OnPropertyChanged(nameof(Notes));
            }
        }

        public bool IsLoadMoreAudios
        {
            get
            {
                return isLoadMoreAudios;
            }
            set
            {
                isLoadMoreAudios = value;
                OnPropertyChanged(nameof(IsLoadMoreAudios));
            }
        }

        public string RecordName
        {
            get
            {
                return recordingName;
            }
            set
            {
                recordingName = value;
                OnPropertyChanged(nameof(RecordName));
            }
        }

        public string CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                currentDate = value;
                OnPropertyChanged(nameof(CurrentDate));
            }
        }

        public string CurrentTime
        {
            get
            {
                return currentTime;
            }
            set
            {
                currentTime = value;
                OnPropertyChanged(nameof(CurrentTime));
            }
        }

        public string CurrentLocation
        {
            get
            {
                return currentLocation;
            }
            set
            {
                currentLocation = value;
                OnPropertyChanged(nameof(CurrentLocation));
            }
        }

        public string TimerLabel
        {
            get
            {
                return timerLabel;
            }
            set
            {
                timerLabel = value;
                OnPropertyChanged(nameof(TimerLabel));
            }
        }

        public string RecentAudioFilePath
        {
            get
            {
                return recentAudioFilePath;
            }
            set
            {
                recentAudioFilePath = value;
                OnPropertyChanged(nameof(RecentAudioFilePath));
            }
        }

        /// <summary>
        /// Besides storing the flag, the setter hides the detail grid exactly while a session is
        /// active and asks Stop and Reset to re-query CanExecute, because both use EnableButton,
        /// which returns this flag.
        /// </summary>
        public bool IsRecordingAudio
        {
            get
            {
                return isRecordingAudio;
            }
            set
            {
                isRecordingAudio = value;
                IsDetailGridVisible = !value;
                OnPropertyChanged(nameof(IsRecordingAudio));
                (StopCommand as Command)?.ChangeCanExecute();
                (ResetCommand as Command)?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Setting this also sets IsPauseButtonVisible to the opposite value, so exactly one of the
        /// record and pause buttons is visible.
        /// </summary>
        public bool IsRecordButtonVisible
        {
            get
            {
                return isRecordButtonVisible;
            }
            set
            {
                isRecordButtonVisible = value;
                IsPauseButtonVisible = !value;
                OnPropertyChanged(nameof(IsRecordButtonVisible));
            }
        }

        public bool IsPauseButtonVisible
        {
            get
            {
                return isPauseButtonVisible;
            }
            set
            {
                isPauseButtonVisible = value;
                OnPropertyChanged(nameof(IsPauseButtonVisible));
            }
        }

        public bool IsDetailGridVisible
        {
            get
            {
                return isDetailGridVisible;
            }
            set
            {
                isDetailGridVisible = value;
                OnPropertyChanged(nameof(IsDetailGridVisible));
            }
        }

        public bool IsPopupOpen
        {
            get
            {
                return isPopupOpen;
            }
            set
            {
                isPopupOpen = value;
                OnPropertyChanged(nameof(IsPopupOpen));
            }
        }

        public bool IsSaveAudio
        {
            get
            {
                return isSaveAudio;
            }
            set
            {
                isSaveAudio = value;
                OnPropertyChanged(nameof(IsSaveAudio));
            }
        }

        public bool IsAudioLoading
        {
            get
            {
                return isAudioLoading;
            }
            set
            {
                isAudioLoading = value;
                OnPropertyChanged(nameof(IsAudioLoading));
            }
        }

        public Audio AudioFile
        {
            get
            {
                return audioFile;
            }
            set
            {
                audioFile = value;
                OnPropertyChanged(nameof(AudioFile));
            }
        }

        public ObservableCollection<Audio> Audios
        {
            get
            {
                return audios;
            }
            set
            {
                audios = value;
                OnPropertyChanged(nameof(Audios));
            }
        }

        public bool IsLoadMoreVideos
        {
            get
            {
                return isLoadMoreVideos;
            }
            set
            {
                isLoadMoreVideos = value;
                OnPropertyChanged(nameof(IsLoadMoreVideos));
            }
        }

        public ObservableCollection<Video> VideoList
        {
            get
            {
                return videoList;
            }
            set
            {
                videoList = value;
                OnPropertyChanged(nameof(VideoList));
            }
        }

        public bool IsVideoLoading
        {
            get
            {
                return isVideoLoading;
            }
            set
            {
                isVideoLoading = value;
                OnPropertyChanged(nameof(IsVideoLoading));
            }
        }

        public string VideoCaption
        {
            get
            {
                return videoCaption;
            }
            set
            {
                videoCaption = value;
                OnPropertyChanged(nameof(VideoCaption));
            }
        }

        public bool IsLoadMorePhotos
        {
            get
            {
                return isLoadMorePhotos;
            }
            set
            {
                isLoadMorePhotos = value;
                OnPropertyChanged(nameof(IsLoadMorePhotos));
            }
        }

        public ObservableCollection<Photo> PhotoList
        {
            get
            {
                return photoList;
            }
            set
            {
                photoList = value;
                OnPropertyChanged(nameof(PhotoList));
            }
        }

        public bool IsPhotoLoading
        {
            get
            {
                return isPhotoLoading;
            }
            set
            {
                isPhotoLoading = value;
                OnPropertyChanged(nameof(IsPhotoLoading));
            }
        }

        public string PhotoCaption
        {
            get
            {
                return photoCaption;
            }
            set
            {
                photoCaption = value;
                OnPropertyChanged(nameof(PhotoCaption));
            }
        }

        /// <summary>
        /// Set to true before a photo or video caption popup is requested; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool IsPhotoPopup { get; set; }

        public InvestigativeLead InvestigativeLead
        {
            get
            {
                return investigativeLead;
            }
            set
            {
                investigativeLead = value;
                OnPropertyChanged(nameof(InvestigativeLead));
            }
        }

        public DelegateCommand BackCommand { get; set; }
        public DelegateCommand PhotoCommand { get; set; }
        public ICommand AddPhotoCaptionCommand { get; set; }
        public ICommand AddVideoCaptionCommand { get; set; }
        public DelegateCommand VideoCommand { get; set; }
        public ICommand RecordCommad { get; set; }
        public ICommand StopCommand { get; set; }
        public ICommand PauseCommand { get; set; }
        public ICommand ResetCommand { get; set; }
        public ICommand SendAudioCommand { get; set; }
        public DelegateCommand SelectedVideoCommand { get; set; }
        public DelegateCommand SelectedPhotoCommand { get; set; }
        public ICommand PlayAudioCommand { get; set; }
        public ICommand PauseAudioCommand { get; set; }

        public string NoteButtonText
        {
            get
            {
                return noteButtonText;
            }
            set
            {
                noteButtonText = value;
                OnPropertyChanged(nameof(NoteButtonText));
            }
        }
        public ICommand AddNotesCommand { get; set; }
        public ICommand LoadMoreVideoCommand { get; set; }

        private int takeVideos = App.LoadMoreItemCount;

        /// <summary>
        /// Page size for the first, unfiltered fetch in GetNarrativeWithArtifacts.
        /// </summary>
        private int take = App.LoadMoreItemCount;

        public ICommand LoadMorePhotoCommand { get; set; }

        private int takePhotos = App.LoadMoreItemCount;

        /// <summary>
        /// When checked, SendRecording also posts the recording as an evidence item; every
        /// completed save clears it.
        /// </summary>
        public bool IsAudioEvidenceItemChecked
        {
            get
            {
                return isAudioEvidenceItemChecked;
            }
            set
            {
                isAudioEvidenceItemChecked = value;
                OnPropertyChanged(nameof(IsAudioEvidenceItemChecked));
            }
        }

        /// <summary>
        /// Same role for photos in SetPhotoList, which clears it after each upload.
        /// </summary>
        public bool IsPhotoEvidenceItemChecked
        {
            get
            {
                return isPhotoEvidenceItemChecked;
            }
            set
            {
                isPhotoEvidenceItemChecked = value;
                OnPropertyChanged(nameof(IsPhotoEvidenceItemChecked));
            }
        }

        /// <summary>
        /// Same role for videos: SetVideoList writes it as "True" or "False" into the stored video
        /// record and then clears it.
        /// </summary>
        public bool IsVideoEvidenceItemChecked
        {
            get
            {
                return isVideoEvidenceItemChecked;
            }
            set
            {
                isVideoEvidenceItemChecked = value;
                OnPropertyChanged(nameof(IsVideoEvidenceItemChecked));
            }
        }


        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for NotesViewModel class
        /// </summary>
        public NotesViewModel(string narrativeName, InvestigativeLead lead)
        {
            // The lead has to be assigned before InitializeNarrative runs, because that method
            // reads InvestigativeLead.Id; a null lead throws at that point.
            this.narrativeName = narrativeName;
            InvestigativeLead = lead;

            // The lists are created before the fetch so that SetNarrativeItems and the bindings
            // always have collections to add to.
            PhotoList = new ObservableCollection<Photo>();
            VideoList = new ObservableCollection<Video>();
            Audios = new ObservableCollection<Audio>();

            InitializeNarrative();

            InitialiseCommands();

            // Besides setting the starting button and label state, this starts the recording timer
            // and the clock timers, which repeat for the life of the app.
            InitialiseProperties();

            // The fetch is queued on the main thread instead of being awaited, so the constructor
            // returns before any data arrives. InitializeNarrativeData runs only after the fetch
            // completes, and the loading flags show progress meanwhile.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetNarrativeWithArtifacts();
                InitializeNarrativeData();
            });
            // Whenever any sender publishes "ScreenOff", an active recording is paused; a session
            // that is already paused or stopped is not touched.
            MessagingCenter.Subscribe<object>(this, "ScreenOff", (sender) =>
            {
                if (isRecord)
                {
                    PauseRecording();
                }
            });
        }
        #endregion

        #region Methods




        /// <summary>
        /// Wires each button to its handler. Stop and Reset get EnableButton as their CanExecute,
        /// so they respond only while IsRecordingAudio is true. Play and pause of listed audio take
        /// the tapped Audio item as their parameter.
        /// </summary>
        private void InitialiseCommands()
        {
            BackCommand = new DelegateCommand(PopAction);
            AddNotesCommand = new Command(AddNotesToInvestigativeLead);
            RecordCommad = new Command(StartRecording);
            StopCommand = new Command(StopRecording, EnableButton);
            PauseCommand = new Command(PauseRecording);
            ResetCommand = new Command(ResetRecording, EnableButton);
            SendAudioCommand = new Command(SendRecording);
            PlayAudioCommand = new Command<object>(StartPlayingAudio);
            PauseAudioCommand = new Command<object>(PauseAudio);
            LoadMoreAudioCommand = new Command(LoadMoreAudios);

            VideoCommand = new DelegateCommand(RecordVideo);
            SelectedVideoCommand = new DelegateCommand(PlayVideo);
            AddVideoCaptionCommand = new Command(AddVideoCaption);
            LoadMoreVideoCommand = new Command(LoadMoreVideos);

            PhotoCommand = new DelegateCommand(SnapPhoto);
            SelectedPhotoCommand = new DelegateCommand(PreviewPhoto);
            AddPhotoCaptionCommand = new Command(AddPhotoCaption);
            LoadMorePhotoCommand = new Command(LoadMorePhotos);
        }

        /// <summary>
        /// IsRecordButtonVisible set to true also hides the pause button, and TimerLabel starts as
        /// 00:00 from a zero TimeSpan. RunTimer and SetDateTime then start timers whose callbacks
        /// always return true, so they never stop.
        /// </summary>
        private void InitialiseProperties()
        {
            IsRecordingAudio = false;
            IsRecordButtonVisible = true;
            TimerLabel = String.Format("{0:mm\\:ss}", default(TimeSpan));
            IsPopupOpen = false;
            RecordName = String.Empty;

            RunTimer();
            SetDateTime();
        }

        /// <summary>
        /// Builds the one narrative that every save on this page sends: a new Id, the lead's Id,
        /// the agent from App.AgentId, empty text, the current UTC time and an empty artifact list.
        /// Because the Id never changes afterwards, repeated saves target the same narrative, and
        /// the save handlers replace the lead's copy by this Id.
        /// </summary>
        private void InitializeNarrative()
        {
            // Create lead narrative first
            narrative = new LeadNarrative();
            narrative.Id = Guid.NewGuid();
            narrative.InvestigativeLeadId = InvestigativeLead.Id;
            narrative.AgentId = App.AgentId;
            narrative.Text = string.Empty;
            narrative.TimeStamp = DateTime.UtcNow;
            narrative.DigitalArtifacts = new List<DigitalArtifact>();
        }


        #region Get Narratives with Artifact Method

        /// <summary>
        /// Offset for the first fetch. Nothing in this class changes it, so that fetch always
        /// starts at the first record.
        /// </summary>
        private int skip = 0;

        /// <summary>
        /// Requests this lead's narratives of the current kind with every file type (a null
        /// filter), starting at skip and using take as the page size. The result goes into the lead
        /// collection whose NarrativeType description equals narrativeName; a name that matches
        /// none of the three leaves every collection unchanged. A failed response shows its
        /// message, and an exception shows NullErrorMessage for a null lead or ErrorMessage plus
        /// the exception text. Each path clears the busy and loading flags.
        /// </summary>
        private async Task GetNarrativeWithArtifacts()
        {
            try
            {
                IsBusy = true;
                IsAudioLoading = true;
                IsVideoLoading = true;
                IsPhotoLoading = true;
                CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                ApiResult<List<LeadNarrative>> response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetNarrativesWithArtifactsByLeadId(InvestigativeLead.Id, narrativeName, App.AgentId, App.AuthToken, cancellationTokenSource.Token, null, skip, take);

                // A successful response with null Data matches neither branch and only clears the
                // flags below.
                if (response.Success && response.Data != null)
                {
                    if (narrativeName.Equals(EnumExtension.GetDescription(NarrativeType.Case)))
                    {
                        InvestigativeLead.LeadNarratives = new ObservableCollection<LeadNarrative>(response.Data);
                    }
                    else if (narrativeName.Equals(EnumExtension.GetDescription(NarrativeType.Event)))
                    {
                        InvestigativeLead.EventNarratives = new ObservableCollection<LeadNarrative>(response.Data);
                    }
                    else if (narrativeName.Equals(EnumExtension.GetDescription(NarrativeType.RecommendedDisposition)))
                    {
                        InvestigativeLead.DispositionNarratives = new ObservableCollection<LeadNarrative>(response.Data);
                    }
                    IsBusy = false;
                }
                else if (!response.Success)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", response.Message, "Ok");
                }
                IsBusy = false;
                IsAudioLoading = false;
                IsVideoLoading = false;
                IsPhotoLoading = false;
            }
            catch (Exception exc)
            {
                IsBusy = false;
                IsAudioLoading = false;
                IsVideoLoading = false;
                IsPhotoLoading = false;
                await ShowPopup("Alert", InvestigativeLead == null ? NullErrorMessage : ErrorMessage + exc.Message, "Ok");
            }
        }

        /// <summary>
        /// Walks the lead collection that matches narrativeName and lets SetNarrativeItems sort
        /// each artifact into the audio, video or photo list. The skip counters then go up by the
        /// list sizes so load-more requests start after what is already shown. For example, a first
        /// page that yields 3 audios, 2 videos and no photos leaves skipAudios at 3, skipVideos at
        /// 2 and skipPhotos at 0.
        /// </summary>
        private void InitializeNarrativeData()
        {
            IsVideoLoading = true;
            IsAudioLoading = true;
            IsPhotoLoading = true;

            // Each branch needs a matching name, a non-null lead and at least one narrative in
            // that collection; otherwise no items are added and only the counters and flags are
            // updated.
            if (narrativeName == EnumExtension.GetDescription(NarrativeType.Case) && InvestigativeLead != null && InvestigativeLead.LeadNarratives.Any())
                foreach (LeadNarrative narrative in InvestigativeLead.LeadNarratives)
                    SetNarrativeItems(narrative);
            else if (narrativeName == EnumExtension.GetDescription(NarrativeType.Event) && InvestigativeLead != null && InvestigativeLead.EventNarratives.Any())
                foreach (LeadNarrative narrative in InvestigativeLead.EventNarratives)
                    SetNarrativeItems(narrative);
            else if (narrativeName == EnumExtension.GetDescription(NarrativeType.RecommendedDisposition) && InvestigativeLead != null && InvestigativeLead.DispositionNarratives.Any())
                foreach (LeadNarrative narrative in InvestigativeLead.DispositionNarratives)
                    SetNarrativeItems(narrative);

            // Increase the skip count by audioList,videoList and photoList Count of after added to narrative
            skipAudios += Audios.Count;
            skipVideos += VideoList.Count;
            skipPhotos += PhotoList.Count;

            IsBusy = false;
            IsVideoLoading = false;
            IsAudioLoading = false;
            IsPhotoLoading = false;
        }

        /// <summary>
        /// A null narrative adds nothing.
        /// </summary>
        private void SetNarrativeItems(LeadNarrative narrative)
        {
            if (narrative != null)
            {
                // OrderBy on FileType followed by OrderByDescending on CreatedUTC lists the newest
                // first. The second sort is stable, so artifacts with equal CreatedUTC keep their
                // FileType order.
                foreach (DigitalArtifact artifact in narrative.DigitalArtifacts.OrderBy(s => s.FileType).OrderByDescending(s => s.CreatedUTC))
                {
                    // The file URI, and the thumbnail URI when present, get the result of
                    // KeyVaultManager.GetFileAccessSignature appended before the display item is
                    // built from them.
                    artifact.Uri = artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri);
                    if (artifact.ThumnailUri != null)
                        artifact.ThumnailUri = artifact.ThumnailUri + KeyVaultManager.GetFileAccessSignature(artifact.ThumnailUri);

                    // The media type is chosen by extension text found anywhere in the URI,
                    // checked in this order: .mp4 or .mov gives a video, .png or .jpg a photo, and
                    // .mp3 or .wav an audio item. An artifact that matches none is skipped. A
                    // video without a stored thumbnail or length gets them from IThumbnail using
                    // its URI.
                    if (artifact.Uri.Contains(".mp4") || artifact.Uri.Contains(".mov"))
                        VideoList.Add(new Video
                        {
                            Name = artifact.Name,
                            Thumbnail = artifact.ThumnailUri == null ? DependencyService.Get<IThumbnail>().GetThumbNail(artifact.Uri) : ImageSource.FromUri(new Uri(artifact.ThumnailUri)),
                            VideoTimeSpan = artifact.VideoTimeSpan == null ? DependencyService.Get<IThumbnail>().GetVideoLength(artifact.Uri) : artifact.VideoTimeSpan,
                            Path = artifact.Uri,
                            Caption = artifact.Caption
                        });
                    else if (artifact.Uri.Contains(".png") || artifact.Uri.Contains(".jpg"))
                        PhotoList.Add(new Photo()
                        {
                            NarrativeImage = artifact.Uri,
                            Caption = artifact.Caption,
                            Name = artifact.Name
                        });
                    else if (artifact.Uri.Contains(".mp3") || artifact.Uri.Contains(".wav"))
                        Audios.Add(new Audio { AudioName = artifact.Name, Caption = artifact.Caption, AudioURL = artifact.Uri });
                }
            }
        }
        #endregion

        #region TORRERIO Application Methods

        /// <summary>
        /// Back navigation: pops the current page off the main page's navigation stack.
        /// </summary>
        private async void PopAction(object obj)
        {
            await Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// This is async void, so callers do not wait for the popup; the code after a DisplayAlert
        /// call runs at once.
        /// </summary>
        private async void DisplayAlert(string message)
        {
            await BaseViewModel.ShowPopup("Alert", message, "OK");
        }

        #endregion

        #region Work on side 
        /// <summary>
        /// Async Method for Creating new narrative
        /// </summary>
        /// <param name="narrativeName"></param>
        /// <param name="fileType"></param>
        private async Task CreateOrUpdateNarrativeWithDigitalArtifact(string narrativeName, string fileType)
        {
            // Sends the whole shared narrative, including its text and every artifact added so
            // far. A Case name goes to CreateLeadNarrative, an Event name to CreateEventNarrative,
            // and any other name to CreateDispositionNarrative. On success the lead's matching
            // collection is updated to hold this narrative at the top. On failure the artifact of
            // fileType is withdrawn and the server message is shown. Exceptions end in a popup and
            // are not rethrown.
            try
            {
                cancelToken = new CancellationTokenSource();
                var client = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                if (narrativeName.Equals(EnumExtension.GetDescription(NarrativeType.Case)))
                {
                    var response = await client.CreateLeadNarrative(narrative, App.AuthToken, cancelToken.Token);

                    if (response != null && response.Success)
                    {
                        // On success the timestamp is converted from UTC to local time before the
                        // narrative appears in the lead list; .Value expects the conversion to
                        // return a value.
                        DateTime? time = TimeConversion.UTCtimetoLocal(narrative.TimeStamp);
                        narrative.TimeStamp = time.Value;

                        // Video saves skip the "saved" popup; every other type, text included,
                        // shows it.
                        if (!fileType.Equals(EnumExtension.GetDescription(FileType.Video)))
                            await ShowPopup("Notes", AppResource.NoteSavedMessage, "OK");

                        // Any earlier copy with the same Id is removed and the narrative is
                        // inserted at index 0, so after each save the list holds it once, at the
                        // top.
                        if (InvestigativeLead.LeadNarratives.Any(s => s.Id == narrative.Id))
                        {
                            InvestigativeLead.LeadNarratives.Remove(InvestigativeLead.LeadNarratives.First(s => s.Id == narrative.Id));
                        }

                        InvestigativeLead.LeadNarratives.Insert(0, narrative);

                        // Only a text save changes the button label; the text copy targets the
                        // entry with this Id, which is the narrative just inserted.
                        if (fileType.Equals(EnumExtension.GetDescription(FileType.Text)))
                        {
                            NoteButtonText = "Update Notes";

                            var countNarrative = InvestigativeLead.LeadNarratives.FirstOrDefault(s => s.Id == narrative.Id);
                            if (countNarrative != null)
                            {
                                countNarrative.Text = narrative.Text;
                            }
                        }
                    }
                    else if (!response.Success)
                    {
                        // The artifact just added for this file type is taken back out of the
                        // narrative and its display list, so it is not resent with the next save.
                        RemoveFile(fileType);
                        await ShowPopup("Alert", response.Message, "Ok");
                        return;
                    }
                }
                else if (narrativeName.Equals(EnumExtension.GetDescription(NarrativeType.Event)))
                {
                    var response = await client.CreateEventNarrative(narrative, App.AuthToken, cancelToken.Token);
                    if (response != null && response.Success)
                    {
                        // After an Event save, each artifact URI that is non-null and lacks "?sv="
                        // gets GetFileAccessSignature appended, and each thumbnail URI that is
                        // present and lacks the marker gets the same.
                        foreach (var artifact in narrative.DigitalArtifacts)
                        {
                            artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=") ? artifact.Uri : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri);
                            if (artifact.ThumnailUri != null && !artifact.ThumnailUri.Contains("?sv="))
                                artifact.ThumnailUri = artifact.ThumnailUri + KeyVaultManager.GetFileAccessSignature(artifact.ThumnailUri);
                        }

                        DateTime? time = TimeConversion.UTCtimetoLocal(narrative.TimeStamp);
                        narrative.TimeStamp = time.Value;

                        if (!fileType.Equals(EnumExtension.GetDescription(FileType.Video)))
                            await ShowPopup("Notes", AppResource.NoteSavedMessage, "OK");

                        if (InvestigativeLead.EventNarratives.Any(s => s.Id == narrative.Id))
                        {
                            InvestigativeLead.EventNarratives.Remove(InvestigativeLead.EventNarratives.First(s => s.Id == narrative.Id));
                        }

                        InvestigativeLead.EventNarratives.Insert(0, narrative);

                        if (fileType.Equals(EnumExtension.GetDescription(FileType.Text)))
                        {
                            NoteButtonText = "Update Notes";

                            var eventNarrative = InvestigativeLead.EventNarratives.FirstOrDefault(s => s.Id == narrative.Id);
                            if (eventNarrative != null)
                            {
                                eventNarrative.Text = narrative.Text;
                            }
                        }
                    }
                    else if (!response.Success)
                    {
                        RemoveFile(fileType);
                        await ShowPopup("Alert", response.Message, "Ok");
                        return;
                    }
                }
                else
                {
                    // Any name other than Case or Event is saved as a disposition narrative.
                    var response = await client.CreateDispositionNarrative(narrative, App.AuthToken, cancelToken.Token);
                    if (response != null && response.Success)
                    {
                        // The same signing pass as in the Event branch is applied after a
                        // disposition save.
                        foreach (var artifact in narrative.DigitalArtifacts)
                        {
                            artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=") ? artifact.Uri : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri);
                            if (artifact.ThumnailUri != null && !artifact.ThumnailUri.Contains("?sv="))
                                artifact.ThumnailUri = artifact.ThumnailUri + KeyVaultManager.GetFileAccessSignature(artifact.ThumnailUri);
                        }

                        DateTime? time = TimeConversion.UTCtimetoLocal(narrative.TimeStamp);
                        narrative.TimeStamp = time.Value;

                        if (!fileType.Equals(EnumExtension.GetDescription(FileType.Video)))
                            await ShowPopup("Notes", AppResource.NoteSavedMessage, "OK");

                        if (InvestigativeLead.DispositionNarratives.Any(s => s.Id == narrative.Id))
                        {
                            InvestigativeLead.DispositionNarratives.Remove(InvestigativeLead.DispositionNarratives.First(s => s.Id == narrative.Id));
                        }

                        InvestigativeLead.DispositionNarratives.Insert(0, narrative);

                        if (fileType.Equals(EnumExtension.GetDescription(FileType.Text)))
                        {
                            NoteButtonText = "Update Notes";

                            var dispositionNarrative = InvestigativeLead.DispositionNarratives.FirstOrDefault(s => s.Id == narrative.Id);
                            if (dispositionNarrative != null)
                            {
                                dispositionNarrative.Text = narrative.Text;
                            }
                        }
                    }
                    else if (!response.Success)
                    {
                        RemoveFile(fileType);
                        await ShowPopup("Alert", response.Message, "Ok");
                    }
                }
            }
            catch (Exception exc)
            {
                // NullErrorMessage is shown when there is no narrative; otherwise ErrorMessage is
                // followed by the exception text.
                await ShowPopup("Alert", narrative == null ? NullErrorMessage : ErrorMessage + exc.Message, "Ok");
            }
        }


        /// <summary>
        /// Method to Add Evidence Item
        /// </summary>
        /// <returns></returns>
        private async Task AddEvidenceItem(EvidenceItem evidenceItem)
        {
            try
            {
                // Asks for one location fix at default accuracy with a 10-second timeout. A null
                // fix shows the location error and posts nothing. The coordinates are written into
                // evidenceItem.Location, which has to be an existing object, and the item is
                // posted under App.IncidentId. Errors end in a popup and are not rethrown, so
                // callers go on to save the narrative either way.
                Location latLng = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Default, new TimeSpan(0, 0, 10)));

                if (latLng != null)
                {
                    evidenceItem.Location.Latitude = latLng.Latitude;
                    evidenceItem.Location.Longitude = latLng.Longitude;
                    cancelToken = new CancellationTokenSource();
                    var response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).AddEvidenceItem(evidenceItem, App.IncidentId, App.AuthToken, cancelToken.Token);
                    if (!response.Success)
                    {
                        await ShowPopup("Alert", response.Message, "OK");
                        return;
                    }
                }
                else
                {
                    await ShowPopup("Alert", BaseViewModel.LocationErrorMessage, "Ok");
                }
            }
            catch (Exception exception)
            {
                await ShowPopup("Alert", exception.Message, "Ok");
            }
        }
        #endregion

        #region Remove File
        /// <summary>
        /// Withdraws the latest artifact of the given type after a failed save. LastOrDefault picks
        /// the one added most recently, so when two Audio artifacts are on the narrative only the
        /// second is removed. A text save finds no artifact of its type and returns at once. The
        /// display item is matched on its URL against the artifact's Uri; new items are added with
        /// the same string as that Uri.
        /// </summary>
        private void RemoveFile(string fileType)
        {
            var artifact = narrative.DigitalArtifacts.LastOrDefault(a => a.FileType == fileType);
            if (artifact == null)
                return;
            narrative.DigitalArtifacts.Remove(artifact);

            if (fileType.Equals(EnumExtension.GetDescription(FileType.Audio)))
            {
                var audio = Audios.FirstOrDefault(a => a.AudioURL == artifact.Uri);
                if (audio != null)
                    Audios.Remove(audio);
            }
            else if (fileType.Equals(EnumExtension.GetDescription(FileType.Video)))
            {
                var video = VideoList.FirstOrDefault(v => v.Path == artifact.Uri);
                if (video != null)
                    VideoList.Remove(video);
            }
            else if (fileType.Equals(EnumExtension.GetDescription(FileType.Photo)))
            {
                var photo = PhotoList.FirstOrDefault(p => p.NarrativeImage == artifact.Uri);
                if (photo != null)
                    PhotoList.Remove(photo);
            }
        }
        #endregion

        #region Notes
        /// <summary>
        /// Saves the typed notes to the narrative
        /// </summary>
        private async void AddNotesToInvestigativeLead()
        {
            // The editor text is copied onto the shared narrative even when blank, but a save
            // happens only if it has a non-whitespace character; otherwise NoContentInNoteMessage
            // is shown. Because the text stays on the narrative, later media saves resend it too.
            IsBusy = true;
            narrative.Text = Notes;

            if (!string.IsNullOrEmpty(narrative.Text) && !string.IsNullOrWhiteSpace(narrative.Text))
                await CreateOrUpdateNarrativeWithDigitalArtifact(narrativeName, EnumExtension.GetDescription(FileType.Text));
            else
                await ShowPopup("Alert", AppResource.NoContentInNoteMessage, "OK");

            IsBusy = false;
        }
        #endregion

        #region Audio Methods

        /// <summary>
        /// Start Playing Audio
        /// </summary>
        private void StartPlayingAudio(object obj)
        {
            // Switching to a different item first shows the play icon on the old one and stops it;
            // StopAudio also clears AudioFile. Tapping the item already set as AudioFile skips
            // this and calls PlayAudio again.
            if (audioFile != null && audioFile != (Audio)obj)
            {
                AudioFile.IsPlayVisible = true;
                StopAudio();
            }

            if (obj is Audio)
            {
                // The field is assigned directly, so no AudioFile change notification is raised
                // here; the item's IsPlayVisible set to false switches it to its pause state.
                audioFile = (Audio)obj;
                audioFile.IsPlayVisible = false;

                // The URL is signed only when it is not null and lacks "?sv="; the result is
                // written back to the item, so later plays reuse the signed string.
                AudioFile.AudioURL = AudioFile.AudioURL == null || AudioFile.AudioURL.Contains("?sv=") ? AudioFile.AudioURL : AudioFile.AudioURL + KeyVaultManager.GetFileAccessSignature(AudioFile.AudioURL);
                var recentFile = AudioFile.AudioURL;
                DependencyService.Get<IAudioPlayer>().PlayAudio(recentFile);
                // Starts a 250 ms polling timer for this playback. Each new playback starts
                // another one.
                SetCurrentAudioPosition();
            }
        }

        /// <summary>
        /// Method to Pause Audio
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private void PauseAudio(object obj)
        {
            // Only Audio arguments are handled. The item shows its play icon again and the shared
            // player pauses, while AudioFile stays set, so the position timer keeps its target.
            if (obj is Audio)
            {
                ((Audio)obj).IsPlayVisible = true;
                DependencyService.Get<IAudioPlayer>().Pause();
            }
        }

        /// <summary>
        /// Stops Any Audio 
        /// </summary>
        public void StopAudio()
        {
            // Does nothing when no item is set. Otherwise AudioFile is cleared before the player
            // stops, which leaves any running position timer idle.
            if (AudioFile != null)
            {
                AudioFile = null;
                DependencyService.Get<IAudioPlayer>().Stop();
            }
        }

        /// <summary>
        /// Sets the Current Audio Position to Audio Player page
        /// </summary>
        private void SetCurrentAudioPosition()
        {
            // Polls every 250 ms and copies the player's current time onto the item. The timer
            // stops only when the player reports that playback finished while AudioFile is set,
            // and the play icon then returns. While AudioFile is null it keeps running without
            // doing any work.
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
            {
                if (AudioFile != null)
                {
                    AudioFile.CurrentAudioPosition = DependencyService.Get<IAudioPlayer>().GetCurrentPlayTime();
                    if (DependencyService.Get<IAudioPlayer>().CheckFinishedPlayingAudio())
                    {
                        AudioFile.IsPlayVisible = true;
                        return false;
                    }
                    return true;
                }
                return true;
            });
        }
        #endregion


        #region Record Audio Methods

        /// <summary>
        /// Method to Run Timer
        /// </summary>
        private void RunTimer()
        {
            // Ticks once a second for as long as the app runs, because the callback always returns
            // true. The time advances and TimerLabel is reformatted only while isRecord is set, so
            // a paused recording freezes the label.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (isRecord)
                {
                    timerValue += new TimeSpan(0, 0, 1);
                    TimerLabel = String.Format("{0:mm\\:ss}", timerValue);
                }
                return true;
            });
        }


        /// <summary>
        /// Starts the Recording
        /// </summary>
        private async void StartRecording()
        {
            try
            {
                // When IsRecordingAudio is false there is no session, and this branch requests
                // permissions and starts a new one. When it is true a session exists, which is
                // still the case after PauseRecording, so the record button then resumes instead.
                if (!IsRecordingAudio)
                {
                    // The flag is set before the permission prompts and set back to false if they
                    // are refused.
                    IsRecordingAudio = true;
                    var micStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Microphone);

                    PermissionStatus filestatus = PermissionStatus.Denied;

                    // On Android with major version 13 or later, the file permission comes from
                    // IReadImagesVideoPermission, which is checked first and requested only when
                    // not granted. Elsewhere the plugin Storage permission is requested and mapped
                    // to the Essentials status. Both this permission and the microphone must be
                    // granted before recording starts.
                    if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major >= 13)
                    {
                        IReadImagesVideoPermission permission = DependencyService.Get<IReadImagesVideoPermission>();
                        PermissionStatus status = await permission.CheckStatusAsync();
                        if (status != PermissionStatus.Granted)
                            status = await permission.RequestAsync();
                        filestatus = status;
                    }
                    else
                    {
                        var filestoragestatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Storage);
                        filestatus = (filestoragestatus == PluginPermissionStatus.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
                    }

                    if (micStatus == PluginPermissionStatus.Granted && filestatus == PermissionStatus.Granted)
                    {
                        IsRecordButtonVisible = false;
                        isRecord = true;
                        DependencyService.Get<IRecord>().StartRecord();
                        // The timer starts at minus one second because its next tick adds one
                        // before formatting. The first label shown is therefore 00:00, and 00:01
                        // follows a second later.
                        timerValue = new TimeSpan(0, 0, -1);
                    }
                    else
                    {
                        DisplayAlert(AppResource.VoiceNoteCannotWorkMessage);
                        IsRecordingAudio = false;
                    }
                }
                else
                    ResumeRecording();

            }
            catch (Exception exc)
            {
                // Any error puts the buttons back in their idle state and clears the session flag.
                IsRecordButtonVisible = true;
                IsRecordingAudio = false;
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
        }

        /// <summary>
        /// Stops the Recording
        /// </summary>
        private void StopRecording()
        {
            try
            {
                // Ends the session: the flags drop, the timer and label go back to 00:00, and the
                // file path from StopRecord is kept for SendRecording. The "ShowPopup" message
                // with true then goes to whatever subscribes to it.
                isRecord = false;
                IsRecordingAudio = false;
                timerValue = default(TimeSpan);
                RecentAudioFilePath = DependencyService.Get<IRecord>().StopRecord();
                IsSaveAudio = false;

                TimerLabel = String.Format("{0:mm\\:ss}", timerValue);
                MessagingCenter.Send(this, "ShowPopup", true);
            }
            catch (Exception exc)
            {
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
        }

        /// <summary>
        /// Pauses the Recording
        /// </summary>
        private void PauseRecording()
        {
            try
            {
                // Clearing isRecord freezes the timer. IsRecordingAudio stays true, so Stop and
                // Reset stay enabled and the next tap on record resumes.
                isRecord = false;
                IsRecordButtonVisible = true;
                DependencyService.Get<IRecord>().PauseRecord();
            }
            catch (Exception exc)
            {
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
        }

        /// <summary>
        /// Reset the Audio
        /// </summary>
        private void ResetRecording()
        {
            try
            {
                // Discards the captured audio through ResetRecord and zeroes the timer. Clearing
                // IsRecordingAudio makes StartRecording take the fresh-start branch, which asks
                // for permissions again and restarts the count at minus one second.
                DependencyService.Get<IRecord>().ResetRecord();

                timerValue = default(TimeSpan);
                TimerLabel = String.Format("{0:mm\\:ss}", timerValue);

                IsRecordingAudio = false;

                StartRecording();
            }
            catch (Exception exc)
            {
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
        }

        /// <summary>
        /// Resumes the Recording
        /// </summary>
        private void ResumeRecording()
        {
            try
            {
                // The timer value is not reset, so counting continues from where the pause left
                // it.
                DependencyService.Get<IRecord>().StartRecord();
                IsRecordButtonVisible = false;
                isRecord = true;
            }
            catch (Exception exc)
            {
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
        }

        /// <summary>
        /// Sends the Recording
        /// </summary>
        private async void SendRecording()
        {
            // A second call while a save runs returns at once. The finally block below releases
            // the guard on every exit, including the early returns.
            if (!canSaveAudio)
                return;

            canSaveAudio = false;

            try
            {
                // The name must contain a non-whitespace character; otherwise
                // AudioNameShouldNotBeEmptyMessage is shown and nothing is uploaded.
                if (!string.IsNullOrEmpty(RecordName) && !string.IsNullOrWhiteSpace(RecordName))
                {
                    IsBusy = true;
                    var digitalArtifact = "";
                    // The typed name is copied because RecordName is cleared partway through,
                    // before the caption and the evidence description are set from this copy.
                    string recordName = RecordName;
                    var isAudioName = false;

                    IsSaveAudio = true;

                    // Duplicate check: the typed name is compared with each listed AudioName after
                    // trimming and lower-casing, so " Memo " and "memo" count as equal and the
                    // save stops with FileNameExistMessge.
                    if (Audios != null && Audios.Count > 0)
                        isAudioName = Audios.Where(a => a.AudioName.Trim().ToLower() == RecordName.Trim().ToLower()).Any();

                    if (!isAudioName)
                    {
                        IsPopupOpen = false;

                        // Uploads the file at RecentAudioFilePath. A null result means the upload
                        // failed, and the save ends before anything is added.
                        digitalArtifact = await BaseViewModel.UploadFileInAzure(new AzureOperationHelper() { srcPath = RecentAudioFilePath });

                        if (digitalArtifact == null)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", BaseViewModel.AudioUploadError, "Ok");
                            return;
                        }

                        #region DigitalArtifacts Object for Narrative
                        // The artifact takes its Name from the file name of the uploaded URI and
                        // the typed name as its Caption. Its Uri is the plain uploaded string,
                        // which RemoveFile later matches against the list item.
                        narrative.DigitalArtifacts.Add(new DigitalArtifact
                        {
                            Id = Guid.NewGuid(),
                            CreatedUTC = DateTime.UtcNow,
                            Name = Path.GetFileName(digitalArtifact),
                            Caption = recordName,
                            Size = digitalArtifact.Length,
                            Uri = digitalArtifact,
                            FileType = EnumExtension.GetDescription(FileType.Audio)
                        });
                        #endregion

                        // The new item goes to the top of the list and skipAudios rises by one, so
                        // the next audio page request skips it along with the items loaded before;
                        // 10 loaded plus one saved gives an offset of 11.
                        var result = new Audio { AudioURL = digitalArtifact };

                        if (result != null)
                        {
                            result.AudioName = Path.GetFileName(digitalArtifact);
                            RecordName = String.Empty;
                            result.Caption = recordName;
                            Audios.Insert(0, result);
                            skipAudios += 1;
                            IsRecordButtonVisible = true;

                        }

                        // Evidence is posted only when location services are on. Otherwise the
                        // location error is shown, and the recording is still saved to the
                        // narrative below.
                        if (IsAudioEvidenceItemChecked)
                        {
                            if (!await AgentLocation.CheckLocationStatus())
                            {
                                await ShowPopup("Alert", BaseViewModel.LocationErrorMessage, "Ok");
                            }
                            else
                            {
                                EvidenceItem evidenceItem = new EvidenceItem();
                                evidenceItem.CollectingAgentId = App.AgentId;
                                evidenceItem.Description = recordName;

                                #region DigitalArtifacts Object for EvidenceItem
                                evidenceItem.DigitalArtifacts.Add(new DigitalArtifact
                                {
                                    Id = Guid.NewGuid(),
                                    CreatedUTC = DateTime.UtcNow,
                                    Name = Path.GetFileName(digitalArtifact),
                                    Caption = recordName,
                                    Size = digitalArtifact.Length,
                                    Uri = digitalArtifact,
                                    FileType = EnumExtension.GetDescription(FileType.Audio)
                                });
                                #endregion
                                await AddEvidenceItem(evidenceItem);
                            }
                        }

                        // The narrative is saved after the evidence post; if this save fails,
                        // RemoveFile takes the new audio back out of both the narrative and the
                        // list.
                        await CreateOrUpdateNarrativeWithDigitalArtifact(narrativeName, EnumExtension.GetDescription(FileType.Audio));

                        // The inputs are reset so the next recording starts with an empty name and
                        // the evidence box unchecked.
                        RecordName = String.Empty;
                        IsAudioEvidenceItemChecked = false;
                        IsBusy = false;

                        digitalArtifact = null;
                    }
                    else
                    {
                        IsBusy = false;
                        await ShowPopup("Alert", AppResource.FileNameExistMessge, "OK");
                    }
                    recordName = null;
                }
                else
                {
                    await ShowPopup("Alert", AppResource.AudioNameShouldNotBeEmptyMessage, "OK");
                }
            }
            catch (Exception exc)
            {
                IsBusy = false;
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
            finally
            {
                canSaveAudio = true;
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// CanExecute for Stop and Reset: both are usable only while a recording session exists,
        /// paused or not.
        /// </summary>
        private bool EnableButton()
        {
            return IsRecordingAudio;
        }

        private void SetCurrentTime()
        {
            // Uses DateTime.UtcNow, so the label shows UTC time; "hh:mm tt" gives a 12-hour clock
            // with an AM/PM designator.
            CurrentTime = DateTime.UtcNow.ToString("hh:mm tt");
        }

        private void SetCurrentDate()
        {
            // Also taken from UTC, so the date can differ from the local date near midnight.
            CurrentDate = DateTime.UtcNow.ToString("dd MMM yyyy");
        }

        /// <summary>
        /// Method to Set Date and Time
        /// </summary>
        private void SetDateTime()
        {
            // The date is set once. The time is refreshed every 30 seconds by a timer that never
            // stops, so the time label can lag by up to 30 seconds and the date is not updated
            // while the page stays open.
            SetCurrentDate();
            SetCurrentTime();
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(30), () =>
            {
                SetCurrentTime();
                return true;
            });
        }
        #endregion

        #region Audio LoadMore 
        /// <summary>
        /// Load More Audios (Pagination)
        /// </summary>
        private async void LoadMoreAudios()
        {
            // Requests the next audio-only page, starting at skipAudios with takeAudios as the
            // count. Artifacts from all returned narratives are merged into one list, signed when
            // needed, and appended unless an item with the same name is already listed. A failed
            // response shows its message; an exception shows NullErrorMessage for a null lead,
            // else ErrorMessage plus the text.
            try
            {
                IsLoadMoreAudios = true;
                CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                ApiResult<List<LeadNarrative>> response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetNarrativesWithArtifactsByLeadId(InvestigativeLead.Id, narrativeName, App.AgentId, App.AuthToken, cancellationTokenSource.Token, EnumExtension.GetDescription(FileType.Audio), skipAudios, takeAudios);

                if (response.Success && response.Data != null)
                {
                    List<DigitalArtifact> ArtifactList = new List<DigitalArtifact>();
                    // Flattening means two narratives with 2 and 3 artifacts give one list of 5,
                    // handled in the order the narratives were returned.
                    foreach (var narratives in response.Data.Select(s => s.DigitalArtifacts).ToList())
                        ArtifactList.AddRange(narratives);

                    foreach (var artifact in ArtifactList)
                    {
                        artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=") ? artifact.Uri : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri);

                        if (!Audios.Any(s => s.AudioName == artifact.Name))
                            Audios.Add(new Audio { AudioName = artifact.Name, Caption = artifact.Caption, AudioURL = artifact.Uri });
                    }
                    takeAudios = skipAudios + Audios.Count;
                }
                else if (!response.Success)
                {
                    IsLoadMoreAudios = false;
                    await ShowPopup("Alert", response.Message, "Ok");
                }
                IsLoadMoreAudios = false;
            }
            catch (Exception exc)
            {
                IsLoadMoreAudios = false;
                await ShowPopup("Alert", InvestigativeLead == null ? NullErrorMessage : ErrorMessage + exc.Message, "Ok");
            }
        }
        #endregion

        #region Video Methods 

        private async void RecordVideo(object obj)
        {
            try
            {
                // Set while permission prompts may be showing and cleared on each exit path below.
                isPermissionPopupOpen = true;

                // Storage, camera and microphone permission are all needed. On Android storage
                // comes from IReadImagesVideoPermission on any version; elsewhere it comes from
                // the plugin Storage permission.
                bool fileWritePermission = false;

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    IReadImagesVideoPermission permission = DependencyService.Get<IReadImagesVideoPermission>();
                    PermissionStatus storageStatus_ = await permission.CheckStatusAsync();
                    if (storageStatus_ != PermissionStatus.Granted)
                        storageStatus_ = await permission.RequestAsync();
                    fileWritePermission = storageStatus_ == PermissionStatus.Granted;
                }
                else
                {
                    var storageStatus_ = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Storage);
                    fileWritePermission = storageStatus_ == PluginPermissionStatus.Granted;
                }

                var cameraStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Camera);
                var micStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Microphone);

                if (cameraStatus == PluginPermissionStatus.Granted && fileWritePermission && micStatus == PluginPermissionStatus.Granted)
                {
                    isPermissionPopupOpen = false;

                    // Android phones record in VideoRecorderPage, which receives this view model.
                    // iOS, and tablets on any platform, use the media plugin. Any other platform
                    // and idiom pair does nothing.
                    if ((Xamarin.Forms.Device.RuntimePlatform) == "Android" && (Device.Idiom == TargetIdiom.Phone))
                        await App.Current.MainPage.Navigation.PushAsync(new VideoRecorderPage(this));
                    else if ((Xamarin.Forms.Device.RuntimePlatform) == "iOS" || Device.Idiom == TargetIdiom.Tablet)
                        TakeVideoUsingPlugin();
                }
                else
                {
                    isPermissionPopupOpen = false;
                    DisplayAlert(AppResource.RequiredPermissionForVideoMessage);
                }
            }
            catch (Exception exc)
            {
                isPermissionPopupOpen = false;
                DisplayAlert(ErrorMessage + exc.Message);
            }
        }

        private async void TakeVideoUsingPlugin()
        {
            try
            {
                // Permissions are checked again here: storage on Android, storage and camera
                // elsewhere, and the microphone on every platform.
                bool permissionGranted = false;

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    IReadImagesVideoPermission permission = DependencyService.Get<IReadImagesVideoPermission>();
                    PermissionStatus storageStatus = await permission.CheckStatusAsync();
                    if (storageStatus != PermissionStatus.Granted)
                        storageStatus = await permission.RequestAsync();
                    permissionGranted = storageStatus == PermissionStatus.Granted;
                }
                else
                {
                    var storageStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Storage);
                    var cameraStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Camera);
                    permissionGranted = cameraStatus == PluginPermissionStatus.Granted && storageStatus == PluginPermissionStatus.Granted;
                }                   

                var micStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Microphone);

                if (permissionGranted && micStatus == PluginPermissionStatus.Granted)
                {
                    // Stops with NoCameraAvailableForTakeVideoMessage when the plugin reports no
                    // camera or no video support.
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsPickVideoSupported)
                    {
                        DisplayAlert(AppResource.NoCameraAvailableForTakeVideoMessage);
                        return;
                    }

                    // isCameraOpen is set only around the capture call. The plugin records up to
                    // two hours at medium quality under the name Video.mp4.
                    isCameraOpen = true;
                    var file = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions
                    {
                        Name = $"Video.mp4",
                        DesiredLength = TimeSpan.FromHours(2),
                        Quality = VideoQuality.Medium
                    });
                    isCameraOpen = false;

                    // A null file means the capture was cancelled, and no popup is shown.
                    if (file == null)
                        return;

                    // The returned file is used only as a signal. The caption popup is requested
                    // after a one-second wait, and the file handle is then disposed; SetVideoList
                    // later finds the video on disk.
                    IsPhotoPopup = true;
                    await Task.Delay(1000);
                    MessagingCenter.Send(this, "OpenVideoCaptionPopup");
                    file.Dispose();
                }
                else
                {
                    DisplayAlert(AppResource.RequiredPermissionForVideoMessage);
                }
            }
            catch (Exception exc)
            {
                DisplayAlert(ErrorMessage + exc.Message);
            }
        }

        /// <summary>
        /// Same popup sequence as after a plugin capture, public so that other callers can start
        /// it.
        /// </summary>
        public async Task OpenVideoCaptionPopup()
        {
            IsPhotoPopup = true;
            await Task.Delay(1000);

            MessagingCenter.Send(this, "OpenVideoCaptionPopup");
        }

        /// <summary>
        /// Guard against running SetVideoList twice from repeated caption taps.
        /// </summary>
        private bool canAddVideoCaption = true;

        private async void AddVideoCaption()
        {
            // The caption must have a non-whitespace character. The guard is set only after that
            // check, so an empty caption never leaves it locked. The popup closes and a 100 ms
            // wait passes before the file search.
            if (canAddVideoCaption)
            {
                if (string.IsNullOrEmpty(VideoCaption) || string.IsNullOrWhiteSpace(VideoCaption))
                {
                    await ShowPopup("Alert", AppResource.VideoCaptionShouldNotBeEmptyMessage, "OK");
                    return;
                }

                canAddVideoCaption = false;

                IsPopupOpen = false;
                await Task.Delay(100);
                await SetVideoList();

                canAddVideoCaption = true;
            }
        }

        public async Task SetVideoList()
        {
            try
            {
                bool isFileNotExistInInternalStorage = false;
                // Does not upload the video. It finds a recorded file on disk, stores the caption
                // context for it and passes the path on through "AddFile". The waiting popup is
                // awaited before the search begins.
                IsBusy = true;

                await ShowPopup("Alert", AppResource.WaitingAlertToUpdloadMessage, "Ok");

                videoDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (Directory.Exists(videoDirectory))
                {
                    string[] VideoList = null;
                    // Looks for .mp4 files in the top level of the documents folder, and for .mov
                    // files only when there is no .mp4. The last path in the returned array is
                    // used.
                    VideoList = Directory.GetFiles(videoDirectory, "*.mp4", SearchOption.TopDirectoryOnly);
                    if (!(VideoList != null && VideoList.Any()))
                        VideoList = Directory.GetFiles(videoDirectory, "*.mov", SearchOption.TopDirectoryOnly);

                    if (VideoList != null && VideoList.Any())
                    {
                        var File_Path = VideoList.LastOrDefault();

                        // A file whose path is already in the video list is skipped.
                        if (!string.IsNullOrEmpty(File_Path) && !this.VideoList.Any(s => s.Path == File_Path))
                        {
                            // Stores, under the file name, a comma-joined record of narrative
                            // name, lead Id, narrative Id, caption and the evidence flag as "True"
                            // or "False". It is saved with SavePropertiesAsync before "AddFile" is
                            // sent, so the record already exists when the file is handled.
                            // AddVideo compares its flag text with "true" without regard to case,
                            // which matches these values.
                            Application.Current.Properties[Path.GetFileName(File_Path)] = narrativeName + "," + narrative.InvestigativeLeadId.ToString() + "," + narrative.Id.ToString() + "," + VideoCaption + "," + IsVideoEvidenceItemChecked.ToString();
                            await Application.Current.SavePropertiesAsync();
                            MessagingCenter.Send(this, "AddFile", File_Path);

                            VideoCaption = string.Empty;
                            IsVideoEvidenceItemChecked = false;
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        isFileNotExistInInternalStorage = true;
                    }
                }

                // Android tablets fall back to the external Movies folder, searched only for .mp4,
                // when the documents folder held no video. If the documents folder does not exist
                // the fallback is not tried.
                if (isFileNotExistInInternalStorage && Xamarin.Forms.Device.RuntimePlatform == "Android" && Device.Idiom == TargetIdiom.Tablet)
                {
                    videoDirectory = DependencyService.Get<IExternalStorage>().GetPath("Movies");

                    if (Directory.Exists(videoDirectory))
                    {
                        string[] VideoList = Directory.GetFiles(videoDirectory, "*.mp4", SearchOption.TopDirectoryOnly);
                        if (VideoList != null && VideoList.Any())
                        {
                            var File_Path = VideoList.LastOrDefault();

                            if (!string.IsNullOrEmpty(File_Path) && !this.VideoList.Any(s => s.Path == File_Path))
                            {
                                Application.Current.Properties[Path.GetFileName(File_Path)] = narrativeName + "," + narrative.InvestigativeLeadId.ToString() + "," + narrative.Id.ToString() + "," + VideoCaption + "," + IsVideoEvidenceItemChecked.ToString();
                                await Application.Current.SavePropertiesAsync();
                                MessagingCenter.Send(this, "AddFile", File_Path);

                                VideoCaption = string.Empty;
                                IsVideoEvidenceItemChecked = false;
                                IsBusy = false;
                            }
                        }
                    }
                }
                isFileNotExistInInternalStorage = false;
                IsBusy = false;


            }
            catch (Exception exc)
            {
                await ShowPopup("Alert", exc.Message, "Ok");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Takes a blob path that serves as both display path and artifact Uri, plus the local
        /// file, with caption and evidence flag passed as strings. Thumbnail and length come from
        /// the local file. The item goes to the top of VideoList and skipVideos rises by one, so
        /// paging skips it, before the narrative is saved with the literal type "Video".
        /// </summary>
        public async void AddVideo(string blobPath, string caption, string isEvidenceItemChecked, string localPath)
        {
            try
            {
                string imagePath = null;

                Video video = new Video();
                video.Thumbnail = DependencyService.Get<IThumbnail>().GetThumbNail(localPath, true);
                video.VideoTimeSpan = DependencyService.Get<IThumbnail>().GetVideoLength(localPath);
                video.Caption = caption;
                video.Path = blobPath;

                #region Upload thumbnail image to Captin AzureBlobStorages 
                // Only a stream thumbnail is uploaded, as a PNG under a new random name; any other
                // kind of thumbnail leaves imagePath null, so the artifact has no thumbnail URI.
                if (video.Thumbnail is StreamImageSource result && result.Stream != null)
                {
                    var imageInByte = new MemoryStream();

                    // .Result blocks until the stream task completes before its bytes are copied
                    // out.
                    var streamData = result.Stream(default(CancellationToken)).Result;
                    streamData.CopyTo(imageInByte);

                    var imageBytes = imageInByte.ToArray();

                    imagePath = await BaseViewModel.UploadFileInAzure(new AzureOperationHelper() { srcPath = "Thumnail" + Guid.NewGuid().ToString() + ".png", data = imageBytes }, true);
                }
                #endregion

                #region DigitalArtifacts Object for Narrative
                narrative.DigitalArtifacts.Add(new DigitalArtifact
                {
                    Id = Guid.NewGuid(),
                    CreatedUTC = DateTime.UtcNow,
                    Name = Path.GetFileName(blobPath),
                    Caption = caption,
                    Size = blobPath.Length,
                    Uri = blobPath,
                    ThumnailUri = imagePath,
                    VideoTimeSpan = video.VideoTimeSpan,
                    FileType = "Video"
                });
                #endregion

                // The flag text is compared after lower-casing, so "True" and "true" both post
                // evidence, and only when location services are on.
                if (isEvidenceItemChecked.ToLower() == "true")
                {
                    if (!await AgentLocation.CheckLocationStatus())
                    {
                        await ShowPopup("Alert", BaseViewModel.LocationErrorMessage, "Ok");
                    }
                    else
                    {
                        EvidenceItem evidenceItem = new EvidenceItem();
                        evidenceItem.CollectingAgentId = ZaltaTo.TORRERIO.App.AgentId;
                        evidenceItem.Description = caption;

                        #region DigitalArtifacts Object for EvidenceItem
                        evidenceItem.DigitalArtifacts.Add(new DigitalArtifact
                        {
                            Id = Guid.NewGuid(),
                            CreatedUTC = DateTime.UtcNow,
                            Name = Path.GetFileName(blobPath),
                            Caption = caption,
                            Size = blobPath.Length,
                            Uri = blobPath,
                            FileType = "Video"
                        });
                        #endregion

                        await AddEvidenceItem(evidenceItem);
                    }
                }

                VideoList.Insert(0, video);

                skipVideos += 1;

                await CreateOrUpdateNarrativeWithDigitalArtifact(narrativeName, "Video");
            }
            catch (Exception exc)
            {
                await ShowPopup("Alert", exc.Message, "Ok");
            }
        }


        private async void PlayVideo(object obj)
        {
            // Non-Video arguments and items with an empty path are ignored. The path is signed
            // when it lacks "?sv=" and written back to the item before VideoPlayerPage opens with
            // the URL source kind and that path.
            if (obj != null)
            {
                Video video = obj as Video;
                if (video != null && video != null && !string.IsNullOrEmpty(video.Path))
                {
                    video.Path = video.Path == null || video.Path.Contains("?sv=") ? video.Path : video.Path + KeyVaultManager.GetFileAccessSignature(video.Path);
                    await Application.Current.MainPage.Navigation.PushAsync(new VideoPlayerPage(VideoPlayerSource.Url.ToString(), video.Path));
                }
            }
        }

        #region LoadMore Video
        /// <summary>
        /// Load More Videos (Pagination)
        /// </summary>
        private async void LoadMoreVideos()
        {
            // Same paging scheme as audio, using the "Video" filter, skipVideos and takeVideos.
            // Items are deduplicated by Name, and a thumbnail is signed only for artifacts that
            // are actually added. A missing thumbnail or length is made from the video URI by
            // IThumbnail.
            try
            {
                IsLoadMoreVideos = true;
                CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                ApiResult<List<LeadNarrative>> response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetNarrativesWithArtifactsByLeadId(InvestigativeLead.Id, narrativeName, App.AgentId, App.AuthToken, cancellationTokenSource.Token, "Video", skipVideos, takeVideos);

                if (response.Success && response.Data != null)
                {
                    List<DigitalArtifact> ArtifactList = new List<DigitalArtifact>();
                    foreach (var narratives in response.Data.Select(s => s.DigitalArtifacts).ToList())
                        ArtifactList.AddRange(narratives);

                    foreach (var artifact in ArtifactList)
                    {
                        artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=") ? artifact.Uri : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri);
                        if (!VideoList.Any(s => s.Name == artifact.Name))
                        {
                            if (artifact.ThumnailUri != null)
                                artifact.ThumnailUri = artifact.ThumnailUri + KeyVaultManager.GetFileAccessSignature(artifact.ThumnailUri);
                            VideoList.Add(new Video
                            {
                                Name = artifact.Name,
                                Thumbnail = artifact.ThumnailUri == null ? DependencyService.Get<IThumbnail>().GetThumbNail(artifact.Uri) : ImageSource.FromUri(new Uri(artifact.ThumnailUri)),
                                VideoTimeSpan = artifact.VideoTimeSpan == null ? DependencyService.Get<IThumbnail>().GetVideoLength(artifact.Uri) : artifact.VideoTimeSpan,
                                Path = artifact.Uri,
                                Caption = artifact.Caption
                            });
                        }
                    }
                    takeVideos = skipVideos + videoList.Count;
                }
                else if (!response.Success)
                {
                    IsLoadMoreVideos = false;
                    await ShowPopup("Alert", response.Message, "Ok");
                }
                IsLoadMoreVideos = false;
            }
            catch (Exception exc)
            {
                IsLoadMoreVideos = false;
                await ShowPopup("Alert", exc.Message, "Ok");
            }
        }
        #endregion

        #endregion

        #region PhotoMethods
        private async void SnapPhoto(object obj)
        {
            try
            {
                // Needs camera and storage permission, with storage on Android coming from
                // IReadImagesVideoPermission. Android phones use CameraPage with this view model,
                // and iOS and tablets use the plugin. Errors here show the full ToString() text of
                // the exception.
                bool fileWritePermission = false;

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    IReadImagesVideoPermission permission = DependencyService.Get<IReadImagesVideoPermission>();
                    PermissionStatus storageStatus = await permission.CheckStatusAsync();
                    if (storageStatus != PermissionStatus.Granted)
                        storageStatus = await permission.RequestAsync();
                    fileWritePermission = storageStatus == PermissionStatus.Granted;
                }
                else
                {
                    var storageStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Storage);
                    fileWritePermission = storageStatus == PluginPermissionStatus.Granted;
                }

                var cameraStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Camera);

                if (cameraStatus == PluginPermissionStatus.Granted & fileWritePermission)
                {
                    if ((Xamarin.Forms.Device.RuntimePlatform) == "Android" && (Device.Idiom == TargetIdiom.Phone))
                        await App.Current.MainPage.Navigation.PushAsync(new CameraPage(this));
                    else if ((Xamarin.Forms.Device.RuntimePlatform) == "iOS" || Device.Idiom == TargetIdiom.Tablet)
                        TakePhotoUsingPlugin();
                }
                else
                {
                    DisplayAlert(AppResource.RequiredPermissionForPhotoMessage);
                }
            }
            catch (Exception exc)
            {
                DisplayAlert(BaseViewModel.ErrorMessage + exc.ToString());
            }
        }

        private async void TakePhotoUsingPlugin()
        {
            try
            {
                // Permissions are checked again: storage on Android, and storage plus camera
                // elsewhere.
                bool permissionGranted = false;

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    IReadImagesVideoPermission permission = DependencyService.Get<IReadImagesVideoPermission>();
                    PermissionStatus storageStatus = await permission.CheckStatusAsync();
                    if (storageStatus != PermissionStatus.Granted)
                        storageStatus = await permission.RequestAsync();
                    permissionGranted = storageStatus == PermissionStatus.Granted;
                }
                else
                {
                    var storageStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Storage);
                    var cameraStatus = await GarviTec.ViewModels.BaseViewModel.RequestandCheckPermission(Permission.Camera);
                    permissionGranted = cameraStatus == PluginPermissionStatus.Granted && storageStatus == PluginPermissionStatus.Granted;
                }

                if (permissionGranted)
                {
                    // Stops with NoCameraAvailableForTakePhotoMessage when the plugin reports no
                    // camera or no photo support.
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        DisplayAlert(AppResource.NoCameraAvailableForTakePhotoMessage);
                        return;
                    }

                    // A medium-size photo named Photo.jpg is captured; a null file means the user
                    // cancelled and nothing else happens.
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Name = $"Photo.jpg",
                        PhotoSize = PhotoSize.Medium,
                    });

                    if (file == null) return;

                    // The caption popup request is awaited before the file handle is disposed;
                    // SetPhotoList later reads the photo from disk.
                    await OpenPhotoCaptionPopup();
                    file.Dispose();
                }
                else
                {
                    DisplayAlert(AppResource.RequiredPermissionForPhotoMessage);
                }
            }
            catch (Exception exc)
            {
                DisplayAlert(BaseViewModel.ErrorMessage + exc.Message);
            }
        }

        public async Task OpenPhotoCaptionPopup()
        {
            IsPhotoPopup = true;
            // Tablets send the popup message at once; other idioms wait one second first.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                await Task.Delay(1000);
            }
            MessagingCenter.Send(this, "OpenPhotoCaptionPopup");
        }

        /// <summary>
        /// Guard against running SetPhotoList twice from repeated caption taps.
        /// </summary>
        private bool canAddPhotoCaption = true;

        private async void AddPhotoCaption()
        {
            if (canAddPhotoCaption)
            {
                // The caption must have a non-whitespace character, and the guard is set only
                // after this check. The popup closes and a 100 ms wait passes before the upload.
                if (string.IsNullOrEmpty(PhotoCaption) || string.IsNullOrWhiteSpace(PhotoCaption))
                {
                    await ShowPopup("Alert", AppResource.PhotoCaptionShouldNotBeEmptyMessage, "OK");
                    return;
                }

                canAddPhotoCaption = false;

                IsPopupOpen = false;
                await Task.Delay(100);
                await SetPhotoList();

                canAddPhotoCaption = true;
            }
        }

        public async Task SetPhotoList()
        {
            try
            {
                bool isFileNotExistInInternalStorage = false;
                // Unlike the video path, this uploads directly. It takes the last .jpg in the top
                // level of the documents folder, uploads it, and adds it to the list and the
                // narrative. It can post evidence, then saves the narrative and deletes the local
                // file, so the next call does not pick the same file again.
                IsBusy = true;

                await ShowPopup("Alert", AppResource.WaitingAlertToUpdloadMessage, "Ok");

                photoDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

                if (Directory.Exists(photoDirectory))
                {
                    string[] PhotoList = Directory.GetFiles(photoDirectory, "*.jpg", SearchOption.TopDirectoryOnly);
                    if (PhotoList != null && PhotoList.Any())
                    {
                        var File_Path = PhotoList.LastOrDefault();

                        string recentfile = await BaseViewModel.UploadFileInAzure(new AzureOperationHelper() { srcPath = File_Path });

                        // A failed upload shows the error and still deletes the local file, so the
                        // photo is dropped.
                        if (recentfile == null)
                        {
                            IsBusy = false;
                            DisplayAlert(AppResource.AzureImageUploadErrorMessage);
                            File.Delete(File_Path);
                            return;
                        }

                        // The new photo goes to the top, and skipPhotos rises by one so paging
                        // skips it.
                        this.PhotoList.Insert(0, new Photo { NarrativeImage = recentfile, Caption = PhotoCaption });
                        skipPhotos += 1;

                        narrative.DigitalArtifacts.Add(new DigitalArtifact
                        {
                            Id = Guid.NewGuid(),
                            CreatedUTC = DateTime.UtcNow,
                            Name = Path.GetFileName(recentfile),
                            Caption = PhotoCaption,
                            Size = recentfile.Length,
                            Uri = recentfile,
                            FileType = EnumExtension.GetDescription(FileType.Photo)
                        });

                        if (IsPhotoEvidenceItemChecked)
                        {
                            if (!await AgentLocation.CheckLocationStatus())
                            {
                                await ShowPopup("Alert", BaseViewModel.LocationErrorMessage, "Ok");
                            }
                            else
                            {
                                EvidenceItem evidenceItem = new EvidenceItem();
                                evidenceItem.CollectingAgentId = App.AgentId;
                                // photoCaption is the field behind PhotoCaption, read here before
                                // it is cleared below.
                                evidenceItem.Description = photoCaption;

                                evidenceItem.DigitalArtifacts.Add(new DigitalArtifact
                                {
                                    Id = Guid.NewGuid(),
                                    CreatedUTC = DateTime.UtcNow,
                                    Name = Path.GetFileName(recentfile),
                                    Caption = photoCaption,
                                    Size = recentfile.Length,
                                    Uri = recentfile,
                                    FileType = EnumExtension.GetDescription(FileType.Photo)
                                });

                                await AddEvidenceItem(evidenceItem);
                            }
                        }

                        await CreateOrUpdateNarrativeWithDigitalArtifact(narrativeName, EnumExtension.GetDescription(FileType.Photo));

                        // Signing happens after the save and only on the display items, whose
                        // NarrativeImage strings are separate from the artifact Uri. Until then
                        // both hold the same plain URI, which RemoveFile relies on to find the
                        // photo when the save fails.
                        foreach (var artifact in this.PhotoList)
                            artifact.NarrativeImage = artifact.NarrativeImage == null || artifact.NarrativeImage.Contains("?sv=") ? artifact.NarrativeImage : artifact.NarrativeImage + KeyVaultManager.GetFileAccessSignature(artifact.NarrativeImage);

                        File.Delete(File_Path);

                        PhotoCaption = string.Empty;
                        IsPhotoEvidenceItemChecked = false;

                        IsBusy = false;
                    }
                    else
                    {
                        isFileNotExistInInternalStorage = true;
                    }
                }

                // Android tablets fall back to the external Pictures folder with the same steps
                // when the documents folder had no .jpg. If the documents folder does not exist
                // the fallback is not tried.
                if (isFileNotExistInInternalStorage && Xamarin.Forms.Device.RuntimePlatform == "Android" && Device.Idiom == TargetIdiom.Tablet)
                {
                    photoDirectory = DependencyService.Get<IExternalStorage>().GetPath("Pictures");

                    if (Directory.Exists(photoDirectory))
                    {
                        string[] PhotoList = Directory.GetFiles(photoDirectory, "*.jpg", SearchOption.TopDirectoryOnly);
                        if (PhotoList != null && PhotoList.Any())
                        {
                            var File_Path = PhotoList.LastOrDefault();

                            string recentfile = await BaseViewModel.UploadFileInAzure(new AzureOperationHelper() { srcPath = File_Path });

                            if (recentfile == null)
                            {
                                IsBusy = false;
                                DisplayAlert(AppResource.AzureImageUploadErrorMessage);
                                File.Delete(File_Path);
                                return;
                            }

                            this.PhotoList.Insert(0, new Photo { NarrativeImage = recentfile, Caption = PhotoCaption });
                            skipPhotos += 1;

                            narrative.DigitalArtifacts.Add(new DigitalArtifact
                            {
                                Id = Guid.NewGuid(),
                                CreatedUTC = DateTime.UtcNow,
                                Name = Path.GetFileName(recentfile),
                                Caption = PhotoCaption,
                                Size = recentfile.Length,
                                Uri = recentfile,
                                FileType = EnumExtension.GetDescription(FileType.Photo)
                            });

                            if (IsPhotoEvidenceItemChecked)
                            {
                                if (!await AgentLocation.CheckLocationStatus())
                                {
                                    await ShowPopup("Alert", BaseViewModel.LocationErrorMessage, "Ok");
                                }
                                else
                                {
                                    EvidenceItem evidenceItem = new EvidenceItem();
                                    evidenceItem.CollectingAgentId = App.AgentId;
                                    evidenceItem.Description = photoCaption;

                                    evidenceItem.DigitalArtifacts.Add(new DigitalArtifact
                                    {
                                        Id = Guid.NewGuid(),
                                        CreatedUTC = DateTime.UtcNow,
                                        Name = Path.GetFileName(recentfile),
                                        Caption = photoCaption,
                                        Size = recentfile.Length,
                                        Uri = recentfile,
                                        FileType = EnumExtension.GetDescription(FileType.Photo)
                                    });

                                    await AddEvidenceItem(evidenceItem);
                                }
                            }

                            await CreateOrUpdateNarrativeWithDigitalArtifact(narrativeName, EnumExtension.GetDescription(FileType.Photo));

                            foreach (var artifact in this.PhotoList)
                                artifact.NarrativeImage = artifact.NarrativeImage == null || artifact.NarrativeImage.Contains("?sv=") ? artifact.NarrativeImage : artifact.NarrativeImage + KeyVaultManager.GetFileAccessSignature(artifact.NarrativeImage);

                            File.Delete(File_Path);

                            PhotoCaption = string.Empty;
                            IsPhotoEvidenceItemChecked = false;

                            IsBusy = false;
                        }
                    }
                }

                isFileNotExistInInternalStorage = false;

                IsBusy = false;
            }
            catch (Exception exc)
            {
                await ShowPopup("Alert", exc.Message, "Ok");
                IsBusy = false;
            }
        }

        private async void PreviewPhoto(object obj)
        {
            if (obj != null)
            {
                // Non-Photo arguments are ignored. An item with an in-memory PhotoImageSource is
                // shown from it. Otherwise NarrativeImage is signed when it lacks "?sv=", written
                // back to the item, and loaded from its URI.
                Photo photo = obj as Photo;
                if (photo != null && photo != null)
                {
                    if (photo.PhotoImageSource == null)
                    {
                        photo.NarrativeImage = photo.NarrativeImage == null || photo.NarrativeImage.Contains("?sv=") ? photo.NarrativeImage : photo.NarrativeImage + KeyVaultManager.GetFileAccessSignature(photo.NarrativeImage);
                        await Application.Current.MainPage.Navigation.PushAsync(new ImagePreviewPage(ImageSource.FromUri(new Uri(photo.NarrativeImage))));
                    }
                    else
                        await Application.Current.MainPage.Navigation.PushAsync(new ImagePreviewPage(photo.PhotoImageSource));
                }
            }
        }

        #region LoadMore Photo
        /// <summary>
        /// Load More Photos (Pagination)
        /// </summary>
        private async void LoadMorePhotos()
        {
            // Requests the next photo page with the "Photo" filter, skipPhotos and takePhotos.
            // Artifacts of all returned narratives are merged, signed when needed, and appended
            // unless a photo with the same Name is already listed. Failures show the server
            // message or the exception text.
            try
            {
                IsLoadMorePhotos = true;
                CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                ApiResult<List<LeadNarrative>> response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetNarrativesWithArtifactsByLeadId(InvestigativeLead.Id, narrativeName, App.AgentId, App.AuthToken, cancellationTokenSource.Token, "Photo", skipPhotos, takePhotos);

                if (response.Success && response.Data != null)
                {
                    List<DigitalArtifact> ArtifactList = new List<DigitalArtifact>();
                    foreach (var narratives in response.Data.Select(s => s.DigitalArtifacts).ToList())
                        ArtifactList.AddRange(narratives);

                    foreach (var artifact in ArtifactList)
                    {
                        artifact.Uri = artifact.Uri == null || artifact.Uri.Contains("?sv=") ? artifact.Uri : artifact.Uri + KeyVaultManager.GetFileAccessSignature(artifact.Uri);
                        if (!PhotoList.Any(s => s.Name == artifact.Name))
                            PhotoList.Add(new Photo { NarrativeImage = artifact.Uri, Caption = artifact.Caption, Name = artifact.Name });
                    }
                    takePhotos = skipPhotos + PhotoList.Count;
                }
                else if (!response.Success)
                {
                    IsLoadMorePhotos = false;
                    await ShowPopup("Alert", response.Message, "Ok");
                }
                IsLoadMorePhotos = false;
            }
            catch (Exception exc)
            {
                IsLoadMorePhotos = false;
                await ShowPopup("Alert", exc.Message, "Ok");
            }
        }
        #endregion

        #endregion

        #endregion

        private bool SearchBinding(Audio audiofile)
        {
            return (audiofile.AudioName.Trim().ToLower() == RecordName.Trim().ToLower());
        }
    }
}
