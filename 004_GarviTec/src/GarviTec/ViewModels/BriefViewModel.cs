/*
 * Backs the digital briefing screen for one incident. It loads the parent brief and its updates
 * through the API client into BriefUpdates, with the parent brief at position 0, and into
 * FilterBriefUpdates, a view that search can replace. It also derives the carousel artifacts and
 * the marquee title and picture lists from them. Collection-change handlers keep the marquee lists
 * in step with BriefUpdates and with each brief's artifact list. MessagingCenter subscriptions set
 * up in the constructor apply edits and deletions, and on UWP also live add, update and delete
 * notifications. One CancellationTokenSource is passed to every API call and is replaced by
 * search, while selection (the IsSelected flags) and paging state (skip, take) are shared across
 * the load, search and delete paths.
 */
using GarviTec.Behaviors;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.Models;
using GarviTec.Views;
using Models.Brief;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Models.Brief;
using ZaltaTo.Captin.Models.Incident;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels
{
    /// <summary>
    /// Tells the Xamarin linker to keep all members even when no direct call reaches them, as with
    /// properties and commands that are read only by bindings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BriefViewModel : BaseViewModel
    {
        // Properties for view
        #region Private Declarations
        private ObservableCollection<BriefUpdate> briefUpdates;
        /// <summary>
        /// Created up front because InitializeBriefUpdates and the collection-change handlers
        /// insert into these lists as soon as BriefUpdates is first assigned in the constructor.
        /// </summary>
        private ObservableCollection<MarqueeItem> marqueeTitleItems = new ObservableCollection<MarqueeItem>();
        private ObservableCollection<MarqueeItem> marqueePictureItems = new ObservableCollection<MarqueeItem>();
        private ObservableCollection<DigitalArtifact> digitalArtifacts;
        private ObservableCollection<BriefUpdate> filterBriefUpdates;
        /// <summary>
        /// Produces sortedBriefs from FilterBriefUpdates; SelectedBriefIndex and SelectedBrief
        /// index into that sorted view, not into FilterBriefUpdates itself.
        /// </summary>
        private SortedObservableCollectionHelper<BriefUpdate> sortedCollectionHelper;
        private ObservableCollection<BriefUpdate> sortedBriefs;
        /// <summary>
        /// Position in DigitalArtifacts shown by the carousel; advanced by the auto-play timer and
        /// set by marquee image taps.
        /// </summary>
        private int carouselSelectedIndex;
        /// <summary>
        /// Seconds between carousel ticks. The value is read once when the timer starts, so later
        /// writes to it in the timer callback and the marquee handler do not change an interval
        /// already running.
        /// </summary>
        private int carouselSlideShowTimeSpanSeconds;
        /// <summary>
        /// Set by a marquee image tap so that the next timer tick leaves the carousel on the tapped
        /// image instead of advancing.
        /// </summary>
        private bool isMarqueeSelected;
        private bool isLastItem;
        /// <summary>
        /// Returned by the timer callback; while it is true the timer keeps firing.
        /// </summary>
        private bool isPlayCarousel;
        private bool emptyMessageIsVisible;
        private bool isMultipleWindow;
        private Incident incident;
        private string searchText;
        private string briefEmptyMessage = "No briefs found";
        private string activateMessage = "Activate to view briefs";
        private string accessDeniedMessage = "No access to view the briefs";
        private string emptyMessage;
        /// <summary>
        /// Page size for GetBriefByIncident; GetBriefsInUWP and LoadMoreBriefs overwrite it before
        /// each request.
        /// </summary>
        private int take = TorrerioData.LoadItemCount;
        /// <summary>
        /// Records whether the current GetBriefs call is a refresh, in which case the carousel
        /// auto-play and the CarouselImageIndex subscription are not started again.
        /// </summary>
        public bool isRefresh;
        private bool isVisibleLoadMoreBriefOption;
        private bool isLoadingBrief;
        private bool isLoadMoreBriefs;
        private INavigation Navigation;
        /// <summary>
        /// Offset for paging brief updates, counted without the parent brief; SetBriefDetails sets
        /// it from the loaded count and LoadMoreBriefs adds the size of each page returned.
        /// </summary>
        private int skip;
        /// <summary>
        /// Paging start and end for search results, derived in GetFilteredItems from the number of
        /// results already shown.
        /// </summary>
        private int skipFilteredBriefs;
        private int takeFilteredBriefs;
        /// <summary>
        /// True once a search has replaced FilterBriefUpdates; lets load-more keep appending to the
        /// search results instead of starting a new list.
        /// </summary>
        private bool isSearchOptionActivated;
        /// <summary>
        /// Returned by SelectedBrief and MasterBrief when there is nothing to show, so bindings
        /// never receive null.
        /// </summary>
        private BriefUpdate blankBrief = new BriefUpdate();
        #endregion
        /// <summary>
        /// Counts the parent brief as well as its updates, because BriefUpdates holds both.
        /// </summary>
        public int CountOfBriefs
        {
            get
            {
                return briefUpdates.Count;
            }
        }

        /// <summary>
        /// Constructor for the BriefViewModel
        /// </summary>
        /// <param name="navigation"></param>
        /// <param name="incident"></param>
        public BriefViewModel(INavigation navigation, Incident incident = null)
        {
            // Must run before FilterBriefUpdates is first assigned below, because that setter
            // calls UpdateSourceCollection on this helper. The lambda hands the helper each item's
            // Created value.
            this.sortedCollectionHelper = new SortedObservableCollectionHelper<BriefUpdate>(FilterBriefUpdates, (item) => item.Created, true);
            // Cached once here; SortedBriefs always returns this reference.
            this.sortedBriefs = this.sortedCollectionHelper.SortedCollection;

            this.Navigation = navigation;
            InitializeCommands();
            // Single token source shared by every API call in this class; GetFilteredItems cancels
            // and replaces it, and CancelAllRequestedToken cancels it.
            cancelToken = new CancellationTokenSource();
            BriefHeader = "Digital briefing";
            // Assigning through the setter attaches Briefs_CollectionChanged, so every later add,
            // replace or removal also updates the marquee lists.
            BriefUpdates = new ObservableCollection<BriefUpdate>();
            FilterBriefUpdates = new ObservableCollection<BriefUpdate>();
            DigitalArtifacts = new ObservableCollection<DigitalArtifact>();
            IsBusy = true;

            // The agent counts as inactive when the IsAgentActive property is missing or false;
            // that message takes priority over the permission message.
            if (!Application.Current.Properties.ContainsKey("IsAgentActive") ||
                (Application.Current.Properties.ContainsKey("IsAgentActive") &&
                !(bool)Application.Current.Properties["IsAgentActive"]))
            {
                EmptyMessageIsVisible = true;
                EmptyMessage = activateMessage;
            }
            else if (!Permissions.CanViewDigitalBriefing)
            {
                EmptyMessageIsVisible = true;
                EmptyMessage = accessDeniedMessage;
            }

            //Incident Details
            if (Xamarin.Forms.Device.RuntimePlatform != "UWP")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await BaseViewModel.GetActiveIncident();
                    this.GetBriefs();
                });
            }
            // A supplied incident puts the instance in multiple-window mode. SetBriefDetails is
            // async void and returns at its first await, so IsBusy is reset to false before the
            // briefs have arrived.
            if (incident != null)
            {
                Incident = incident;
                IsBusy = true;
                IsMultipleWindow = true;
                this.SetBriefDetails();
                IsBusy = false;
            }
            // Replaces the incident and reloads only when the message carries a digital briefing;
            // a message without one leaves the current state untouched.
            MessagingCenter.Subscribe<object, Incident>(this, "IncidentDetails", (sender, args) =>
            {
                if (args != null && args.DigitalBriefing != null)
                {
                    Incident = args;
                    this.SetBriefDetails();
                }
            });

            // Called when new brief added or brief update added
            MessagingCenter.Subscribe<object>(this, "UpdateBrief", (sender) =>
            {
                // Passing true skips the refetch in SetBriefDetails and only inserts the newest
                // update from Incident.DigitalBriefing after the parent brief. This subscription
                // shares its message name with the BriefRefreshArgs one below, but the type
                // arguments differ, so each receives only its own sends.
                this.SetBriefDetails(true);
            });

            // Rebuilds the parent brief from an edited Brief and writes it into slot 0 of both
            // lists, the slot the parent brief occupies. The replace raises CollectionChanged with
            // both new and old items.
            MessagingCenter.Subscribe<object, ZaltaTo.Captin.Models.Brief.Brief>(this, "UpdateEditedBrief", (sender, args) =>
            {
                BriefUpdate briefToAdd = new BriefUpdate()
                {
                    Id = args.Id,
                    BriefUpdateAuthor = args.BriefAuthor,
                    BriefUpdateAuthorId = args.BriefAuthorId,
                    IsParentBrief = true,
                    DigitalArtifacts = args.DigitalArtifacts,
                    Title = args.Title,
                    Text = args.Content,
                    BriefingPriority = args.Priority,
                    Created = args.CreatedUTC,
                    Position = 0
                };
                if (args != null)
                {
                    // A slot is written only when its list already has entries, since indexing an
                    // empty list would throw. When both properties hold the same collection, the
                    // slot is simply written twice.
                    if (BriefUpdates.Any())
                        BriefUpdates[0] = briefToAdd;
                    if (FilterBriefUpdates.Any())
                        FilterBriefUpdates[0] = briefToAdd;
                }

            });

            // Swaps an edited update into whichever list positions hold the same Id, leaving order
            // and the other entries unchanged.
            MessagingCenter.Subscribe<object, BriefUpdate>(this, "UpdateEditedBriefUpdate", (sender, args) =>
            {
                if (args != null)
                {
                    // IndexOf with a predicate comes from Xamarin.Forms.Internals and yields a
                    // negative index when no item matches, which the checks below rely on.
                    int briefUpdateIndex = this.BriefUpdates.IndexOf(x => x.Id == args.Id);
                    if (briefUpdateIndex >= 0)
                        BriefUpdates[briefUpdateIndex] = args;
                    int filteredBriefUpdateIndex = this.FilterBriefUpdates.IndexOf(x => x.Id == args.Id);
                    if (filteredBriefUpdateIndex >= 0)
                        FilterBriefUpdates[filteredBriefUpdateIndex] = args;
                }
            });

            // DeleteBrief sends this after a successful update delete, so that other open
            // instances drop the same update. Only instances in multiple-window mode act on it,
            // and the Any guards turn the removal into a no-op where the item is already gone.
            MessagingCenter.Subscribe<object, Guid>(this, "DeleteBriefFromMultipleWindow", (sender, args) =>
            {
                if (IsMultipleWindow)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (FilterBriefUpdates.FirstOrDefault(s => s.Id == args) != null)
                        {
                            if (BriefUpdates.Any(s => s.Id == args))
                                BriefUpdates.Remove(this.BriefUpdates.First(s => s.Id == args));
                            if (FilterBriefUpdates.Any(s => s.Id == args))
                                FilterBriefUpdates.Remove(FilterBriefUpdates.First(s => s.Id == args));
                            var briefUpdate = this.Incident.DigitalBriefing.BriefUpdates.FirstOrDefault(s => s.Id == args);
                            if (briefUpdate != null)
                            {
                                Incident.DigitalBriefing.BriefUpdates.Remove(briefUpdate);
                            }
                        }
                    });
                }
            });

            // When features are allowed, the empty message stays visible only if nothing is loaded
            // or viewing is not permitted, and no load is running; otherwise it is hidden. While
            // IsBusy is true it is hidden even for an empty list, and the load sets it when it
            // ends.
            MessagingCenter.Subscribe<object, bool>(this, "CanShowFeatures", (sender, args) =>
            {
                if (!args)
                {
                    EmptyMessage = activateMessage;
                    EmptyMessageIsVisible = true;
                }
                else
                {
                    if(briefUpdates == null || !briefUpdates.Any() || !Permissions.CanViewDigitalBriefing)
                    {
                        if (!IsBusy)
                        {
                            EmptyMessage = Permissions.CanViewDigitalBriefing ? briefEmptyMessage : accessDeniedMessage;
                            EmptyMessageIsVisible = true;
                            return;
                        }
                    }
                    EmptyMessageIsVisible = false;
                }
            });
            //To get brief and brief update creation from SignalR
            MessagingCenter.Subscribe<CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.BriefRefreshArgs>(
                this, "AddBrief", (sender, args) =>
                {
                    // Acts only for the current incident and agent and only on UWP. The work is
                    // marshalled to the main thread because it changes bound collections.
                    if (args != null && TorrerioData.IncidentId == args.IncidentId && TorrerioData.AgentId == args.AgentId && Device.RuntimePlatform == "UWP")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Notifications for items already shown are skipped, so a repeated
                            // notification does not fetch again.
                            if (!this.FilterBriefUpdates.Any(s => s.Id == args.BriefId))
                            {
                                CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                                // A parent brief is appended, which puts it at position 0 when the
                                // lists are empty. Its artifacts get Index 0, the parent's
                                // position, which the CarouselImageIndex handler matches against.
                                if (args.IsBrief)
                                {
                                    ApiResult<ZaltaTo.Captin.Models.Brief.Brief> apiRes = await captinClientXamarinForms.GetBriefById(args.BriefId, TorrerioData.AuthToken, cancelToken.Token);
                                    if (apiRes.Success && apiRes.Data != null)
                                    {
                                        BriefUpdate briefToAdd = new BriefUpdate();
                                        briefToAdd.Id = apiRes.Data.Id;
                                        briefToAdd.BriefUpdateAuthor = apiRes.Data.BriefAuthor;
                                        briefToAdd.BriefUpdateAuthorId = apiRes.Data.BriefAuthorId;
                                        briefToAdd.Title = apiRes.Data.Title;
                                        briefToAdd.Text = apiRes.Data.Content;
                                        briefToAdd.BriefingPriority = apiRes.Data.Priority;
                                        briefToAdd.Position = 0;
                                        briefToAdd.IsParentBrief = true;
                                        briefToAdd.DigitalArtifacts = apiRes.Data.DigitalArtifacts;
                                        if (!this.BriefUpdates.Any(s => s.Id == briefToAdd.Id))
                                        {
                                            this.BriefUpdates.Add(briefToAdd);
                                        }
                                        if (!this.FilterBriefUpdates.Any(s => s.Id == briefToAdd.Id))
                                        {
                                            this.FilterBriefUpdates.Add(briefToAdd);
                                        }
                                        // The fetched Brief replaces the incident's briefing as a
                                        // whole.
                                        Incident.DigitalBriefing = apiRes.Data;
                                        if (apiRes.Data.DigitalArtifacts != null && apiRes.Data.DigitalArtifacts.Any())
                                        {
                                            apiRes.Data.DigitalArtifacts.ForEach(s => s.Index = 0);
                                            foreach (var item in apiRes.Data.DigitalArtifacts)
                                            {
                                                // Null URIs are kept as they are; other URIs get the
                                                // string from GetFileAccessSignature appended before
                                                // they are shown.
                                                item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                                                DigitalArtifacts.Add(item);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // An update is inserted at index 1, directly after the parent
                                    // brief, so the lists must already hold the parent brief or
                                    // Insert throws.
                                    ApiResult<BriefUpdate> apiRes = await captinClientXamarinForms.GetBriefUpdateById(args.BriefId, TorrerioData.AuthToken, cancelToken.Token);
                                    if (apiRes.Success && apiRes.Data != null)
                                    {
                                        if (Incident != null && Incident.DigitalBriefing != null)
                                        {
                                            BriefUpdate briefToAdd = apiRes.Data;
                                            if (!this.BriefUpdates.Any(s => s.Id == briefToAdd.Id))
                                            {
                                                this.BriefUpdates.Insert(1, briefToAdd);
                                            }
                                            if (!this.FilterBriefUpdates.Any(s => s.Id == briefToAdd.Id))
                                            {
                                                this.FilterBriefUpdates.Insert(1, briefToAdd);
                                            }
                                            Incident.DigitalBriefing.BriefUpdates.Add(briefToAdd);
                                            if (briefToAdd.DigitalArtifacts != null && briefToAdd.DigitalArtifacts.Any())
                                            {
                                                foreach (var item in briefToAdd.DigitalArtifacts)
                                                {
                                                    item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                                                    // Each artifact gets the index of the last entry in
                                                    // BriefUpdates; with four entries, for example, that
                                                    // index is 3.
                                                    item.Index = this.BriefUpdates.IndexOf(this.BriefUpdates.LastOrDefault());
                                                    DigitalArtifacts.Add(item);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        });
                    }
                });

            //To get brief or brief update delete from SignalR
            MessagingCenter.Subscribe<CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.BriefRefreshArgs>(
                this, "DeleteBrief", (sender, args) =>
                {
                    // Only update deletions take this branch. A parent brief deletion falls to the
                    // else branch, which checks the incident but not the agent.
                    if (args != null && TorrerioData.IncidentId == args.IncidentId && TorrerioData.AgentId == args.AgentId && !args.IsBrief && Device.RuntimePlatform == "UWP")
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Presence in the filtered list decides whether anything is removed;
                            // an update absent from it is left in BriefUpdates as well.
                            if (this.FilterBriefUpdates.FirstOrDefault(s => s.Id == args.BriefId) != null)
                            {
                                // Each removal has its own Any check. FilterBriefUpdates can be
                                // the same collection as BriefUpdates, and then the first removal
                                // has already taken the item out of both.
                                if (this.BriefUpdates.Any(s => s.Id == args.BriefId))
                                    this.BriefUpdates.Remove(this.BriefUpdates.First(s => s.Id == args.BriefId));
                                if (this.FilterBriefUpdates.Any(s => s.Id == args.BriefId))
                                    this.FilterBriefUpdates.Remove(this.FilterBriefUpdates.First(s => s.Id == args.BriefId));
                                var briefUpdate = this.Incident.DigitalBriefing.BriefUpdates.FirstOrDefault(s => s.Id == args.BriefId);
                                if (briefUpdate != null && Incident != null && Incident.DigitalBriefing != null)
                                {
                                    Incident.DigitalBriefing.BriefUpdates.Remove(briefUpdate);
                                }
                            }
                        });
                    }
                    else
                    {
                        if (args != null && TorrerioData.IncidentId == args.IncidentId && args.IsDeletedParentBrief && Device.RuntimePlatform == "UWP")
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Clearing raises Reset on BriefUpdates, and
                                // Briefs_CollectionChanged then empties the marquee lists.
                                this.FilterBriefUpdates.Clear();
                                this.BriefUpdates.Clear();
                                if (Incident != null)
                                {
                                    Incident.DigitalBriefing = new ZaltaTo.Captin.Models.Brief.Brief();
                                }
                            });
                        }
                    }

                });

            //Updtae brief and brief update from SignalR
            MessagingCenter.Subscribe<CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.BriefRefreshArgs>(
                this, "UpdateBrief", (sender, args) =>
                {
                    // Unlike AddBrief, this handler reacts only to items already in the filtered
                    // list.
                    if (args != null && TorrerioData.IncidentId == args.IncidentId && TorrerioData.AgentId == args.AgentId && Device.RuntimePlatform == "UWP")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (this.FilterBriefUpdates.Any(s => s.Id == args.BriefId))
                            {
                                CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                                var previousBrief = this.FilterBriefUpdates.FirstOrDefault(s => s.Id == args.BriefId);
                                if (args.IsBrief)
                                {
                                    ApiResult<ZaltaTo.Captin.Models.Brief.Brief> apiRes = await captinClientXamarinForms.GetBriefById(args.BriefId, TorrerioData.AuthToken, cancelToken.Token);
                                    if (apiRes.Success && apiRes.Data != null)
                                    {
                                        // Re-sends the fetched data as the local edit message, so
                                        // the UpdateEditedBrief subscription performs the slot
                                        // replacement in every subscribed instance.
                                        MessagingCenter.Send<object, ZaltaTo.Captin.Models.Brief.Brief>(this, "UpdateEditedBrief", apiRes.Data);
                                        // The previous artifacts are removed from the carousel by
                                        // reference before the fetched ones are added; ToList
                                        // takes a snapshot of the old list first.
                                        if (previousBrief?.DigitalArtifacts != null)
                                            foreach (var oldArtifact in previousBrief.DigitalArtifacts.ToList())
                                                DigitalArtifacts.Remove(oldArtifact);
                                        // A null artifact list in the response is treated as
                                        // empty.
                                        foreach (var item in apiRes.Data.DigitalArtifacts ?? Enumerable.Empty<DigitalArtifact>())
                                        {
                                            item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                                            DigitalArtifacts.Add(item);
                                        }
                                    }
                                }
                                else
                                {
                                    ApiResult<BriefUpdate> apiRes = await captinClientXamarinForms.GetBriefUpdateById(args.BriefId, TorrerioData.AuthToken, cancelToken.Token);
                                    if (apiRes.Success && apiRes.Data != null)
                                    {
                                        // Follows the same pattern as the parent brief above, but
                                        // goes through the UpdateEditedBriefUpdate handler, which
                                        // replaces the update by Id.
                                        MessagingCenter.Send<object, BriefUpdate>(this, "UpdateEditedBriefUpdate", apiRes.Data);
                                        if (previousBrief?.DigitalArtifacts != null)
                                            foreach (var oldArtifact in previousBrief.DigitalArtifacts.ToList())
                                                DigitalArtifacts.Remove(oldArtifact);
                                        foreach (var item in apiRes.Data.DigitalArtifacts ?? Enumerable.Empty<DigitalArtifact>())
                                        {
                                            item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                                            DigitalArtifacts.Add(item);
                                        }
                                    }
                                }
                            }
                        });
                    }
                });
        }

        /// <summary>
        /// Destructor for the BriefViewModel
        /// </summary>
        ~BriefViewModel()
        {
            // Runs on finalization. Removes the MessagingCenter subscriptions listed here,
            // including CarouselImageIndex, which GetBriefs adds only on a first load, and then
            // detaches the collection handlers through CleanupBriefCallbacks.
            MessagingCenter.Unsubscribe<MarqueeBehavior, int>(this, "CarouselImageIndex");
            MessagingCenter.Unsubscribe<object, ZaltaTo.Captin.Models.Brief.Brief>(this, "UpdateEditedBrief");
            MessagingCenter.Unsubscribe<object, BriefUpdate>(this, "UpdateEditedBriefUpdate");
            MessagingCenter.Unsubscribe<object>(this, "VisibleAllButtons");
            MessagingCenter.Unsubscribe<CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.BriefRefreshArgs>(this, "AddBrief");
            MessagingCenter.Unsubscribe<CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.BriefRefreshArgs>(this, "DeleteBrief");
            MessagingCenter.Unsubscribe<CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.BriefRefreshArgs>(this, "UpdateBrief");
            CleanupBriefCallbacks();
        }
        #region Command Declarations
        public DelegateCommand AddBriefCommand { get; set; }
        public DelegateCommand ImageTappedCommand { get; set; }
        public DelegateCommand EditBriefCommand { get; set; }
        public DelegateCommand DeleteBriefCommand { get; set; }
        public DelegateCommand LoadMoreBriefCommand { get; set; }
        public DelegateCommand ReportCommand { get; set; }
        public DelegateCommand PrevBriefCommand { get; set; }
        public DelegateCommand NextBriefCommand { get; set; }
        public DelegateCommand MarqueeBriefTapped { get; set; }
        #endregion

        #region Public Properties
        /// <summary>
        /// GetFilteredItems replaces this source, so each call reads cancelToken.Token at call time
        /// rather than keeping an earlier token.
        /// </summary>
        public CancellationTokenSource cancelToken { get; set; }
        public string BriefHeader { get; set; }
        public ObservableCollection<MarqueeItem> MarqueeTitleItems
        {
            get
            {
                return marqueeTitleItems;
            }
            set
            {
                marqueeTitleItems = value;
                OnPropertyChanged("MarqueeTitleItems");
            }
        }
        public ObservableCollection<MarqueeItem> MarqueePictureItems
        {
            get
            {
                return marqueePictureItems;
            }
            set
            {
                marqueePictureItems = value;
                OnPropertyChanged("MarqueePictureItems");
            }
        }
        public ObservableCollection<DigitalArtifact> DigitalArtifacts
        {
            get
            {
                return digitalArtifacts;
            }
            set
            {
                digitalArtifacts = value;
                OnPropertyChanged("DigitalArtifacts");
            }
        }
        public ObservableCollection<BriefUpdate> BriefUpdates
        {
            get
            {
                return briefUpdates;
            }
            set
            {
                // The old collection is cleared while Briefs_CollectionChanged is still attached,
                // so its Reset empties the marquee lists before the handler is detached.
                if (briefUpdates != null)
                {
                    briefUpdates.Clear();
                    briefUpdates.CollectionChanged -= this.Briefs_CollectionChanged;
                }
                briefUpdates = value;
                if (value != null)
                {
                    // InitializeBriefUpdates runs before the handler is attached, so items already
                    // in the new collection reach the marquee once, not twice.
                    this.InitializeBriefUpdates();
                    briefUpdates.CollectionChanged += this.Briefs_CollectionChanged;
                }
                OnPropertyChanged("BriefUpdates");
            }
        }
        public ObservableCollection<BriefUpdate> FilterBriefUpdates
        {
            get
            {
                return filterBriefUpdates;
            }
            set
            {
                filterBriefUpdates = value;
                // Points the sorting helper at the new collection, so SortedBriefs and the
                // selection properties follow whichever list the filter currently uses.
                this.sortedCollectionHelper.UpdateSourceCollection(filterBriefUpdates);
                OnPropertyChanged("FilterBriefUpdates");
            }
        }
        public int CarouselSelectedIndex
        {
            get
            {
                return carouselSelectedIndex;
            }
            set
            {
                carouselSelectedIndex = value;
                OnPropertyChanged("CarouselSelectedIndex");
            }
        }
        public Incident Incident
        {
            get
            {
                return incident;
            }
            set
            {
                incident = value;
                OnPropertyChanged("Incident");
            }
        }
        #endregion

        /// <summary>
        /// Called from the constructor; each command forwards its parameter to the private handler
        /// of the same purpose.
        /// </summary>
        private void InitializeCommands()
        {
            AddBriefCommand = new DelegateCommand(OpenAddBriefPage);
            ImageTappedCommand = new DelegateCommand(OpenImagePreviewerPage);
            EditBriefCommand = new DelegateCommand(EditBrief);
            DeleteBriefCommand = new DelegateCommand(DeleteBrief);
            LoadMoreBriefCommand = new DelegateCommand(LoadMoreBriefs);
            ReportCommand = new DelegateCommand(Report);
            PrevBriefCommand = new DelegateCommand(PrevBrief);
            NextBriefCommand = new DelegateCommand(NextBrief);
            MarqueeBriefTapped = new DelegateCommand(MarqueeBriefTap);
        }

        /// <summary>
        /// Mehtod for getting briefs by incident id
        /// </summary>
        public async void GetBriefs(bool isRefresh = false)
        {
            // Reloads the parent brief and all its updates, rebuilds the carousel artifacts and,
            // on a first load, starts the carousel. It is async void, so callers cannot await it,
            // and exceptions are caught below and shown as a popup.
            try
            {
                // With no incident assigned (the default Guid), the lists are cleared, and an
                // active agent sees the not-assigned popup.
                if (TorrerioData.IncidentId != default(Guid))
                {
                    IsBusy = true;
                    if (Application.Current.Properties.ContainsKey("IsAgentActive") &&
                    (bool)Application.Current.Properties["IsAgentActive"])
                    {
                        EmptyMessageIsVisible = false;
                    }
                    else
                    {
                        EmptyMessageIsVisible = true;
                    }
                    // Artifacts are gathered in a local collection and assigned to
                    // DigitalArtifacts in one step once all briefs are processed, so the carousel
                    // gets a single property change.
                    ObservableCollection<DigitalArtifact> artifacts = new ObservableCollection<DigitalArtifact>();
                    CarouselSelectedIndex = 0;
                    this.isRefresh = isRefresh;
                    CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    // Called without skip and take, unlike the paging calls in GetBriefsInUWP and
                    // LoadMoreBriefs.
                    ApiResult<ZaltaTo.Captin.Models.Brief.Brief> apiRes = await captinClientXamarinForms.GetBriefByIncident(TorrerioData.IncidentId.ToString(), TorrerioData.AuthToken, cancelToken.Token);
                    if (apiRes.Success && apiRes.Data != null)
                    {
                        // The parent brief becomes position 0; PrevBrief, SelectedBriefIndex and
                        // the update-insert paths all treat index 0 as the parent brief.
                        BriefUpdate masterBrief = new BriefUpdate();
                        masterBrief.Id = apiRes.Data.Id;
                        masterBrief.Title = apiRes.Data.Title;
                        masterBrief.Text = apiRes.Data.Content;
                        masterBrief.BriefingPriority = apiRes.Data.Priority;
                        masterBrief.Position = 0;
                        masterBrief.IsParentBrief = true;
                        BriefUpdates.Add(masterBrief);
                        // From here on FilterBriefUpdates is the same collection as BriefUpdates,
                        // so the updates added below appear in both.
                        FilterBriefUpdates = BriefUpdates;

                        if (apiRes.Data.DigitalArtifacts != null && apiRes.Data.DigitalArtifacts.Any())
                        {
                            // Parent artifacts get Index 0, matching the parent brief's position.
                            apiRes.Data.DigitalArtifacts.ForEach(s => s.Index = 0);
                            foreach (var item in apiRes.Data.DigitalArtifacts)
                            {
                                item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                                artifacts.Add(item);
                            }
                        }

                        if (apiRes.Data.BriefUpdates != null && apiRes.Data.BriefUpdates.Any())
                        {
                            // Updates follow the parent brief in Position order.
                            var briefUpdates = apiRes.Data.BriefUpdates.OrderBy(s => s.Position);
                            foreach (var item in briefUpdates)
                            {
                                BriefUpdates.Add(item);
                                if (item.DigitalArtifacts != null && item.DigitalArtifacts.Any())
                                {
                                    foreach (var item1 in item.DigitalArtifacts)
                                    {
                                        item1.Uri = item1.Uri == null ? item1.Uri : item1.Uri + KeyVaultManager.GetFileAccessSignature(item1.Uri, false);
                                        // Index of the update just added: 1 for the first update
                                        // after the parent brief, 2 for the next. The
                                        // CarouselImageIndex handler uses it to find that update's
                                        // first image.
                                        item1.Index = BriefUpdates.IndexOf(BriefUpdates.LastOrDefault());
                                        artifacts.Add(item1);
                                    }
                                }
                            }
                        }

                        IsBusy = false;
                        EmptyMessageIsVisible = false;
                        DigitalArtifacts = artifacts;
                        if (!this.isRefresh)
                        {
                            // Auto-play and the marquee subscription start only on a first load,
                            // not on a refresh.
                            StartCarouselAutoPlay();
                            MessagingCenter.Subscribe<MarqueeBehavior, int>(this, "CarouselImageIndex", (source, args) =>
                            {
                                // Marks the tap so the next timer tick does not move on, then
                                // selects the first artifact whose Index equals the received brief
                                // position. For example, artifacts with Index 0, 0, 1 and a
                                // message of 1 select carousel position 2; a position with no
                                // artifact leaves the carousel where it is.
                                isMarqueeSelected = true;
                                carouselSlideShowTimeSpanSeconds = 4;

                                if (DigitalArtifacts.Any(s => s.Index == args))
                                {
                                    CarouselSelectedIndex = DigitalArtifacts.IndexOf(DigitalArtifacts.FirstOrDefault(s => s.Index == args));
                                }
                            });
                        }
                    }
                    else if (apiRes.Success && apiRes.Data == null)
                    {
                        // A successful response with no data means the incident has no brief, so
                        // the lists are emptied and the empty or access-denied message is shown.
                        EmptyMessageIsVisible = true;
                        EmptyMessage = Permissions.CanViewDigitalBriefing ? briefEmptyMessage : accessDeniedMessage;
                        BriefUpdates.Clear();
                        DigitalArtifacts.Clear();
                        IsBusy = false;
                    }
                    else
                    {
                        // No alert is shown when the shared token was cancelled, so cancelled
                        // loads end silently.
                        if (!cancelToken.IsCancellationRequested)
                        {
                            await BaseViewModel.ShowPopup("Alert", apiRes.Message, "Ok");
                        }
                        EmptyMessageIsVisible = true;
                        EmptyMessage = Permissions.CanViewDigitalBriefing ? briefEmptyMessage : accessDeniedMessage;
                        IsBusy = false;
                    }
                }
                else
                {
                    EmptyMessageIsVisible = true;
                    EmptyMessage = Permissions.CanViewDigitalBriefing ? briefEmptyMessage : accessDeniedMessage;
                    BriefUpdates.Clear();
                    DigitalArtifacts.Clear();
                    if (Application.Current.Properties.ContainsKey("IsAgentActive") &&
                    (bool)Application.Current.Properties["IsAgentActive"])
                    {
                        await BaseViewModel.ShowPopup("Alert", AppResource.IncidentNotAssignedMessage, "Ok");
                    }
                }

                // Runs after every path, so an inactive agent always ends with the activation
                // message, overriding what the branches above set.
                if (!Application.Current.Properties.ContainsKey("IsAgentActive") ||
                    (Application.Current.Properties.ContainsKey("IsAgentActive") &&
                    !(bool)Application.Current.Properties["IsAgentActive"]))
                {
                    EmptyMessageIsVisible = true;
                    EmptyMessage = activateMessage;
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Method to start carousel auto play and cycle the Brief update images on each timer tick.
        /// </summary>
        private void StartCarouselAutoPlay()
        {
            this.isPlayCarousel = true;
            carouselSlideShowTimeSpanSeconds = 2;
            // Each tick moves to the next artifact and wraps from the last back to 0; with three
            // artifacts the index goes 0, 1, 2, 0. A tick after a marquee tap only clears the
            // flag. With no artifacts a tick does nothing, and the timer keeps running while
            // isPlayCarousel is true.
            Device.StartTimer(TimeSpan.FromSeconds(carouselSlideShowTimeSpanSeconds), () =>
            {
                if (DigitalArtifacts.Any())
                {
                    isLastItem = CarouselSelectedIndex == DigitalArtifacts.Count - 1;
                    if (isMarqueeSelected)
                    {
                        isMarqueeSelected = false;
                        carouselSlideShowTimeSpanSeconds = 2;
                        return isPlayCarousel;
                    }
                    else if (isLastItem)
                    {
                        CarouselSelectedIndex = 0;
                        isLastItem = false;
                        return isPlayCarousel;
                    }
                    else
                    {
                        CarouselSelectedIndex++;
                    }
                }
                return isPlayCarousel;
            });
        }

        /// <summary>
        /// Methhod to open Image Previewer Page
        /// </summary>
        /// <param name="obj"></param>
        private async void OpenImagePreviewerPage(object obj)
        {
            // Only a DigitalArtifact parameter opens the previewer, and never in multiple-window
            // mode.
            if (obj is DigitalArtifact)
            {
                DigitalArtifact uri = (DigitalArtifact)obj;
                if(!IsMultipleWindow)
                {
                    await Navigation.PushAsync(new ImagePreviewPage(uri.Uri));
                }
            }
        }

        /// <summary>
        /// Method to Edit Brief
        /// </summary>
        /// <param name="obj"></param>
        private async void EditBrief(object obj)
        {
            // Edits act on the first brief flagged IsSelected in the filtered list, and closed
            // incidents are refused before anything is sent.
            var selectedBrief = FilterBriefUpdates.FirstOrDefault(s => s.IsSelected == true);
            if (selectedBrief != null)
            {
                if (Incident != null && Incident.IncidentStatus == IncidentStatus.Closed.GetDescription())
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.RestrictActionOnClosedIncidentMessage, AppResource.OkText);
                    return;
                }
                var briefUpdate = selectedBrief;
                // Receivers of OpenAddBrief get the incident at index 0 and the brief at index 1.
                object[] briefData = new object[] { Incident, briefUpdate };
                MessagingCenter.Send<object, object[]>(this, "OpenAddBrief", briefData);
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.SelectAnyOneBriefToUpdateMessage, AppResource.OkText);
            }
        }

        private async void Report(object obj)
        {
            // Reports run only on UWP, and the result is opened only when its Path parses as an
            // absolute URI.
            if (Device.RuntimePlatform == "UWP")
            {
                if (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) is CaptinClientXamarinForms captinClientXamarinForms)
                {
                    ApiResult<ZaltaTo.Captin.Models.Lead.FileData> apiRes = await captinClientXamarinForms.GetIncidentReport(Incident.Id, TorrerioData.AgentId, TorrerioData.AuthToken, cancelToken.Token);
                    if (apiRes.Data is object && Uri.TryCreate(apiRes.Data.Path, UriKind.Absolute, out Uri result))
                    {
                        await Launcher.OpenAsync(result);
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, "Reporting Not implemented yet", AppResource.OkText);
            }
        }
        private void MarqueeBriefTap(object obj)
        {
            if(obj!=null)
            {
                // obj must be a boxed int, since the cast throws for other types. Position 1
                // switches to the Details tab. Any other value selects the brief one position
                // lower and switches to the Briefs tab; for example, 3 selects SortedBriefs
                // position 2.
                var receivedBriefIndex = (int)obj;
                if (receivedBriefIndex == 1)
                {
                    MessagingCenter.Send<object, string>(this, "SwitchToIncidentTab", "Details");
                }
                else
                {
                    //In marquee, index starts from the first brief since MarqueeTitleItems are populated only with the Brief Updates
                    this.SelectedBriefIndex = receivedBriefIndex - 1;

                    MessagingCenter.Send<object, string>(this, "SwitchToIncidentTab", "Briefs");
                }
            }            
        }

        /// <summary>
        /// Method to Previous Brief
        /// </summary>
        /// <param name="obj"></param>
        private void PrevBrief(object obj)
        {
            // The lower bound is 1, so stepping back never selects position 0, the parent brief.
            if (SelectedBriefIndex>1)
            {
                SelectedBriefIndex--;
            }
        }

        private void NextBrief(object obj)
        {
            // The upper bound comes from BriefUpdates.Count; with five entries the index stops at
            // 4.
            if (SelectedBriefIndex < BriefUpdates.Count - 1)
            {
                SelectedBriefIndex++;
            }
        }

        /// <summary>
        /// Method to delete brief
        /// </summary>
        /// <param name="obj"></param>
        private async void DeleteBrief(object obj)
        {
            try
            {
                // Deletion targets the first selected brief in the filtered list. It checks the
                // closed state and the delete permission for that kind of brief, asks for
                // confirmation, and then calls the matching API.
                var selectedBrief = FilterBriefUpdates.FirstOrDefault(s => s.IsSelected == true);
                if (selectedBrief != null)
                {
                    if (Incident != null && Incident.IncidentStatus == IncidentStatus.Closed.GetDescription())
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.RestrictActionOnClosedIncidentMessage, AppResource.OkText);
                        return;
                    }

                    var briefUpdate = selectedBrief;
                    // Parent briefs and updates have separate delete permissions.
                    if ((selectedBrief.IsParentBrief && !Permissions.CanDeleteDigitalBriefing) || (!selectedBrief.IsParentBrief && !Permissions.CanDeleteDigitalBriefingUpdate))
                    {
                        await BaseViewModel.ShowPopup("Alert", CheckOfficerRole.ErrorMessage, "Ok");
                        return;
                    }
                    if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.DeleteConfirmationMessage + " " + briefUpdate.Title + "?", AppResource.AcceptButtonText, AppResource.CancelButtonText))
                    {
                        CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                        bool isDeleted;
                        if (briefUpdate.IsParentBrief)
                        {
                            // Only the Data of the result decides success; a false value with a
                            // live token leads to the generic error below.
                            isDeleted = (await captinClientXamarinForms.DeleteBrief(briefUpdate.Id, TorrerioData.AgentId, TorrerioData.AuthToken, cancelToken.Token)).Data;
                        }
                        else
                        {
                            isDeleted = (await captinClientXamarinForms.DeleteBriefUpdate(briefUpdate.Id, TorrerioData.AgentId, TorrerioData.AuthToken, cancelToken.Token)).Data;
                        }
                        if (isDeleted)
                        {
                            if (!briefUpdate.IsParentBrief)
                            {
                                // Stored before removal because SelectedBriefIndex is computed
                                // from the sorted list that the removal changes.
                                var selectedIndex = SelectedBriefIndex;
                                if (this.BriefUpdates.Any(s => s.Id == briefUpdate.Id))
                                    this.BriefUpdates.Remove(this.BriefUpdates.First(s => s.Id == briefUpdate.Id));
                                if (this.FilterBriefUpdates.Any(s => s.Id == briefUpdate.Id))
                                    this.FilterBriefUpdates.Remove(this.FilterBriefUpdates.First(s => s.Id == briefUpdate.Id));
                                var item = this.Incident.DigitalBriefing.BriefUpdates.FirstOrDefault(s => s.Id == briefUpdate.Id);
                                if (item != null)
                                {
                                    Incident.DigitalBriefing.BriefUpdates.Remove(item);
                                }

                                // Moves the selection back one but never below 1. Deleting at
                                // position 3 selects 2, and deleting at 1 stays at 1, the first
                                // update after the parent brief.
                                SelectedBriefIndex = selectedIndex == 1 ? 1 : (selectedIndex - 1);
                                MessagingCenter.Send<object, Guid>(this, "DeleteBriefFromMultipleWindow", briefUpdate.Id);                                
                            }
                            else
                            {
                                // Deleting the parent brief empties both lists and removes the
                                // incident's briefing entirely.
                                this.BriefUpdates.Clear();
                                this.FilterBriefUpdates.Clear();
                                this.Incident.DigitalBriefing = null;
                            }
                        }
                        else if (!cancelToken.IsCancellationRequested)
                        {
                            await BaseViewModel.ShowPopup("Alert", "Something went wrong.", "Ok");
                        }
                    }
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.SelectAnyOneBriefToDeleteMessage, AppResource.OkText);
                }
            }
            catch (Exception ex)
            {
                await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Method to set brief details
        /// </summary>
        private async void SetBriefDetails(bool isUpdate = false)
        {
            // A full load first fetches through GetBriefsInUWP, which replaces
            // Incident.DigitalBriefing. An update (isUpdate true) uses the briefing already on the
            // incident.
            if (!isUpdate)
            {
                await this.GetBriefsInUWP();
            }
            // A briefing whose Id is the default Guid is treated as absent, and nothing is built.
            if (Incident.DigitalBriefing != null)
            {
                if (Incident.DigitalBriefing.Id != default(Guid))
                {
                    // The parent brief is built only when the list is empty, which keeps it at
                    // position 0.
                    if (BriefUpdates.Count == 0)
                    {
                        BriefUpdate masterBrief = new BriefUpdate();
                        masterBrief.Id = Incident.DigitalBriefing.Id;
                        masterBrief.Title = Incident.DigitalBriefing.Title;
                        masterBrief.Text = Incident.DigitalBriefing.Content;
                        masterBrief.BriefingPriority = Incident.DigitalBriefing.Priority;
                        masterBrief.Position = 0;
                        masterBrief.Created = Incident.DigitalBriefing.CreatedUTC;
                        masterBrief.BriefUpdateAuthor = Incident.DigitalBriefing.BriefAuthor;
                        masterBrief.IsParentBrief = true;
                        // FilterBriefUpdates becomes the same collection as BriefUpdates, so the
                        // adds that follow reach both lists.
                        FilterBriefUpdates = BriefUpdates;
                        if (Incident.DigitalBriefing.DigitalArtifacts.Any())
                        {
                            Incident.DigitalBriefing.DigitalArtifacts.ForEach(s => s.Index = 0);
                            masterBrief.DigitalArtifacts = new ObservableCollection<DigitalArtifact>(Incident.DigitalBriefing.DigitalArtifacts);
                        }
                        BriefUpdates.Add(masterBrief);
                    }
                    // A full load adds every update in Position order, skipping Ids already
                    // present. An update inserts only the last entry of the incident's update
                    // list, at index 1 right after the parent brief.
                    if (Incident.DigitalBriefing.BriefUpdates.Any())
                    {
                        if (!isUpdate)
                        {
                            var briefUpdates = Incident.DigitalBriefing.BriefUpdates.OrderBy(s => s.Position);
                            foreach (var item in briefUpdates)
                            {
                                if (BriefUpdates.Any(s=>s.Id == item.Id) == false)
                                    BriefUpdates.Add(item);
                                if (FilterBriefUpdates.Any(s=>s.Id == item.Id) == false)
                                    FilterBriefUpdates.Add(item);
                            }
                        } 
                        else
                        {
                            var briefToAdd = Incident.DigitalBriefing.BriefUpdates.LastOrDefault();
                            if (briefToAdd != null)
                            {
                                if (this.BriefUpdates.Any(s => s.Id == briefToAdd.Id) == false)
                                    this.BriefUpdates.Insert(1, briefToAdd);
                                if (this.FilterBriefUpdates.Any(s => s.Id == briefToAdd.Id) == false)
                                    this.FilterBriefUpdates.Insert(1, briefToAdd);
                            }
                        }
                    }
                    if (BriefUpdates.Any())
                    {
                        // skip counts updates without the parent brief; a parent brief plus five
                        // updates gives 5.
                        skip = BriefUpdates.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the brief for TorrerioData.IncidentId with paging and stores it on the incident;
        /// SetBriefDetails awaits this and then builds the lists from it.
        /// </summary>
        private async Task GetBriefsInUWP()
        {
            try
            {
                // Paging starts from zero, and take is unlimited when LoadAddBriefsAtStart is set,
                // otherwise one page.
                this.IsLoadingBrief = true;
                skip = 0;
                take = this.LoadAddBriefsAtStart ? int.MaxValue : TorrerioData.LoadItemCount;
                CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<ZaltaTo.Captin.Models.Brief.Brief> apiRes = await captinClientXamarinForms.GetBriefByIncident(TorrerioData.IncidentId.ToString(), TorrerioData.AuthToken, cancelToken.Token, skip, take);
                if (apiRes.Success && apiRes.Data != null)
                {
                    // The response replaces the incident's briefing, and every artifact URI, on
                    // the parent brief and on each update, gets the access signature appended.
                    this.Incident.DigitalBriefing = apiRes.Data;
                    foreach (var artifact in this.Incident.DigitalBriefing.DigitalArtifacts)
                    {
                        artifact.Uri += KeyVaultManager.GetFileAccessSignature(artifact.Uri, false);
                    }

                    foreach (var brief in this.Incident.DigitalBriefing.BriefUpdates)
                    {
                        foreach (var digital in brief.DigitalArtifacts)
                        {
                            digital.Uri += KeyVaultManager.GetFileAccessSignature(digital.Uri, false);
                        }
                    }
                    // Advances skip by the requested page size; SetBriefDetails later overwrites
                    // it with the loaded count.
                    skip += take;
                }
                else
                {
                    // A successful response with no data shows nothing. A failure shows its
                    // message unless the shared token was cancelled.
                    if (!apiRes.Success)
                    {
                        if (!cancelToken.IsCancellationRequested)
                        {
                            await BaseViewModel.ShowPopup("Alert", apiRes.Message, "Ok");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
            finally
            {
                this.IsLoadingBrief = false;
            }
        }

        #region Public Properties
        public bool IsMultipleWindow
        {
            get
            {
                return isMultipleWindow;
            }
            set
            {
                isMultipleWindow = value;
                OnPropertyChanged("IsMultipleWindow");
            }
        }
        /// <summary>
        /// Read by GetBriefsInUWP to load every update in one request.
        /// </summary>
        public bool LoadAddBriefsAtStart { get; set; }
        public bool EmptyMessageIsVisible
        {
            get
            {
                return emptyMessageIsVisible;
            }
            set
            {
                emptyMessageIsVisible = value;
                OnPropertyChanged("EmptyMessageIsVisible");
            }
        }
        public bool IsLoadMoreBriefs
        {
            get
            {
                return isLoadMoreBriefs;
            }
            set
            {
                isLoadMoreBriefs = value;
                OnPropertyChanged("IsLoadMoreBriefs");
            }
        }
        public bool IsVisibleLoadMoreBriefOption
        {
            get
            {
                return isVisibleLoadMoreBriefOption;
            }
            set
            {
                isVisibleLoadMoreBriefOption = value;
                OnPropertyChanged("IsVisibleLoadMoreBriefOption");
            }
        }
        public bool IsLoadingBrief
        {
            get
            {
                return isLoadingBrief;
            }
            set
            {
                isLoadingBrief = value;
                OnPropertyChanged("IsLoadingBrief");
            }
        }
        private ObservableCollection<BriefUpdate> SortedBriefs
        {
            get
            {
                return sortedBriefs;
            }
        }
        public int SelectedBriefIndex
        {
            get
            {
                // Selection lives in the IsSelected flags of the items, not in a field. With no
                // flagged item the getter reports 1, the first update after the parent brief.
                var selectedBrief = SortedBriefs.FirstOrDefault(s => s.IsSelected);
                if (selectedBrief == null)
                {
                    return 1;
                }
                return SortedBriefs.IndexOf(selectedBrief);
            }
            set
            {
                // The current flag is cleared first, so an out-of-range value leaves nothing
                // selected. The range test uses FilterBriefUpdates.Count, while the flag is set on
                // SortedBriefs.
                var selectedBrief = SortedBriefs.FirstOrDefault(s => s.IsSelected);
                if (selectedBrief != null)
                {
                    selectedBrief.IsSelected = false;
                }
                if (FilterBriefUpdates.Count > value && value >= 0)
                {
                    SortedBriefs.ElementAt(value).IsSelected = true;
                    OnPropertyChanged("SelectedBriefIndex");
                    OnPropertyChanged("SelectedBrief");
                }
            }
        }
        public BriefUpdate SelectedBrief
        {
            get
            {
                // Reading this property can change state: with nothing selected and at least two
                // sorted items, it flags sorted position 1 as selected.
                var selectedBrief = SortedBriefs.FirstOrDefault(s => s.IsSelected);
                if (selectedBrief == null && SortedBriefs.Count > 1)
                {
                    SortedBriefs.ElementAt(1).IsSelected = true;
                    selectedBrief = FilterBriefUpdates[1];
                }
                // Falls back to blankBrief when there is nothing to select.
                return selectedBrief ?? blankBrief;
            }
        }
        public BriefUpdate MasterBrief
        {
            get
            {
                // The parent brief sits at index 0, so the first element is returned.
                if (BriefUpdates != null && BriefUpdates.Any())
                {
                    return BriefUpdates.FirstOrDefault();
                }
                return blankBrief;
            }
        }
        #endregion

        /// <summary>
        /// Appends the next page of updates to both lists, or hands paging to the search when
        /// search text is set.
        /// </summary>
        private async void LoadMoreBriefs(object obj)
        {
            try
            {
                if (!string.IsNullOrEmpty(SearchText))
                {
                    this.GetFilteredItems(true);
                    return;
                }
                this.IsLoadMoreBriefs = true;
                // take is set to skip plus one page; with skip 5 and LoadItemCount 10, the request
                // goes out with 5 and 15.
                take = skip + TorrerioData.LoadItemCount;
                CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<ZaltaTo.Captin.Models.Brief.Brief> apiRes = await captinClientXamarinForms.GetBriefByIncident(TorrerioData.IncidentId.ToString(), TorrerioData.AuthToken, cancelToken.Token, skip, take);
                if (apiRes.Success && apiRes.Data != null)
                {
                    // Updates arrive in Position order, and Ids already in either list are
                    // skipped. skip grows by the number returned, skipped duplicates included.
                    var briefUpdates = apiRes.Data.BriefUpdates.OrderBy(s => s.Position);
                    foreach (var briefUpdate in briefUpdates)
                    {
                        foreach (var item in briefUpdate.DigitalArtifacts)
                        {
                            item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                        }
                        if (!this.BriefUpdates.Any(x => x.Id == briefUpdate.Id))
                        {
                            this.BriefUpdates.Add(briefUpdate);
                        }
                        if (!this.FilterBriefUpdates.Any(x => x.Id == briefUpdate.Id))
                        {
                            this.FilterBriefUpdates.Add(briefUpdate);
                        }
                    }
                    skip = skip + briefUpdates.Count();
                }
                else
                {
                    // When the call fails or returns no data, the load-more option is shown only
                    // if the response had no update list, which includes a null Data.
                    this.IsVisibleLoadMoreBriefOption = apiRes.Data?.BriefUpdates == null;
                }
            }
            catch (Exception ex)
            {
                await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
            finally
            {
                this.IsLoadMoreBriefs = false;
            }
        }

        /// <summary>
        /// The page is opened by whichever code subscribes to OpenAddBriefPage.
        /// </summary>
        private void OpenAddBriefPage(object obj)
        {
            MessagingCenter.Send<object>(this, "OpenAddBriefPage");
        }

        public string SearchText
        {
            get
            {
            return searchText;
            }
            set
            {
                // Every assignment, including an empty string, runs a search or a reset
                // immediately.
                searchText = value;
                GetFilteredItems();
                OnPropertyChanged("SearchText");
            }
        }
        public string EmptyMessage
        {
            get
            {
                return emptyMessage;
            }
            set
            {
                emptyMessage = value;
                OnPropertyChanged("EmptyMessage");
            }
        }

        /// <summary>
        /// Method to get filtered barriefings by search text
        /// </summary>
        private async void GetFilteredItems(bool isLoadMoreItems = false)
        {
            try
            {
                // Whitespace-only text counts as empty and restores the full list.
                if (!string.IsNullOrWhiteSpace(this.SearchText))
                {
                    // Cancels any request still running on the shared token, non-search loads
                    // included, and gives later calls a fresh source.
                    this.cancelToken.Cancel();
                    this.cancelToken = new CancellationTokenSource();
                    if (!isLoadMoreItems)
                    {
                        this.IsLoadingBrief = true;
                    }
                    else
                    {
                        this.IsLoadMoreBriefs = true;
                    }
                    // A new search, or the first page after searching starts, begins a fresh
                    // result list; load-more on an active search keeps appending to the current
                    // list.
                    if(!isSearchOptionActivated || !isLoadMoreItems)
                    {
                        this.FilterBriefUpdates = new ObservableCollection<BriefUpdate>();
                        this.isSearchOptionActivated = true;
                        this.IsVisibleLoadMoreBriefOption = true;
                    }
                    // The page starts after the results already shown; with 4 results and
                    // LoadItemCount 10, the request uses 4 and 14.
                    this.skipFilteredBriefs = this.FilterBriefUpdates.Count;
                    takeFilteredBriefs = this.skipFilteredBriefs + TorrerioData.LoadItemCount;

                    CaptinClientXamarinForms captinClientXamarinForms = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    ApiResult<ZaltaTo.Captin.Models.Brief.Brief> apiRes = await captinClientXamarinForms.GetBriefByIncident(TorrerioData.IncidentId.ToString(), TorrerioData.AuthToken, cancelToken.Token, skipFilteredBriefs, takeFilteredBriefs, this.SearchText);
                    var response = apiRes;
                    if (response.Success && response.Data != null)
                    {
                        foreach (var briefUpdate in response.Data.BriefUpdates)
                        {
                            if (!this.FilterBriefUpdates.Any(s => s.Id == briefUpdate.Id))
                            {
                                foreach (var item in briefUpdate.DigitalArtifacts)
                                {
                                    item.Uri = item.Uri == null ? item.Uri : item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false);
                                }
                                FilterBriefUpdates.Add(briefUpdate);
                            }
                        }
                        // The parent brief is matched locally on title, content and author name
                        // without regard to case. It is added at index 0 when it matches and is
                        // not already listed.
                        if ((response.Data.Title.ToLower().Contains(this.SearchText.ToLower()) ||
                            response.Data.Content.ToLower().Contains(this.SearchText.ToLower()) ||
                            response.Data.BriefAuthor.Name.ToLower().Contains(this.SearchText.ToLower())) &&
                            this.BriefUpdates.Any() &&
                            !this.FilterBriefUpdates.Any(s => s.Id == response.Data.Id))
                        {
                            FilterBriefUpdates.Insert(0, this.BriefUpdates.First());
                        }
                    }
                    else if (!response.Success && !string.IsNullOrEmpty(response.Message))
                    {
                        if (!cancelToken.IsCancellationRequested)
                        {
                            await BaseViewModel.ShowPopup("Alert", response.Message, "Ok");
                        }
                    }
                }
                else
                {
                    this.cancelToken.Cancel();
                    this.cancelToken = new CancellationTokenSource();
                    this.isSearchOptionActivated = false;
                    // Clearing the search copies BriefUpdates into a new collection, so later adds
                    // to BriefUpdates do not appear in the filter list, unlike after the load
                    // paths.
                    FilterBriefUpdates = new ObservableCollection<BriefUpdate>(BriefUpdates);
                }
                // The empty message follows the filtered list, so a search with no matches shows
                // it.
                EmptyMessageIsVisible = !FilterBriefUpdates.Any();
                this.IsLoadingBrief = false;
                this.IsLoadMoreBriefs = false;
            }
            catch (Exception ex) 
            {
                await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
                this.IsLoadingBrief = false;
                this.IsLoadMoreBriefs = false;
            }
        }

        /// <summary>
        /// Cancel all the API call before the brief updates notifications 
        /// </summary>
        public void CancelAllRequestedToken()
        {
            // The source is not replaced here, so calls made afterwards with cancelToken.Token get
            // an already-cancelled token until GetFilteredItems assigns a new source.
            cancelToken.Cancel();
        }        

        /// <summary>
        /// Method to notify when the brief updates collection updated.
        /// </summary>
        private void Briefs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handles adds, replaces, removals and resets of BriefUpdates. For each new brief it
            // watches the brief's artifact list, inserts a marquee title and adds one picture item
            // per artifact.
            if (e.NewItems != null)
            {
                foreach (BriefUpdate briefUpdate in e.NewItems)
                {
                    briefUpdate.DigitalArtifacts.CollectionChanged += DigitalArtifacts_CollectionChanged;
                    MarqueeItem newMarqueeItem = new MarqueeItem
                    {
                        MarqueeText = briefUpdate.Title,
                        BriefID = briefUpdate.Id,
                        Created = briefUpdate.Created
                    };
                    // Inserts after every existing title created at or before the new one; with
                    // Created values 1, 3 and 5, a brief created at 4 lands at index 2.
                    int newMarqueeItemIndex = MarqueeTitleItems.TakeWhile(existingItem => existingItem.Created <= newMarqueeItem.Created).Count();
                    // The first title added to an empty marquee gets the highlight colours.
                    if(MarqueeTitleItems.Count ==0)
                    {
                        newMarqueeItem.BackgroundColor = Xamarin.Forms.Color.FromHex("#AD2325");
                        newMarqueeItem.TextColor = Xamarin.Forms.Color.White;
                    }
                    MarqueeTitleItems.Insert(newMarqueeItemIndex, newMarqueeItem);

                    foreach (DigitalArtifact file in briefUpdate.DigitalArtifacts)
                    {
                        MarqueePictureItems.Add(new MarqueeItem
                        {
                            MarqueeImageUri = file.Uri,
                            BriefID = briefUpdate.Id,
                        });
                    }
                }

                // Arrivals can shift the selected position, so bindings re-read it.
                OnPropertyChanged(nameof(SelectedBriefIndex));
            }

            // Clear raises Reset with no old items, so both marquee lists are emptied here as a
            // whole rather than item by item.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                MarqueeTitleItems.Clear();
                MarqueePictureItems.Clear();
            }

            // A replace delivers both new and old items, and the new marquee entries above are
            // added before the old ones are removed here.
            if (e.OldItems != null)
            {
                foreach (BriefUpdate oldBrief in e.OldItems)
                {
                    oldBrief.DigitalArtifacts.CollectionChanged -= this.DigitalArtifacts_CollectionChanged;
                    // Titles are matched by text and pictures by URI, so when several entries
                    // share a value, the first match is the one removed.
                    MarqueeItem item = MarqueeTitleItems.FirstOrDefault(itm => itm.MarqueeText == oldBrief.Title);
                    if (item != null)
                    {
                        MarqueeTitleItems.Remove(item);
                    }
                    foreach (var artifact in oldBrief.DigitalArtifacts)
                    {
                        item = MarqueePictureItems.FirstOrDefault(img => img.MarqueeImageUri == artifact.Uri);
                        if (item != null)
                        {
                            MarqueePictureItems.Remove(item);
                        }
                    }
                }
            }

            // Derived properties are re-announced after every change, including MasterBrief and
            // SelectedBrief.
            OnPropertyChanged(nameof(MarqueeTitleItems));
            OnPropertyChanged(nameof(MarqueePictureItems));
            OnPropertyChanged(nameof(MasterBrief));
            OnPropertyChanged(nameof(SelectedBrief));
        }

        /// <summary>
        /// Method to notify when the digital artifact collection updated.
        /// </summary>
        private void DigitalArtifacts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the picture marquee in step with one brief's artifact list. Items added here
            // carry the artifact's own Id in BriefID, while the brief handlers store the brief's
            // Id.
            if (e.NewItems != null)
            {
                foreach (DigitalArtifact digitalArtifact in e.NewItems)
                {
                    MarqueePictureItems.Add(new MarqueeItem
                    {
                        MarqueeImageUri = digitalArtifact.Uri,
                        BriefID = digitalArtifact.Id,
                    });
                }
            }

            if (e.OldItems != null)
            {
                foreach (DigitalArtifact oldArtifact in e.OldItems)
                {
                    MarqueeItem item = MarqueePictureItems.FirstOrDefault(img => img.MarqueeImageUri == oldArtifact.Uri);
                    if (item != null)
                    {
                        MarqueePictureItems.Remove(item);
                    }
                }
            }

            OnPropertyChanged(nameof(MarqueePictureItems));
        }

        /// <summary>
        /// Initializes all BriefUpates to prepare for collection changes monitoring.
        /// </summary>
        private void InitializeBriefUpdates()
        {
            // Runs when a collection is assigned to BriefUpdates. Iterates a snapshot sorted by
            // Created ascending and inserts each title after the leading titles created at or
            // after it, which puts the newest first; Created 1, 2, 3 give the order 3, 2, 1.
            foreach (BriefUpdate briefUpdate in this.briefUpdates.OrderBy(brief => brief.Created).ToList()) 
            {
                briefUpdate.DigitalArtifacts.CollectionChanged += this.DigitalArtifacts_CollectionChanged;
                MarqueeItem newMarqueeItem = new MarqueeItem
                {
                    MarqueeText = briefUpdate.Title,
                    BriefID = briefUpdate.Id,
                    Created = briefUpdate.Created
                };
                int newMarqueeItemIndex = MarqueeTitleItems.TakeWhile(existingItem => existingItem.Created >= newMarqueeItem.Created).Count();
                MarqueeTitleItems.Insert(newMarqueeItemIndex, newMarqueeItem);

                foreach (DigitalArtifact file in briefUpdate.DigitalArtifacts)
                {
                    MarqueePictureItems.Add(new MarqueeItem
                    {
                        MarqueeImageUri = file.Uri,
                        BriefID = briefUpdate.Id,
                    });
                }
            }
        }

        /// <summary>
        /// Cleans up all the Brief(parent and update) List callbacks plus all the individual callbacks added for the DigitalArtifacts in each brief.
        /// </summary>
        public void CleanupBriefCallbacks()
        {
            // Detaches the artifact handler from each brief currently listed and the list handler
            // from BriefUpdates; the finalizer calls this.
            foreach (BriefUpdate briefUpdate in this.BriefUpdates) 
            {
                briefUpdate.DigitalArtifacts.CollectionChanged -= this.DigitalArtifacts_CollectionChanged;
            }
            this.BriefUpdates.CollectionChanged -= this.Briefs_CollectionChanged;
        }
    }
}
