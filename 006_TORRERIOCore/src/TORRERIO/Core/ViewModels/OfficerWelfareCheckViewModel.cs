/*
 * Drives a modal popup in which the officer answers a welfare check. Yes sends at once, while No
 * or Need medical assistance switch to a feedback grid where a typed comment and an optional voice
 * note can be added before Send. The constructor clears any pending notification for this check,
 * sets the starting visibility flags, wires the commands, sizes the popup from the incoming status
 * and starts a one-second UI timer. Recording goes through the platform IRecord service, and the
 * shared isTimerEnabled flag drives both the elapsed-time counter and the pause/record button
 * swap. Sending uploads any recorded file first, then posts an OfficerWelfareCheck through the
 * Captin client and shows a success panel when the server accepts it.
 */
using TORRERIO.Core.Interface;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.Services.Navigation;
using GarviTec.ViewModels;
using FFImageLoading;
using Models.Brief;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Lead;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.TORRERIO;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TORRERIO.Core.ViewModels
{
    /// <summary>
    /// Keeps every member from being stripped by the Xamarin linker, since the view reaches them
    /// only through bindings by name.
    /// </summary>
    [PreserveAttribute(AllMembers = true)]
    public class OfficerWelfareCheckViewModel : BaseViewModel
    {
        private bool isEditorGridVisible;
        private bool isRecordingGridVisible;
        private bool isPreRecordingStackVisible;
        private bool isPostRecordingStackVisible;
        private bool isVoiceNoteStackVisible;
        private bool isEditVoiceNoteGridVisible;
        /// <summary>
        /// Shared between the recording commands and the RunTimer callback: while true each tick
        /// adds a second and shows the pause button, while false the counter freezes and the record
        /// button shows.
        /// </summary>
        private bool isTimerEnabled;
        private bool isPauseButtonVisible;
        private bool isRecordButtonVisible;
        private bool isWelfareGridVisible;
        private bool isConfirmDeleteGridVisible;
        private bool isSuccessAlertVisible;
        private bool isOpen;
        private bool isShowHeader;
        private bool isPopupCloseManually;
        private bool isFeedbackGridVisible;
        private bool isSendButtonVisible;

        /// <summary>
        /// Popup heights in device-independent units; the fixed values are set in
        /// InitialisePopupHeight and copied into PopupHeight as the screen changes.
        /// </summary>
        private double popupHeight;
        private double initialPopupHeight;
        private double defaultPopupHeight;
        private double deletePopupHeight;
        private double successPopupHeight;
        private double recordingPopupHeight;

        private string editorText;
        private string voiceNoteName;
        private string timerLabel;
        private string audioFilePath;

        /// <summary>
        /// Elapsed recording time, advanced one second per tick while isTimerEnabled is true and
        /// zeroed on each start and stop.
        /// </summary>
        private TimeSpan timeElement;

        /// <summary>
        /// When null, the posted OfficerWelfareCheck keeps its default Id.
        /// </summary>
        private Guid? officerWelfareCheckId;
        /// <summary>
        /// Starts as the status passed in and is overwritten by the No and Need-assistance buttons;
        /// Send posts whatever is here, and nothing is posted while it is null.
        /// </summary>
        private OfficerWelfareStatus? officerWelfareStatus;

        #region Icommand
        public ICommand YesCommand { get; set; }
        public ICommand NoCommand { get; set; }
        public ICommand NeedAssistanceCommand { get; set; }
        public ICommand StartRecordingCommand { get; set; }
        public ICommand StopRecordingCommand { get; set; }
        public ICommand PauseRecordingCommand { get; set; }
        public ICommand ResumeRecordingCommand { get; set; }
        public ICommand RetryRecordingCommand { get; set; }
        public ICommand EditVoiceNoteCommand { get; set; }
        public ICommand SaveEditedVoiceNoteCommand { get; set; }
        public ICommand DeleteRecordingCommand { get; set; }
        public ICommand SendCommand { get; set; }
        public ICommand OkDeleteCommand { get; set; }
        /// <summary>
        /// DelegateCommand rather than Command because ClosePopup takes the command parameter.
        /// </summary>
        public DelegateCommand ClosePopupCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Makes SendOfficerWelfareCheck ignore taps while a send is running; it is set back to
        /// true after each attempt, including when an exception is caught.
        /// </summary>
        private bool canSendOfficerResponse = true;
        #endregion

        #region Constructor
        public OfficerWelfareCheckViewModel(Guid? officerWelfareCheckId, OfficerWelfareStatus? officerWelfareStatus)
        {
            this.officerWelfareCheckId = officerWelfareCheckId;
            this.officerWelfareStatus = officerWelfareStatus;

            //Clear notification
            if (App.notificationItems.ContainsKey(officerWelfareCheckId.ToString()))
            {
                // The key's position in the dictionary's current key order is what travels as the
                // ClearNotification payload; ContainsKey above has already shown the key exists.
                var notificationIndex = Array.FindIndex(App.notificationItems.Keys.ToArray(), x => x == officerWelfareCheckId.ToString());
                if (notificationIndex >= 0)
                {
                    MessagingCenter.Send<object, int>(this, "ClearNotification", notificationIndex);
                }
            }
            // InitialiseVisibleStacks must come before InitialisePopupHeight: it sets
            // IsFeedbackGridVisible to false, and would otherwise hide the feedback grid that
            // SetPopupHeight opens for a NO or NEED_MEDICAL_ASSIST status.
            InitialiseVisibleStacks();
            InitialiseCommands();
            InitialisePopupHeight();
            RunTimer();
        }
        #endregion

        #region Bindings
        /// <summary>
        /// The editor and recording grids are mutually exclusive: this setter also sets
        /// IsRecordingGridVisible to the opposite value, so callers assign only this one.
        /// </summary>
        public bool IsEditorGridVisible
        {
            get
            {
                return isEditorGridVisible;
            }

            set
            {
                isEditorGridVisible = value;
                IsRecordingGridVisible = !value;
                OnPropertyChanged("IsEditorGridVisible");
            }
        }

        public bool IsRecordingGridVisible
        {
            get
            {
                return isRecordingGridVisible;
            }

            set
            {
                isRecordingGridVisible = value;
                OnPropertyChanged("IsRecordingGridVisible");
            }
        }

        /// <summary>
        /// Setting this also sets IsPostRecordingStackVisible to the opposite, so the record
        /// controls and the saved-note stack never show together.
        /// </summary>
        public bool IsPreRecordingStackVisible
        {
            get
            {
                return isPreRecordingStackVisible;
            }

            set
            {
                isPreRecordingStackVisible = value;
                IsPostRecordingStackVisible = !value;
                OnPropertyChanged("IsPreRecordingStackVisible");
            }
        }

        public bool IsPostRecordingStackVisible
        {
            get
            {
                return isPostRecordingStackVisible;
            }

            set
            {
                isPostRecordingStackVisible = value;
                OnPropertyChanged("IsPostRecordingStackVisible");
            }
        }

        /// <summary>
        /// Paired with IsRecordButtonVisible, which always receives the opposite value; the timer
        /// callback sets this every second.
        /// </summary>
        public bool IsPauseButtonVisible
        {
            get
            {
                return isPauseButtonVisible;
            }

            set
            {
                isPauseButtonVisible = value;
                IsRecordButtonVisible = !value;
                OnPropertyChanged("IsPauseButtonVisible");
            }
        }

        public bool IsRecordButtonVisible
        {
            get
            {
                return isRecordButtonVisible;
            }

            set
            {
                isRecordButtonVisible = value;
                OnPropertyChanged("IsRecordButtonVisible");
            }
        }

        /// <summary>
        /// Setting this also sets IsEditVoiceNoteGridVisible to the opposite, swapping the voice
        /// note display for its edit grid.
        /// </summary>
        public bool IsVoiceNoteStackVisible
        {
            get
            {
                return isVoiceNoteStackVisible;
            }

            set
            {
                isVoiceNoteStackVisible = value;
                IsEditVoiceNoteGridVisible = !value;
                OnPropertyChanged("IsVoiceNoteStackVisible");
            }
        }

        public bool IsEditVoiceNoteGridVisible
        {
            get
            {
                return isEditVoiceNoteGridVisible;
            }

            set
            {
                isEditVoiceNoteGridVisible = value;
                OnPropertyChanged("IsEditVoiceNoteGridVisible");
            }
        }

        /// <summary>
        /// The welfare grid, delete confirmation and success alert form a group: setting any one to
        /// true hides the other two. Setting one to false leaves the others unchanged, and because
        /// only true values cascade, the mutual assignments cannot loop.
        /// </summary>
        public bool IsWelfareGridVisible
        {
            get
            {
                return isWelfareGridVisible;
            }

            set
            {
                isWelfareGridVisible = value;
                if (value)
                {
                    IsConfirmDeleteGridVisible = false;
                    IsSuccessAlertVisible = false;
                }
                OnPropertyChanged("IsWelfareGridVisible");
            }
        }

        public bool IsConfirmDeleteGridVisible
        {
            get
            {
                return isConfirmDeleteGridVisible;
            }

            set
            {
                isConfirmDeleteGridVisible = value;
                if (value)
                {
                    IsWelfareGridVisible = false;
                    IsSuccessAlertVisible = false;
                }
                OnPropertyChanged("IsConfirmDeleteGridVisible");
            }
        }

        public bool IsSuccessAlertVisible
        {
            get
            {
                return isSuccessAlertVisible;
            }

            set
            {
                isSuccessAlertVisible = value;
                if (value)
                {
                    IsConfirmDeleteGridVisible = false;
                    IsWelfareGridVisible = false;
                }
                OnPropertyChanged("IsSuccessAlertVisible");
            }
        }

        public bool IsPopupOpen
        {
            get
            {
                return isOpen;
            }

            set
            {
                isOpen = value;
                OnPropertyChanged("IsPopupOpen");
            }
        }

        public bool IsShowHeader
        {
            get
            {
                return isShowHeader;
            }

            set
            {
                isShowHeader = value;
                OnPropertyChanged("IsShowHeader");
            }
        }

        public bool IsPopClosedManually
        {
            get
            {
                return isPopupCloseManually;
            }

            set
            {
                isPopupCloseManually = value;
                OnPropertyChanged("IsPopClosedManually");
            }
        }

        public bool IsFeedbackGridVisible
        {
            get
            {
                return isFeedbackGridVisible;
            }

            set
            {
                isFeedbackGridVisible = value;
                OnPropertyChanged("IsFeedbackGridVisible");
            }
        }

        public bool IsSendButtonVisible
        {
            get
            {
                return isSendButtonVisible;
            }

            set
            {
                isSendButtonVisible = value;
                OnPropertyChanged("IsSendButtonVisible");
            }
        }

        /// <summary>
        /// The view sizes the popup from this value; each screen change assigns one of the stored
        /// heights.
        /// </summary>
        public double PopupHeight
        {
            get
            {
                return popupHeight;
            }

            set
            {
                popupHeight = value;
                OnPropertyChanged("PopupHeight");
            }
        }

        public string EditorText
        {
            get
            {
                return editorText;
            }

            set
            {
                editorText = value;
                OnPropertyChanged("EditorText");
            }
        }

        public string VoiceNoteName
        {
            get
            {
                return voiceNoteName;
            }

            set
            {
                voiceNoteName = value;
                OnPropertyChanged("VoiceNoteName");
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
                OnPropertyChanged("TimerLabel");
            }
        }

        /// <summary>
        /// Holds the path returned by IRecord.StopRecord. A non-empty value is what makes
        /// SendOfficerWelfareCheck upload a voice note, and DeleteRecording clears it.
        /// </summary>
        public string AudioFilePath
        {
            get
            {
                return audioFilePath;
            }

            set
            {
                audioFilePath = value;
                OnPropertyChanged("AudioFilePath");
            }
        }

        #endregion

        #region Initialise
        /// <summary>
        /// Initialise all stack view visibility
        /// </summary>
        private void InitialiseVisibleStacks()
        {
            IsWelfareGridVisible = true;
            IsEditorGridVisible = true;
            IsPreRecordingStackVisible = true;
            IsVoiceNoteStackVisible = true;
            // The timer's first tick overrides this, because isTimerEnabled is still false, so the
            // record button shows until recording starts.
            IsPauseButtonVisible = true;
            IsShowHeader = true;
            IsPopClosedManually = false;
            IsFeedbackGridVisible = false;
            IsSendButtonVisible = true;
        }

        /// <summary>
        /// Initialise all command
        /// </summary>
        private void InitialiseCommands()
        {
            StartRecordingCommand = new Command(StartRecording);
            StopRecordingCommand = new Command(StopRecording);
            PauseRecordingCommand = new Command(PauseRecording);
            ResumeRecordingCommand = new Command(ResumeRecordig);
            RetryRecordingCommand = new Command(ResetRecording);
            EditVoiceNoteCommand = new Command(EditVoiceNote);
            SaveEditedVoiceNoteCommand = new Command(SaveEditedVoiceNote);
            DeleteRecordingCommand = new Command(DeleteVoiceNote);
            SendCommand = new Command(SendDetails);
            OkDeleteCommand = new Command(DeleteRecording);
            CancelCommand = new Command(CancelDelete);
            ClosePopupCommand = new DelegateCommand(ClosePopup);
            YesCommand = new Command(SendYesCheck);
            NoCommand = new Command(SendNoCheck);
            NeedAssistanceCommand = new Command(SendNeedMedicalAssistance);
        }

        /// <summary>
        /// Initialise popup height
        /// </summary>
        private void InitialisePopupHeight()
        {
            initialPopupHeight = 325;
            defaultPopupHeight = 490;
            recordingPopupHeight = 375;
            deletePopupHeight = 200;
            successPopupHeight = 260;
            SetPopupHeight();
        }
        #endregion

        /// <summary>
        /// Sets the popup height.
        /// </summary>
        private void SetPopupHeight()
        {
            // Comparisons against a nullable status are false for null, so a null or YES status
            // falls to the else branch. Example: NO opens the feedback grid at 490, while YES or
            // null opens the three-button choice at 325.
            if (officerWelfareStatus == OfficerWelfareStatus.NO ||
                officerWelfareStatus == OfficerWelfareStatus.NEED_MEDICAL_ASSIST)
            {
                PopupHeight = defaultPopupHeight;
                ShowFeedbackGrid();
            }
            else
            {
                PopupHeight = initialPopupHeight;
            }
        }

        /// <summary>
        /// Runs the timer.
        /// </summary>
        private void RunTimer()
        {
            // Device.StartTimer runs the callback on the UI thread every second. Since it always
            // returns true, it keeps ticking whether or not a recording is active.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
             {
                 if (isTimerEnabled == true)
                 {
                     IsPauseButtonVisible = true;
                     // Example: after 75 ticks with recording on, timeElement is 1:15 and the
                     // label reads 01:15. The mm part shows only the minutes component, so it
                     // wraps after 59 minutes.
                     timeElement += new TimeSpan(0, 0, 1);
                     TimerLabel = String.Format("{0:mm\\:ss}", timeElement);
                 }
                 else
                 {
                     IsPauseButtonVisible = false;
                 }
                 return true; // True = Repeat again, False = Stop the timer
             });
        }

        /// <summary>
        /// Start Recording command
        /// </summary>
        private async void StartRecording()
        {
            try
            {
                // The layout switches to recording mode before any permission prompt, so a refusal
                // below has to bring the editor back.
                IsEditorGridVisible = false;
                PopupHeight = recordingPopupHeight;
                IsSendButtonVisible = false;
                TimerLabel = String.Format("{0:mm\\:ss}", new TimeSpan());
                var permissionGranted = false;
                // On Android the app's IReadImagesVideoPermission service is checked and is
                // requested only if not already granted. Other platforms need both storage and
                // camera.
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                {
                    var isPermissionGranted = await DependencyService.Get<IReadImagesVideoPermission>().CheckStatusAsync();
                    if (isPermissionGranted != Xamarin.Essentials.PermissionStatus.Granted)
                    {
                        isPermissionGranted = await DependencyService.Get<IReadImagesVideoPermission>().RequestAsync();
                    }
                    permissionGranted = isPermissionGranted == Xamarin.Essentials.PermissionStatus.Granted;
                }
                else
                {
                    var storageStatus = await RequestandCheckPermission(Permission.Storage);
                    var cameraStatus = await RequestandCheckPermission(Permission.Camera);
                    permissionGranted = cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted;
                }
                // Microphone access is needed on every platform, on top of the platform-specific
                // result above.
                var microPhoneStatus = await RequestandCheckPermission(Permission.Microphone);
                if (microPhoneStatus == PermissionStatus.Granted && permissionGranted == true)
                {
                    // The counter is zeroed before the flag is raised, so the first tick shows
                    // 00:01.
                    timeElement = new TimeSpan();
                    isTimerEnabled = true;
                    DependencyService.Get<IRecord>().StartRecord();
                }
                else
                {
                    // Only the editor grid is restored here; the popup height and the hidden send
                    // button stay as set above.
                    DisplayAlertMessage(AppResource.VoiceNoteCannotWorkMessage);
                    IsEditorGridVisible = true;
                }
            }
            catch (Exception)
            {
                DisplayAlertMessage(ErrorMessage);
            }
        }

        /// <summary>
        /// Stop Recording command
        /// </summary>
        public void StopRecording()
        {
            try
            {
                // Also called from ClosePopup, so it runs even when nothing is being recorded, and
                // it overwrites AudioFilePath with whatever the service returns.
                VoiceNoteName = "Record";
                AudioFilePath = DependencyService.Get<IRecord>().StopRecord();
                TimerLabel = String.Format("{0:mm\\:ss}", new TimeSpan());
                timeElement = new TimeSpan();
                PopupHeight = defaultPopupHeight;
                IsSendButtonVisible = true;
                IsEditorGridVisible = true;
                // Through the paired setter this shows the post-recording stack in place of the
                // record controls.
                IsPreRecordingStackVisible = false;
            }
            catch (Exception)
            {
                DisplayAlertMessage(ErrorMessage);
            }
        }

        /// <summary>
        /// Pauses the recording.
        /// </summary>
        private void PauseRecording()
        {
            try
            {
                // Clearing the flag freezes timeElement, and the next tick swaps the pause button
                // for the record button.
                isTimerEnabled = false;
                DependencyService.Get<IRecord>().PauseRecord();
            }
            catch (Exception)
            {
                DisplayAlertMessage(ErrorMessage);
            }
        }

        /// <summary>
        /// Resume the recording.
        /// </summary>
        private void ResumeRecordig()
        {
            try
            {
                // Resuming calls StartRecord again on the platform service, while the counter
                // continues from the frozen timeElement.
                isTimerEnabled = true;
                DependencyService.Get<IRecord>().StartRecord();
            }
            catch (Exception ex)
            {
                DisplayAlertMessage(ErrorMessage + ex.Message);
            }
        }

        /// <summary>
        /// Retry the recording.
        /// </summary>
        private void ResetRecording()
        {
            try
            {
                // Stops the counter and discards the current take. It then reruns the full
                // StartRecording path, which checks permissions again and zeroes the timer.
                isTimerEnabled = false;
                DependencyService.Get<IRecord>().ResetRecord();
                StartRecording();
            }
            catch (Exception)
            {
                DisplayAlertMessage(ErrorMessage);
            }
        }

        /// <summary>
        /// Displaies the alert
        /// </summary>
        /// <param name="message">The message.</param>
        private async void DisplayAlertMessage(string message)
        {
            // The method is async void, so callers carry on without waiting for the alert to
            // close.
            await ShowPopup("Alert", message, "OK");
        }

        /// <summary>
        /// Shows the edit view of voice note.
        /// </summary>
        private void EditVoiceNote()
        {
            // Through the paired setter this shows the edit grid in place of the voice note stack.
            IsVoiceNoteStackVisible = false;
        }

        /// <summary>
        /// Save the edited voice note
        /// </summary>
        private void SaveEditedVoiceNote()
        {
            // No value is copied here; whatever VoiceNoteName holds at send time becomes the
            // artifact's name.
            IsVoiceNoteStackVisible = true;
        }

        /// <summary>
        /// Deletes the voice note.
        /// </summary>
        private void DeleteVoiceNote()
        {
            // Only asks for confirmation. OkDeleteCommand (DeleteRecording) clears the path, while
            // CancelDelete leaves it.
            IsConfirmDeleteGridVisible = true;
            PopupHeight = deletePopupHeight;
        }

        /// <summary>
        /// Sends the status of officer.
        /// </summary>
        private async void SendDetails()
        {
            // Posts the status stored by No or Need assistance. Because the feedback grid is
            // visible on that screen, the success panel is shown from inside
            // SendOfficerWelfareCheck.
            await SendOfficerWelfareCheck(officerWelfareStatus);
        }

        /// <summary>
        /// Sends the yes check.
        /// </summary>
        private async void SendYesCheck()
        {
            // Yes is sent from the first screen, where the feedback grid is hidden, so the success
            // panel is shown here when the result is true.
            if (await SendOfficerWelfareCheck(OfficerWelfareStatus.YES))
            {
                ShowSuccessPopup();
            }
        }

        /// <summary>
        /// Sends the no check.
        /// </summary>
        private void SendNoCheck()
        {
            // Nothing is posted yet; the status waits in the field until Send.
            officerWelfareStatus = OfficerWelfareStatus.NO;
            ShowFeedbackGrid();
        }

        /// <summary>
        /// Sends the need medical assistance.
        /// </summary>
        private void SendNeedMedicalAssistance()
        {
            officerWelfareStatus = OfficerWelfareStatus.NEED_MEDICAL_ASSIST;
            ShowFeedbackGrid();
        }

        /// <summary>
        /// Sends the Offier welfare check
        /// </summary>
        /// <param name="officerWelfareStatus"></param>
        /// <returns>Whether the server took the answer.</returns>
        private async Task<bool> SendOfficerWelfareCheck(OfficerWelfareStatus? officerWelfareStatus)
        {
            bool sent = false;
            try
            {
                // A tap while a send is in progress returns false without doing anything.
                if (canSendOfficerResponse == true)
                {
                    canSendOfficerResponse = false;

                    // With a null status nothing is posted, and the guard is re-armed below.
                    if (officerWelfareStatus != null)
                    {
                        IsBusy = true;
                        DigitalArtifact digitalArtifact = new DigitalArtifact();

                        // Without a recording the artifact becomes null, so only the comment and
                        // the status are posted.
                        if (!string.IsNullOrEmpty(AudioFilePath))
                        {
                            var fileData = new AzureOperationHelper();
                            fileData.srcPath = AudioFilePath;
                            // The upload runs before the record is built, so a failing upload
                            // throws into the catch and nothing is posted.
                            var voiceNoteUrl = await UploadFileInAzure(fileData, false);
                            digitalArtifact.Caption = "Officer welfare check audio file";
                            digitalArtifact.CreatedUTC = DateTime.UtcNow;
                            digitalArtifact.Id = Guid.NewGuid();
                            digitalArtifact.Name = VoiceNoteName;
                            // The size is read from the local file; FileInfo.Length throws if the
                            // file is gone, which lands in the catch below.
                            digitalArtifact.Size = GetFileSize(AudioFilePath);
                            digitalArtifact.Uri = voiceNoteUrl;
                            digitalArtifact.FileType = FileType.VOICE_NOTE.GetDescription();
                        }
                        else
                        {
                            digitalArtifact = null;
                        }

                        var officerWelfare = new OfficerWelfareCheck();
                        // Application.Current.Properties must hold a Guid under AgentId; a missing
                        // key or a value of another type throws into the catch.
                        officerWelfare.AgentId = (Guid)Application.Current.Properties["AgentId"];
                        officerWelfare.Comment = EditorText;
                        officerWelfare.DigitalArtifact = digitalArtifact;
                        officerWelfare.OfficerWelfareStatus = (OfficerWelfareStatus)officerWelfareStatus;
                        officerWelfare.IncidentId = App.IncidentId;
                        if (officerWelfareCheckId != null)
                        {
                            officerWelfare.Id = (Guid)officerWelfareCheckId;
                        }

                        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                        // The token source is never cancelled here, so the call runs until the
                        // client returns.
                        var response = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).UpdateOfficerWelfareCheck
                            (officerWelfare, App.AgentId, App.AuthToken, cancellationTokenSource.Token);

                        // On success this sends RemoveNotification and returns true. The success
                        // panel appears here only when the feedback grid is up, which covers Send
                        // but not Yes.
                        if (response.Success == true)
                        {
                            IsBusy = false;
                            MessagingCenter.Send<object, bool>(this, "RemoveNotification", true);
                            sent = true;

                            if (IsFeedbackGridVisible == true)
                            {
                                ShowSuccessPopup();
                            }
                        }
                        else if (response.Success == true && response.Data == null)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", ErrorMessage, "Ok");
                        }
                        else if (!response.Success)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", response.Message, "Ok");
                        }
                    }
                    canSendOfficerResponse = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception re-arms the guard, clears the busy flag and shows its message, and
                // the method returns false.
                canSendOfficerResponse = true;
                IsBusy = false;
                await ShowPopup("Alert", ex.Message, "Ok");
            }

            return sent;
        }

        /// <summary>
        /// Shows the success popup.
        /// </summary>
        private void ShowSuccessPopup()
        {
            // Through the group setters this hides the welfare grid and the delete confirmation;
            // the header is hidden as well.
            IsSuccessAlertVisible = true;
            IsShowHeader = false;
            PopupHeight = successPopupHeight;
        }

        /// <summary>
        /// Deletes the recording.
        /// </summary>
        private void DeleteRecording()
        {
            // Returns to the welfare grid with the record controls showing again. Clearing
            // AudioFilePath means Send will post no voice note.
            PopupHeight = defaultPopupHeight;
            IsWelfareGridVisible = true;
            IsPreRecordingStackVisible = true;
            AudioFilePath = null;
        }

        /// <summary>
        /// Cancels delete voice note
        /// </summary>
        private void CancelDelete()
        {
            // Showing the welfare grid hides the delete confirmation through the group setter, and
            // the taller height comes back.
            IsWelfareGridVisible = true;
            PopupHeight = defaultPopupHeight;
        }

        /// <summary>
        /// Closes the pop up.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void ClosePopup(object obj)
        {
            // Both flags are set before the modal is popped. StopRecording runs on every close,
            // even when nothing was recorded.
            IsPopClosedManually = true;
            IsPopupOpen = false;
            StopRecording();
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Shows the feedback grid.
        /// </summary>
        private void ShowFeedbackGrid()
        {
            // Used both for a NO or NEED_MEDICAL_ASSIST status passed to the constructor and for
            // the No and Need-assistance buttons.
            IsFeedbackGridVisible = true;
            PopupHeight = defaultPopupHeight;
        }

        /// <summary>
        /// Gets the file size.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        private long GetFileSize(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            return file.Length;
        }
    }
}
