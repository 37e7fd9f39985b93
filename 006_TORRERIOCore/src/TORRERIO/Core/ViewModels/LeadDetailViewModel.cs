/*
 * Loads one investigative lead for a detail screen, then exposes it with its disposition text,
 * call-taker name and navigation commands. The constructor queues the loading work on the main
 * thread. GetNarratives replaces the passed lead with the server copy and appends a signature to
 * each artifact URI. ChangeNarrativesTime then rewrites the lead's timestamps, the disposition
 * text is chosen, and GetCallTaker resolves a display name from the lead's CallTakerId. Commands
 * are wired before that work runs, so the view can bind at once while the data arrives later. Each
 * server call resolves CaptinClientXamarinForms from Bootstrap.container and reads the session
 * values on App.
 */
namespace TORRERIO.Core.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GarviTec;
    using GarviTec.Commands;
    using GarviTec.DependencyInjection;
    using GarviTec.Helper;
    using GarviTec.Interface;
    using GarviTec.ViewModels;
    using TORRERIO.Core.Helper;
    using TORRERIO.Core.Views;
    using ZaltaTo.Captin.Client;
    using ZaltaTo.Captin.Client.Services.Response;
    using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.Lead;
    using Models = global::Models;
    using ZaltaTo.Captin.Models.Resources;
    using ZaltaTo.TORRERIO;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// Lead detail view model.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LeadDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for InvestigativeLead. GetNarratives replaces it wholesale with the server
        /// copy, so references taken before loading still point to the originally selected object.
        /// </summary>
        private Models.Lead.InvestigativeLead investigativeLead;

        /// <summary>
        /// Holds the description text of DispositionLeadType Open or Close rather than a flag, and
        /// is set once the lead has loaded.
        /// </summary>
        private string dispositionLeadRequired;

        /// <summary>
        /// Display name of the lead's call taker, built by GetCallTaker as first name, a space and
        /// last name.
        /// </summary>
        private string callTaker;
                /// <summary>
        /// Initializes a new instance of the <see cref="LeadDetailViewModel"/> class.
        /// </summary>
        /// <param name="selectedLead">Selected lead.</param>
        public LeadDetailViewModel(Models.Lead.InvestigativeLead selectedLead)
        {
            // BeginInvokeOnMainThread queues this lambda and returns at once, so the constructor
            // finishes and the four commands below exist before any data is fetched; property
            // changes raised inside reach bindings on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The selected lead is assigned first because GetNarratives reads its Id to
                // request the full record.
                this.InvestigativeLead = selectedLead;

                await this.GetNarratives();

                // Runs after GetNarratives so the timestamps converted are those of the server
                // copy; if the fetch did not replace the lead, the selected lead itself is
                // converted in place.
                this.InvestigativeLead = this.ChangeNarrativesTime(this.InvestigativeLead);
                // Example: DispositionLeadRequired true gives the Open description, while false or
                // a null lead gives the Close description.
                if (this.InvestigativeLead != null && this.InvestigativeLead.DispositionLeadRequired)
                {
                    this.DispositionLeadRequired = (ZaltaTo.Captin.Models.Lead.DispositionLeadType.Open).GetDescription();
                }
                else
                {
                    this.DispositionLeadRequired = (ZaltaTo.Captin.Models.Lead.DispositionLeadType.Close).GetDescription();
                }

                // Must follow GetNarratives because it reads CallTakerId from the lead that call
                // may have replaced.
                await this.GetCallTaker();
            });
            this.TakeNotesCommand = new DelegateCommand(this.NavigateToTakeNotesPage);
            this.LeadReviewCommand = new DelegateCommand(this.NavigateToLeadReviewPage);
            this.PdfClickCommand = new Command(this.OnPdfClick);
            this.DocxClickCommand = new Command(this.OnDocxClick);
        }

        /// <summary>
        /// Gets or sets the take notes command.
        /// </summary>
        /// <value>The take notes command.</value>
        public DelegateCommand TakeNotesCommand { get; set; }

        /// <summary>
        /// Gets or sets the lead review command.
        /// </summary>
        /// <value>The lead review command.</value>
        public DelegateCommand LeadReviewCommand { get; set; }

        /// <summary>
        /// Gets or sets the pdf click command.
        /// </summary>
        /// <value>The pdf click command.</value>
        public ICommand PdfClickCommand { get; set; }

        /// <summary>
        /// Gets or sets the docx click command.
        /// </summary>
        /// <value>The docx click command.</value>
        public ICommand DocxClickCommand { get; set; }

        /// <summary>
        /// Gets or sets the investigative lead.
        /// </summary>
        /// <value>The investigative lead.</value>
        public Models.Lead.InvestigativeLead InvestigativeLead
        {
            get
            {
                return this.investigativeLead;
            }

            set
            {
                this.investigativeLead = value;
                this.OnPropertyChanged("InvestigativeLead");
            }
        }

        /// <summary>
        /// Gets or sets the narrative name.
        /// </summary>
        /// <value>The narrative name.</value>
        public string narrativeName { get; set; }

        /// <summary>
        /// Gets or sets the dispositionLeadRequired
        /// </summary>
        /// <value>The dispositionLeadRequired</value>
        public string DispositionLeadRequired
        {
            get
            {
                return this.dispositionLeadRequired;
            }

            set
            {
                this.dispositionLeadRequired = value;
                this.OnPropertyChanged("DispositionLeadRequired");
            }
        }

        /// <summary>
        /// Gets or sets the callTaker
        /// </summary>
        /// <value>The callTaker</value>
        public string CallTaker
        {
            get
            {
                return this.callTaker;
            }

            set
            {
                this.callTaker = value;
                this.OnPropertyChanged("CallTaker");
            }
        }

        /// <summary>
        /// Gets the narratives.
        /// </summary>
        /// <returns>The narratives.</returns>
        private async Task GetNarratives()
        {
            try
            {
                this.IsBusy = true;
                CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                // The request is keyed by the current lead's Id plus the session's agent id and
                // auth token.
                ApiResult<Models.Lead.InvestigativeLead> getLeadWithNarratives = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetLeadWithNarrativesByLeadId(this.InvestigativeLead.Id, App.AgentId, App.AuthToken, cancelTokenSource.Token);
                // Three outcomes: success with data replaces the lead; a failure shows the server
                // message; success with null data leaves the lead unchanged and shows nothing.
                if (getLeadWithNarratives.Success && getLeadWithNarratives.Data != null)
                {
                    this.InvestigativeLead = getLeadWithNarratives.Data;

                    // Each artifact Uri gets the string returned by GetFileAccessSignature
                    // appended directly, so a Uri U with returned string S becomes U followed by
                    // S; this runs on the freshly fetched object, so each URI is extended once per
                    // fetch.
                    foreach (var digitalArtifact in this.InvestigativeLead.DigitalArtifacts)
                    {
                        string fileSignUrl = KeyVaultManager.GetFileAccessSignature(digitalArtifact.Uri);
                        digitalArtifact.Uri = digitalArtifact.Uri + fileSignUrl;
                    }

                    this.IsBusy = false;
                }
                else if (!getLeadWithNarratives.Success)
                {
                    this.IsBusy = false;
                    await ShowPopup("Alert", getLeadWithNarratives.Message, "Ok");
                }

                // IsBusy is cleared on every path that does not throw, including success with null
                // data, which neither branch handles.
                this.IsBusy = false;
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                // A null lead here, as when the constructor received null and Id was dereferenced,
                // selects NullErrorMessage; otherwise ErrorMessage is prefixed to the exception
                // text.
                await ShowPopup("Alert", this.InvestigativeLead == null ? NullErrorMessage : ErrorMessage + ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Gets the CallTaker.
        /// </summary>
        /// <returns>The call taker.</returns>
        private async Task GetCallTaker()
        {
            try
            {
                this.IsBusy = true;
                CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                
                // Looks up the agent profile by the lead's CallTakerId; unlike the narratives
                // request, it sends no agent id, only the auth token.
                ApiResult<Agent> callTakerProfile = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetAgentProfileDetails(this.InvestigativeLead.CallTakerId, App.AuthToken, cancelTokenSource.Token);
                if (callTakerProfile.Success && callTakerProfile.Data != null)
                {
                    // String concatenation treats null as empty, so FirstName "Ana" with a null
                    // LastName yields "Ana ".
                    this.CallTaker = callTakerProfile.Data.FirstName + " " + callTakerProfile.Data.LastName;
                    this.IsBusy = false;
                }
                else if (!callTakerProfile.Success)
                {
                    this.IsBusy = false;
                    await ShowPopup("Alert", callTakerProfile.Message, "Ok");
                }

                this.IsBusy = false;
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                await ShowPopup("Alert", this.InvestigativeLead == null ? NullErrorMessage : ErrorMessage + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Navigates to take notes page.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void NavigateToTakeNotesPage(object obj)
        {
            // Pushes NotesPage onto the main page's navigation stack with the current
            // narrativeName and the same lead instance this view model holds.
            await Application.Current.MainPage.Navigation.PushAsync(new NotesPage(this.narrativeName, this.InvestigativeLead));
        }

        /// <summary>
        /// NavigateToLeadReviewPage.
        /// </summary>
        private async void NavigateToLeadReviewPage(object obj)
        {
            // Without the CanSubmitLeadforReview permission, the method shows the no-access
            // message and returns early, so neither the modal page nor the OpenReviewPopup message
            // is sent.
            if (!this.Permissions.CanSubmitLeadforReview)
            {
                await ShowPopup("Alert", AppResource.NoAccessToLeadReviewMessage, "Ok");
                return;
            }
            else
            {
                await Application.Current.MainPage.Navigation.PushModalAsync(new LeadReviewMainPage(this.InvestigativeLead));
            }

            // Sent only after PushModalAsync completes, so anything the page's constructor
            // subscribed to already exists by then.
            MessagingCenter.Send<object>(this, "OpenReviewPopup");
        }

        /// <summary>
        /// Changes the narratives time.
        /// </summary>
        /// <returns>The narratives time.</returns>
        /// <param name="investigativeLead">Investigative lead.</param>
        private Models.Lead.InvestigativeLead ChangeNarrativesTime(Models.Lead.InvestigativeLead investigativeLead)
        {
            // Each lead-level time is converted and written back only when the result is non-null,
            // so a null result keeps the original; for example, a null result for EventUTC leaves
            // EventUTC as it was. The lead and its three narrative collections must be non-null,
            // since each is dereferenced. The object is modified in place and also returned.
            DateTime? assignedUTC = TimeConversion.UTCtimetoLocal(investigativeLead.AssignedUTC);

            if (assignedUTC != null)
            {
                investigativeLead.AssignedUTC = assignedUTC;
            }

            DateTime? eventUTC = TimeConversion.UTCtimetoLocal(investigativeLead.EventUTC);

            if (eventUTC != null)
            {
                // EventUTC and ReceivedUTC are cast to DateTime, while AssignedUTC and
                // LeadReviewedUTC take the nullable value as is.
                investigativeLead.EventUTC = (DateTime)eventUTC;
            }

            DateTime? leadReviewedUTC = TimeConversion.UTCtimetoLocal(investigativeLead.LeadReviewedUTC);

            if (leadReviewedUTC != null)
            {
                investigativeLead.LeadReviewedUTC = leadReviewedUTC;
            }

            DateTime? receivedUTC = TimeConversion.UTCtimetoLocal(investigativeLead.ReceivedUTC);

            if (receivedUTC != null)
            {
                investigativeLead.ReceivedUTC = (DateTime)receivedUTC;
            }

            ObservableCollection<Models.Lead.LeadNarrative> leadNarratives = investigativeLead.LeadNarratives;

            foreach (var leadNarrative in leadNarratives)
            {
                // Narrative timestamps are cast directly, so a null conversion result throws
                // InvalidOperationException, which nothing in this method catches.
                leadNarrative.TimeStamp = (DateTime)TimeConversion.UTCtimetoLocal(leadNarrative.TimeStamp);
                investigativeLead.LeadNarratives = leadNarratives;
            }

            ObservableCollection<Models.Lead.LeadNarrative> eventNarratives = investigativeLead.EventNarratives;

            foreach (var eventNarrative in eventNarratives)
            {
                eventNarrative.TimeStamp = (DateTime)TimeConversion.UTCtimetoLocal(eventNarrative.TimeStamp);
                investigativeLead.EventNarratives = eventNarratives;
            }

            ObservableCollection<Models.Lead.LeadNarrative> dispositionNarratives = investigativeLead.DispositionNarratives;

            foreach (var dispositionNarrative in dispositionNarratives)
            {
                dispositionNarrative.TimeStamp = (DateTime)TimeConversion.UTCtimetoLocal(dispositionNarrative.TimeStamp);
                investigativeLead.DispositionNarratives = dispositionNarratives;
            }

            return investigativeLead;
        }

        /// <summary>
        /// Handles the pdf click.
        /// </summary>
        private void OnPdfClick()
        {
        }

        /// <summary>
        /// Downloads the docx in device.
        /// </summary>
        private async void OnDocxClick()
        {
            this.IsBusy = true;
            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

            // The docx path is requested for App.IncidentId, not for this lead's Id, using the
            // session agent id and token.
            ApiResult<FileData> filepath = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetDocxFilePath<FileData>(App.IncidentId, App.AgentId, App.AuthToken, cancelTokenSource.Token);
            // A null result skips straight to clearing IsBusy; an empty or missing Data.Path
            // returns early with no message.
            if (filepath != null)
            {
                string pathname = string.Empty;
                if (!string.IsNullOrEmpty(filepath.Data?.Path))
                {
                    pathname = filepath.Data.Path;
                }
                else
                {
                    this.IsBusy = false;
                    return;
                }

                try
                {
                    // On iOS the path is handed to OpenFileForPreview without awaiting; on other
                    // platforms DownloadAndReturnFilePath is awaited and its returned path is
                    // discarded.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        DownloadAndPreviewFile.OpenFileForPreview(pathname);
                    }
                    else
                    {
                        await DownloadAndPreviewFile.DownloadAndReturnFilePath(pathname);
                    }

                    this.IsBusy = false;
                }
                catch (Exception ex)
                {
                    this.IsBusy = false;
                    await ShowPopup("Alert", ErrorMessage + ex.Message, "Ok");
                }
            }

            this.IsBusy = false;
        }
    }
}
