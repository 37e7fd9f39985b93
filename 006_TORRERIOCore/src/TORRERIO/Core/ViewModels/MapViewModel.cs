/*
 * View model for a map screen that shows field officers, investigative leads, map areas, shape
 * markers and the device's own position. The constructor picks between an empty message and the
 * map type control from the stored active flag and the permission. It also subscribes to
 * messaging-center events that move officers, change map areas and toggle that message, and gives
 * two BindingMarkersTemplate watchers the OnlineActiveOfficers and Leads property names plus the
 * shared MapMarkers collection. GetLocations loads officers, leads and map areas in that order,
 * then starts a one-shot timer that keeps refreshing the self marker while IsVisible is true.
 * Center changes reach the view at once in follow mode and otherwise after a one-second debounce.
 */
using System.Collections.ObjectModel;
using GarviTec.Helper;
using GarviTec.Models;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Domain.Maps;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.MapAreas;
using MapArea = ZaltaTo.Captin.Models.MapAreas.MapArea;
using ZaltaTo.Captin.Models.Maps;
using GarviTec.ViewModels;
using GarviTec.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using Xamarin.Forms.GoogleMaps;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using TORRERIO.Core.Models;
using GarviTec.ViewModels.Maps;
using TORRERIODesktop.Templates;
using Models.Lead;
using Syncfusion.SfMaps.XForms;
using Xamarin.Essentials;
using ZaltaTo.TORRERIO;

namespace TORRERIO.Core.ViewModels
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class MapViewModel : BaseViewModel
    {
        ObservableCollection<MapLocation> locations;
        bool isMultipleWindow = false;
        bool emptyMessageVisible = false;
        string emptyMessage = "";
        Xamarin.Forms.Point geoLocationCenter;
        public int MapZoomLevelMin { get; set; } = 4;
        public int MapZoomLevelMax { get; set; } = 19;
        bool mapViewTypeVisibility = false;
        readonly string activateMessage = "Activate to view Officers Map";
        readonly string accessDeniedMessage = "No access to view the officer map";
        /// <summary>
        /// Shared by both watchers, the self marker and the shape markers, so removals elsewhere
        /// must filter by marker type.
        /// </summary>
        public ObservableCollection<MapMarkerBase> MapMarkers { get; } = new ObservableCollection<MapMarkerBase>();

        private BatchObservableCollection<MapArea> mapAreas = new BatchObservableCollection<MapArea>();
        /// <summary>
        /// One instance for the whole view model; GetLocations adds it to MapMarkers, and later
        /// updates only rewrite its latitude and longitude strings.
        /// </summary>
        private MobileSelfMarker selfMarker = new MobileSelfMarker();
        public BindingMarkersTemplate<MapViewModel, Agent, MobileOfficerMarker> OfficersBindingContextWatcher;
        public BindingMarkersTemplate<MapViewModel, InvestigativeLead,MobileLeadMarker> LeadsBindingContextWatcher;

        private ObservableCollection<Agent> fieldOfficers = new ObservableCollection<Agent>();
        private ObservableCollection<InvestigativeLead> leads = new ObservableCollection<InvestigativeLead>();
        /// <summary>
        /// Stays null until the FieldOfficers setter or UpdateOnlineOfficers runs, which is why the
        /// removal handler reads it with a null check.
        /// </summary>
        private ObservableCollection<Agent> onlineActiveOfficers;
        private int zoomLevel = 14;
        private bool isVisible;
        private bool selfFollowMode = true;
        /// <summary>
        /// Created once by StartLocationUpdates with period -1, so each firing is one-shot and must
        /// be re-armed by UpdateSelfMarker or the IsVisible setter.
        /// </summary>
        private System.Threading.Timer timer;
        /// <summary>
        /// Milliseconds, used both as the timer's due time and as the debounce delay.
        /// </summary>
        private const int TIMEDELAYTOUPDATELOCATION = 1000;
        private int? currentCountOfOfficers;
        /// <summary>
        /// Replaced on every debounced center change; the old source is cancelled first so its
        /// pending delay ends.
        /// </summary>
        private CancellationTokenSource debounceCts = new CancellationTokenSource();

        public MapViewModel()
        {

            latitudes = new List<double>();
            longitudes = new List<double>();
            Locations = new ObservableCollection<MapLocation>();
            // A missing key counts as inactive; a stored value must be a bool or the cast throws.
            // Being inactive outranks the permission check, so an inactive agent always sees the
            // activate message.
            if(!(bool)(Application.Current.Properties.ContainsKey("IsAgentActive") ? Application.Current.Properties["IsAgentActive"] : false))
            {
                EmptyMessageVisible = true;
                EmptyMessage = activateMessage;
            }
            else if(!Permissions.CanViewOfficerMap)
            {
                EmptyMessageVisible= true;
                EmptyMessage = accessDeniedMessage;
            }
            else if(Permissions.CanViewOfficerMap)
            {
                // Only an active agent with permission gets the map view type control;
                // EmptyMessageVisible stays at its false default here.
                MapViewTypeVisibility = true;
            }
            // Position updates for the signed-in agent are skipped. Other agents' positions
            // replace the Location of the matching FieldOfficers entry, and ids not in that list
            // are ignored.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, LocationArgs>(this, "UpdateLocation",  (sender, args) =>
            {
                if (args!=null)
                {
                    if(App.AgentId!=args.AgentId)
                    {
                        var existingLocation = FieldOfficers.FirstOrDefault(s => s.Id == args.AgentId);
                        if (existingLocation != null)
                        {
                            existingLocation.Location = new ZaltaTo.Captin.Models.Location.GeoPosition { Latitude = args.Latitude, Longitude = args.Longitude };
                        }
                    }
                }
            });
            // DeleteAndUpdate matches both blocks, so it removes the old area and then fetches and
            // re-adds it by id, replacing it. Delete only removes, and Add only fetches. The
            // request uses cancelToken when one exists and CancellationToken.None otherwise.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, MapAreaArgs>(this, "UpdateMapArea", async (sender, args) =>
            {
                if (args != null)
                {
                    if (args.Message == MapAreaArgs.MessageType.DeleteAndUpdate ||
                        args.Message == MapAreaArgs.MessageType.Delete)
                    {
                        var mapArea = MapAreas.SingleOrDefault(a => a.Id == args.MapAreaId);
                        if (mapArea != null)
                        {
                            MapAreas.Remove(mapArea);
                        }
                    }

                    if (args.Message == MapAreaArgs.MessageType.Add ||
                        args.Message == MapAreaArgs.MessageType.DeleteAndUpdate)
                    {
                        var response = await sender.GetMapAreasbyId(args.MapAreaId, App.AuthToken, cancelToken?.Token ?? CancellationToken.None);
                        if (response.Success)
                        {
                            MapAreas.Add(response.Data);
                        }
                    }
                }
                // Setting the center to (0,0) and back runs the setter twice so the view re-reads
                // it even though the value is unchanged. In follow mode both changes are raised;
                // otherwise the debounce leaves one notification. This runs even when args is
                // null.
                var oldPosition = GeoCoordinatesCenter;
                GeoCoordinatesCenter = new Xamarin.Forms.Point(0, 0);
                GeoCoordinatesCenter = oldPosition;
            });
            MessagingCenter.Subscribe<object, bool>(this, "CanShowFeatures", (sender, args) =>
            {
                // A true argument hides the message; the text is set to the activate message
                // either way.
                EmptyMessageVisible = !args;
                EmptyMessage = activateMessage;
            });
            MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "RemoveOfficerLocation", (sender, args) =>
            {
                if (args!=null)
                {
                    // The string is parsed as a Guid, which throws FormatException if it is not in
                    // a Guid format.
                    var agentId = args == null ? default : new Guid(args.ToString());
                    var location = OnlineActiveOfficers?.FirstOrDefault(s => s.Id == agentId);
                    if (location != null)
                    {
                        // Removal is sent to the main thread because the collection is bound to
                        // the view.
                        Device.BeginInvokeOnMainThread(()=>OnlineActiveOfficers.Remove(location));
                    }
                }
            });

            OfficersBindingContextWatcher = new BindingMarkersTemplate<MapViewModel, Agent, MobileOfficerMarker>(nameof(OnlineActiveOfficers), MapMarkers);
            LeadsBindingContextWatcher = new BindingMarkersTemplate<MapViewModel, InvestigativeLead, MobileLeadMarker>(nameof(Leads), MapMarkers);
            // The binding context is assigned after both watchers are built, and the same instance
            // serves both.
            LeadsBindingContextWatcher.BindingContext = OfficersBindingContextWatcher.BindingContext = this;

            // Point holds latitude in X and longitude in Y for this property.
            GeoCoordinatesCenter = new Xamarin.Forms.Point(39.8333, -98.5833); // Should be Center of USA by default
            
        }
        /// <summary>
        /// Removes the four handlers registered in the constructor so the messaging center stops
        /// calling into this instance.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<CaptinClientXamarinForms,LocationArgs>(this, "UpdateLocation");
            MessagingCenter.Unsubscribe<CaptinClientXamarinForms, MapAreaArgs>(this, "UpdateMapArea");
            MessagingCenter.Unsubscribe<object, bool>(this, "CanShowFeatures");
            MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "RemoveOfficerLocation");
        }
        /// <summary>
        /// The current position on the map. 
        /// </summary>
        public Xamarin.Forms.Point GeoCoordinatesCenter
        {
            get => geoLocationCenter;
            // Every assignment is stored with no equality check. Follow mode notifies at once,
            // while free panning goes through the debounce.
            set
            {
                geoLocationCenter = value;
                if (SelfFollowMode)
                    OnPropertyChanged("GeoCoordinatesCenter");
                else
                    DebounceLocationChange();
            }
        }
        public ObservableCollection<MapLocation> Locations
        {
            get => locations;
            set
            {
                locations = value;
                OnPropertyChanged("Locations");
            }
        }
        public List<double> latitudes { get; set; }
        public List<double> longitudes { get; set; }
        /// <summary>
        /// GetOfficers and GetLeads each replace this source. GetMapAreas reads its Token without a
        /// null check, so one of them must run first, as GetLocations does.
        /// </summary>
        public CancellationTokenSource cancelToken { get; set; }
        public bool SelfFollowMode { get => selfFollowMode;
            set
            {
                selfFollowMode = value;
                OnPropertyChanged("SelfFollowMode");
            }
        }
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
        public bool EmptyMessageVisible
        {
            get
            {
                return emptyMessageVisible;
            }
            set
            {
                emptyMessageVisible = value;
                OnPropertyChanged("EmptyMessageVisible");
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
        public bool MapViewTypeVisibility
        {
            get
            {
                return mapViewTypeVisibility;
            }
            set
            {
                mapViewTypeVisibility = value;
                OnPropertyChanged("MapViewTypeVisibility");
            }
        }

        public int MapZoomLevel
        {
            get => zoomLevel;
            set
            {
                // Raises a change only when the level actually differs.
                if (zoomLevel != value)
                {
                    zoomLevel = value;
                    OnPropertyChanged("MapZoomLevel");
                }
            }
        }

        public BatchObservableCollection<MapArea> MapAreas
        {
            get => mapAreas;
            set
            {
                mapAreas = value;
                OnPropertyChanged(nameof(MapAreas));
            }
        }

        public ObservableCollection<Agent> FieldOfficers
        {
            get => fieldOfficers;
            set
            {
                fieldOfficers = value;
                // The online list is rebuilt before FieldOfficers raises its own change, so the
                // officers watcher gets the new collection first.
                UpdateOnlineOfficers();
                OnPropertyChanged("FieldOfficers");
            }
        }

        public ObservableCollection<InvestigativeLead> Leads
        {
            get => leads;
            set
            {
                leads = value;
                OnPropertyChanged("Leads");
            }
        }


        /// <summary>
        /// Always replaces FieldOfficers. A null, failed or empty response yields an empty
        /// collection, which clears every officer from the map.
        /// </summary>
        private async Task GetOfficers(CaptinClientXamarinForms captinClient)
        {
            cancelToken = new CancellationTokenSource();
            var response = await captinClient.GetIncidentOfficers(App.IncidentId, App.AuthToken, cancelToken.Token);

            ObservableCollection<Agent> fieldOfficers = new ObservableCollection<Agent>();
            if (response != null && response.Success && response.Data != null && response.Data.Any())
            {
                foreach (var item in response.Data)
                {
                    fieldOfficers.Add(item);
                }
            }
            FieldOfficers = fieldOfficers;
        }

        public void UpdateOnlineOfficers()
        {
            // Keeps officers that are online and are not the signed-in agent. A new collection is
            // built each time, so watchers see a property change rather than item-level changes.
            OnlineActiveOfficers = new ObservableCollection<Agent>(FieldOfficers.Where(agent => agent.IsOnline && agent.Id != App.AgentId).ToList());          
        }

        public ObservableCollection<Agent> OnlineActiveOfficers
        {
            get => onlineActiveOfficers;
            set
            {
                onlineActiveOfficers = value;
                OnPropertyChanged("OnlineActiveOfficers");
            }
        }
        /// <summary>
        /// Any assignment, true or false, re-arms the timer for one firing after 1000 ms. When set
        /// to false, that firing updates the marker once, and UpdateSelfMarker then stops
        /// re-arming.
        /// </summary>
        public bool IsVisible { 
            get => isVisible; 
            set
            {
                isVisible = value;
                if(timer!= null)
                    timer.Change(TIMEDELAYTOUPDATELOCATION, -1);
            }
        }

        /// <summary>
        /// Like GetOfficers, except an empty result is not special-cased. A failed or null response
        /// also leaves Leads as an empty collection.
        /// </summary>
        private async Task GetLeads(CaptinClientXamarinForms captinClient)
        {
            cancelToken = new CancellationTokenSource();
            var response = await captinClient.GetLeadsByIncident(App.IncidentId.ToString(), App.AgentId.ToString(), App.AuthToken, cancelToken.Token);

            ObservableCollection<InvestigativeLead> leads = new ObservableCollection<InvestigativeLead>();
            if (response != null && response.Success && response.Data != null)
            {
                foreach (var item in response.Data)
                {
                    leads.Add(item);
                }
            }
            Leads = leads;
        }

        /// <summary>
        /// Appends to the existing MapAreas without clearing it. Failures, including exceptions,
        /// only write to the console and do not reach the caller.
        /// </summary>
        public async Task GetMapAreas(CaptinClientXamarinForms captinClient)
        {
            try
            {
                var response = await captinClient.GetMapAreasbyIncidentId(App.IncidentId, App.AuthToken, cancelToken.Token);
                if (response.Success)
                {
                    if(response.Data.Count > 0)
                    {
                        MapAreas.AddRange(response.Data);
                    }
                }
                else
                {
                    Console.WriteLine("Failed to get the map areas.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to initialize map areas: " + ex.Message);
            }
        }


        public async Task GetLocations()
        {
            try
            {
                IsBusy = true;
                var IsActiveAgent = (bool)(Application.Current.Properties.ContainsKey("IsAgentActive") ? Application.Current.Properties["IsAgentActive"] : false);

                // The message is shown unless the agent is both active and permitted.
                EmptyMessageVisible = IsActiveAgent && Permissions.CanViewOfficerMap ? false : true;
                // With no incident assigned, the popup is shown and nothing loads; the finally
                // block still clears IsBusy.
                if (App.IncidentId == default)
                {
                    await ShowPopup("Alert", App.IncidentNotAssignedMessage, "Ok");
                    return;
                }

                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                await GetOfficers(captinClient);
                await GetLeads(captinClient);
                await GetMapAreas(captinClient);
                // Started before UpdateSelfMarker so the timer exists when that method re-arms it.
                StartLocationUpdates();

                await UpdateSelfMarker();
                MapMarkers.Add(selfMarker);                
            }catch(Exception e)
            {
                // Any failure in the loading steps is shown to the user as a popup instead of
                // being thrown.
                await ShowPopup("Alert", e.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void StartLocationUpdates()
        {
            // A second call leaves the existing timer untouched; the first firing comes after 1000
            // ms.
            if(timer == null)
            {
                timer = new System.Threading.Timer(async _ =>
                            {
                                await UpdateSelfMarker();
                            }, null, TIMEDELAYTOUPDATELOCATION, -1);
            }
        }

        private async Task UpdateSelfMarker()
        {
            // Stops the timer before the location request, which may take up to the 10-second
            // timeout, so ticks cannot overlap.
            timer?.Change(-1, -1);
            try
            {
                Location location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Default,
                    TimeSpan.FromSeconds(10)));
                if (location != null)
                {
                    // Values are compared as strings. For example, a marker holding "40.1" and a
                    // new latitude of 40.2 gives "40.2", which differs and triggers an update. An
                    // unchanged position skips both the update and the recentering.
                    if (this.selfMarker.Latitude != location.Latitude.ToString() ||
                        this.selfMarker.Longitude != location.Longitude.ToString())
                    {
                        // The marker is bound to the view, so its fields are written on the main
                        // thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.selfMarker.Latitude = location.Latitude.ToString();
                            this.selfMarker.Longitude = location.Longitude.ToString();
                        });

                        if (SelfFollowMode)
                        {
                            GeoCoordinatesCenter = new Xamarin.Forms.Point(location.Latitude, location.Longitude);;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Unable to get location
            }
            // The timer is re-armed only while visible, which makes the next update 1000 ms after
            // this one finishes.
            if(IsVisible)
                timer.Change(TIMEDELAYTOUPDATELOCATION, -1);
        }

        /// <summary>
        /// Keeps currentCountOfOfficers equal to the FieldOfficers count of the watcher's context;
        /// it stays null while that context is null.
        /// </summary>
        private void OfficersBindingContextWatcher_CollectionChanged(object sender, EventArgs e)
        {
            if (currentCountOfOfficers != OfficersBindingContextWatcher.BindingContext?.FieldOfficers.Count)
                currentCountOfOfficers = OfficersBindingContextWatcher.BindingContext?.FieldOfficers.Count;
        }

        /// <summary>
        /// Each call cancels the previous wait and starts a new 1000 ms delay, so only the last
        /// change in a burst is raised. For example, changes at 0, 300 and 600 ms give one
        /// notification at about 1600 ms. Because of ConfigureAwait(false), the notification can be
        /// raised off the UI thread.
        /// </summary>
        private async void DebounceLocationChange()
        {
            // Cancel comes before Dispose, so the earlier delay still sees the cancellation and
            // ends in the caught TaskCanceledException.
            if (!debounceCts.IsCancellationRequested) debounceCts.Cancel();
            try
            {
                debounceCts.Dispose();
                debounceCts = new CancellationTokenSource();
                
                await Task.Delay(TIMEDELAYTOUPDATELOCATION, debounceCts.Token).ConfigureAwait(false);
                OnPropertyChanged(nameof(GeoCoordinatesCenter));
            }
            catch (TaskCanceledException)
            {
                // Do nothing, Task delay cancelled.
            }
        }

        /// <summary>
        /// Here X is read as longitude and Y as latitude, the opposite of GeoCoordinatesCenter.
        /// MapAreaID links the marker to its area so RemoveShapeMarkerByID can find it.
        /// </summary>
        public void SetShapeMarker(Xamarin.Forms.Point centerPoint,string name, Guid MapId)
        {
            ShapeMarker shapeMarker = new ShapeMarker();
            MapMarkers.Add(shapeMarker);
            shapeMarker.DisplayName = name;
            shapeMarker.Longitude = centerPoint.X.ToString();
            shapeMarker.Latitude = centerPoint.Y.ToString();
            shapeMarker.TextColor = Color.Pink;
            shapeMarker.MapAreaID = MapId;
        }

        public void RemoveShapeMarkerByID(Guid MapId)
        {
            // Only the first shape marker with that id is removed.
            var shapeMarker = MapMarkers.Where(a =>  a is ShapeMarker s && s.MapAreaID == MapId).FirstOrDefault();
            if (shapeMarker != null)
                MapMarkers.Remove(shapeMarker);      
        }

        public void RemoveAllShapeMarkers()
        {
            // Iterates over a snapshot because items are removed from MapMarkers inside the loop.
            foreach (var marker in MapMarkers.ToList())
            {
                if (marker is ShapeMarker)
                    MapMarkers.Remove(marker);
            }
        }

        public void UpdateColorBasedOnGridState(MapShapeFileLayer shapeLayer)
        {
            Color defaultColor = MapShapeFileLayer.DefaultColor;

            // A layer with a grid gets the cleared color only when no cell is SafeForUse. A grid
            // with no cells therefore also gets the cleared color, and a layer without a grid
            // keeps the default.
            if (shapeLayer.HasSearchGrid)
            {
                // Determine the color based on the states of the cells
                defaultColor = shapeLayer.SearchGrid.Any(cell => cell.State == MapAreaGridCellState.SafeForUse)
                    ? MapShapeFileLayer.DefaultColor
                    : MapShapeFileLayer.ClearedColor;
            }

            // Update the shape color
            shapeLayer.ShapeColor = defaultColor;
        }

        public void CenterScreen()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Reads the marker's strings back with the same culture they were written in.
                // Before the first location fix the parse fails and the center is left alone.
                if (selfMarker != null && double.TryParse(selfMarker.Latitude,out double latitude) && double.TryParse(selfMarker.Longitude, out double longitude))
                {
                    // Goes through the setter, so the move is debounced unless follow mode is on.
                    GeoCoordinatesCenter = new Xamarin.Forms.Point(latitude,longitude);
                }
            });
        }
    }
}
