/*
 * Backs a modal review screen for one investigative lead. It offers a fixed list of four review
 * types, collects a comment and a selected type, and submits them as a LeadReview through
 * CaptinClientXamarinForms. A successful submission marks the lead as reviewed, hides the popup
 * and pops the modal page; ClosePopup does the same without submitting. Permissions is checked at
 * submit time, so a user without CanSubmitLeadforReview sees an error and nothing is sent.
 */
namespace TORRERIO.Core.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;
    using GarviTec;
    using GarviTec.Commands;
    using GarviTec.DependencyInjection;
    using GarviTec.Helper;
    using GarviTec.Interface;
    using GarviTec.ViewModels;
    using ZaltaTo.Captin.Client;
    using ZaltaTo.Captin.Client.Services.Response;
    using ZaltaTo.Captin.Models;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.Lead;
    using Models = global::Models;
    using ZaltaTo.Captin.Models.Resources;
    using ZaltaTo.TORRERIO;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// Holds the review form state. The lead passed in is kept by reference, so setting
    /// IsLeadReview on success changes the caller's object.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LeadReviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs IsPopupOpen, which is set to false both after a successful submit and on close.
        /// </summary>
        private bool isOpen;
        private string editorText;
        private ObservableCollection<LeadReviewType> leadReviewTypes;
        /// <summary>
        /// Stays null until the view sets it; SubmitReview reads its ReviewTypeName, so submitting
        /// with no selection throws and is reported through the catch block.
        /// </summary>
        private LeadReviewType selectedLeadReviewType;
        private Models.Lead.InvestigativeLead investigativeLead;

        public LeadReviewViewModel(Models.Lead.InvestigativeLead investigativeLead)
        {
            this.InvestigativeLead = investigativeLead;
            // The list is built once in this order: Approve, ApproveWithCorrections, Disapprove,
            // ApproveSendToLDA. Each enum value is wrapped in the LeadReviewType class below,
            // which shares the enum's name, so the enum is written fully qualified.
            this.LeadReviewTypes = new ObservableCollection<LeadReviewType>();

            this.LeadReviewTypes.Add(new LeadReviewType { ReviewTypeName = ZaltaTo.Captin.Models.Lead.LeadReviewType.Approve });
            this.LeadReviewTypes.Add(new LeadReviewType { ReviewTypeName = ZaltaTo.Captin.Models.Lead.LeadReviewType.ApproveWithCorrections });
            this.LeadReviewTypes.Add(new LeadReviewType { ReviewTypeName = ZaltaTo.Captin.Models.Lead.LeadReviewType.Disapprove });
            this.LeadReviewTypes.Add(new LeadReviewType { ReviewTypeName = ZaltaTo.Captin.Models.Lead.LeadReviewType.ApproveSendToLDA });
            this.InitialiseCommands();
        }

        /// <summary>
        /// Gets or sets the cancelToken.
        /// </summary>
        /// <value>The cancelToken.</value>
        public CancellationTokenSource cancelToken { get; set; }

        /// <summary>
        /// Gets or sets the submit review command.
        /// </summary>
        /// <value>The submit review command.</value>
        public DelegateCommand SubmitReviewCommand { get; set; }

        /// <summary>
        /// Gets or sets the close popup command.
        /// </summary>
        /// <value>The close popup command.</value>
        public DelegateCommand ClosePopupCommand { get; set; }

        /// <summary>
        /// Gets or sets the IsPopupOpen.
        /// </summary>
        /// <value>The IsPopupOpen.</value>
        public bool IsPopupOpen
        {
            get
            {
                return this.isOpen;
            }

            set
            {
                this.isOpen = value;
                this.OnPropertyChanged("IsPopupOpen");
            }
        }

        /// <summary>
        /// Gets or sets the EditorText.
        /// </summary>
        /// <value>The EditorText.</value>
        public string EditorText
        {
            get
            {
                return this.editorText;
            }

            set
            {
                this.editorText = value;
                this.OnPropertyChanged("EditorText");
            }
        }

        public ObservableCollection<LeadReviewType> LeadReviewTypes
        {
            get { return this.leadReviewTypes; }
            set
            {
                this.leadReviewTypes = value;
                OnPropertyChanged("LeadReviewTypes");
            }
        }

        public LeadReviewType SelectedLeadReviewType
        {
            get { return this.selectedLeadReviewType; }
            set
            {
                this.selectedLeadReviewType = value;
                OnPropertyChanged("SelectedLeadReviewType");
            }
        }

        /// <summary>
        /// Gets or sets the InvestigativeLead.
        /// </summary>
        /// <value>The InvestigativeLead.</value>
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
        /// Initialises the commands.
        /// </summary>
        private void InitialiseCommands()
        {
            this.SubmitReviewCommand = new DelegateCommand(this.SubmitReview);
            this.ClosePopupCommand = new DelegateCommand(this.ClosePopup);
        }

        /// <summary>
        /// Submit review.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void SubmitReview(object obj)
        {
            try
            {
                // Permission is checked before IsBusy is set, so a refusal shows
                // CheckOfficerRole.ErrorMessage without toggling the busy state.
                if (!this.Permissions.CanSubmitLeadforReview)
                {
                    await ShowPopup("Alert", CheckOfficerRole.ErrorMessage, "Ok");
                    return;
                }
                else
                {

                    this.IsBusy = true;
                    LeadReview leadReview = new LeadReview();
                    // EditorText is sent as the comment unchanged, even when null or empty, and
                    // ReviewSenderId is the signed-in App.AgentId.
                    leadReview.Comment = this.EditorText;
                    leadReview.LeadReviewType = this.SelectedLeadReviewType.ReviewTypeName;
                    leadReview.ReviewSenderId = App.AgentId;
                    leadReview.InvestigativeLeadId = this.InvestigativeLead.Id;

                    // A new source replaces cancelToken on every submission, so code holding the
                    // property can only cancel the latest request.
                    this.cancelToken = new CancellationTokenSource();

                    ApiResult<bool> submitReview = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).SendLeadReview(leadReview, App.AuthToken, this.cancelToken.Token);
                    // Three outcomes: Success with Data true completes the review; Success with
                    // Data false shows the generic ErrorMessage; any failure shows the server's
                    // Message.
                    if (submitReview.Success && submitReview.Data)
                    {
                        this.IsBusy = false;
                        // The lead is flagged and the popup hidden before the alert, and the modal
                        // page is popped only after the alert returns.
                        this.InvestigativeLead.IsLeadReview = true;
                        this.IsPopupOpen = false;
                        await ShowPopup("Alert", AppResource.LeadUpdatedMessage, "OK");
                        await Application.Current.MainPage.Navigation.PopModalAsync();

                    }
                    else if (submitReview.Success && !submitReview.Data)
                    {
                        this.IsBusy = false;
                        await ShowPopup("Alert", ErrorMessage, "Ok");
                    }
                    else
                    {
                        this.IsBusy = false;
                        await ShowPopup("Alert", submitReview.Message, "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                // With a lead present, ErrorMessage is prefixed to the exception text; for
                // example, a missing type selection surfaces its null-reference message this way.
                await ShowPopup("Alert", this.InvestigativeLead == null ? NullErrorMessage : ErrorMessage + ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Closes the popup.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void ClosePopup(object obj)
        {
            // Hides the popup first, then pops the top modal page without submitting anything.
            this.IsPopupOpen = false;
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// Wraps one review-type enum value so it can be listed in LeadReviewTypes and bound as
    /// SelectedLeadReviewType.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LeadReviewType
    {
        public ZaltaTo.Captin.Models.Lead.LeadReviewType ReviewTypeName { get; set; }
    }
}
