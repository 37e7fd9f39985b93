using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GarviTec;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.ViewModels;
using GarviTec.Views;
using Models.Lead;
using Plugin.Geolocator.Abstractions;
using TORRERIO.Core.ViewModels;
using TORRERIO.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using ZaltaTo.Captin.Models.Resources;

namespace ZaltaTo.TORRERIO
{
    /// <summary>
    /// The TORRERIO application: the app-wide resources and the signed-in officer's session as the TORRERIO screens read it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class App : Application
    {
        #region Session

        /// <summary>
        /// AgentId, AuthToken and IncidentId are set by the messages of the same names subscribed
        /// in the constructor. They are read when a welfare check is answered.
        /// </summary>
        public static Guid AgentId { get; set; }

        public static string AuthToken { get; set; }

        public static Guid IncidentId { get; set; }

        /// <summary>
        /// Gets or sets whether the app is in the foreground (the Android head sets it on pause and resume).
        /// </summary>
        public static bool IsAppAwake { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the leads list must be loaded again when the home page shows.
        /// </summary>
        public static bool IsRefresh { get; set; }

        public static bool IsBusiness { get; set; }

        /// <summary>
        /// The notifications tapped and not yet handled: the kind ("Brief", "Lead", "CloseIncident", ...) and its values.
        /// </summary>
        public static Dictionary<string, string[]> notificationItems = new Dictionary<string, string[]>();

        #endregion

        #region Settings and messages

        /// <summary>
        /// Gets how many items a list loads at a time.
        /// </summary>
        public static int LoadMoreItemCount => TorrerioData.LoadItemCount;

        /// <summary>
        /// Gets how many notifications or messages a list loads at a time.
        /// </summary>
        public static int LoadMoreMessagesCount => TorrerioData.LoadItemCount;

        public static string LeadMessgae => "The leads have been updated.";

        public static string BriefMessgae => "The brief has been updated.";

        public static string ClosedIncidentMessage => AppResource.IncidentClosedAlertMessage;

        public static string IncidentNotAssignedMessage => AppResource.IncidentNotAssignedMessage;

        #endregion

        public App()
        {
            InitializeComponent();

            // The server comes from the TORRERIO_SERVER environment variable, or a fixed local
            // default when it is unset.
            string baseURL = Environment.GetEnvironmentVariable("TORRERIO_SERVER") ?? "http://127.0.0.1:5080/";
            Bootstrap.Start(baseURL);
            // Kept in Properties so sign-out can put it back after clearing everything else.
            Properties["BaseURL"] = baseURL;

            // The subscriptions are made before any page is shown, so messages sent from the login
            // page are already handled.
            MessagingCenter.Subscribe<object, string>(this, "AuthToken", (sender, token) => AuthToken = token);
            MessagingCenter.Subscribe<object, Guid>(this, "AgentId", (sender, agentId) => AgentId = agentId);
            MessagingCenter.Subscribe<object, Guid>(this, "IncidentId", (sender, incidentId) => IncidentId = incidentId);
            MessagingCenter.Subscribe<object>(this, "OpenMainView", sender => MainPage = new NavigationPage(new MainView()) { BarTextColor = Color.White });
            // Uses the session values current when the message arrives, not those at subscription
            // time.
            MessagingCenter.Subscribe<object, Guid>(this, "SendYesOfficerWelfare", async (sender, welfareCheckId) =>
                await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).UpdateOfficerWelfareCheck(
                    new OfficerWelfareCheck { Id = welfareCheckId, AgentId = AgentId, IncidentId = IncidentId, OfficerWelfareStatus = OfficerWelfareStatus.YES }, AgentId, AuthToken, CancellationToken.None));
            MessagingCenter.Subscribe<object, InvestigativeLead>(this, "LeadDetailTabbedPage", async (sender, lead) => await MainPage.Navigation.PushAsync(new LeadDetailTabbedPage(lead)));
            MessagingCenter.Subscribe<NotesViewModel, string>(this, "AddFile", async (notes, path) =>
            {
                // Properties holds a comma-separated record under the file's name; it needs at
                // least five fields, since fields 3 and 4 go to AddVideo.
                string[] video = Properties[Path.GetFileName(path)].ToString().Split(',');
                notes.AddVideo(await BaseViewModel.UploadFileInAzure(new AzureOperationHelper { srcPath = path }), video[3], video[4], path);
                // The local file is deleted only after the upload and AddVideo complete. If the
                // upload throws, the file stays.
                File.Delete(path);
            });
            MessagingCenter.Subscribe<object, bool>(this, "OpenPhotoPickerPage", async (sender, isPrivateChat) => await MainPage.Navigation.PushAsync(new PhotoPickerPage(isPrivateChat)));
            MessagingCenter.Subscribe<object, object>(this, "OpenCameraPage", async (sender, viewModel) => await MainPage.Navigation.PushAsync(new CameraPage(viewModel)));
            MessagingCenter.Subscribe<object>(this, "Signout", async sender =>
            {
                // Clearing Properties drops the agent name and every other saved value. BaseURL is
                // written back before saving, so the next login uses the same server.
                Properties.Clear();
                Properties["BaseURL"] = baseURL;
                await SavePropertiesAsync();
                SecureStorage.Remove("AuthToken");
                // Pending notification taps are dropped so they are not handled for the next
                // officer.
                notificationItems.Clear();
                MainPage = new LoginPage();
            });

            MainPage = new LoginPage();
        }

        /// <summary>
        /// Gets the app's services.
        /// </summary>
        public IServiceProvider Container => Bootstrap.container;

        /// <summary>
        /// Gets the signed-in officer's name.
        /// </summary>
        public string CurrentDisplayName => Properties.ContainsKey("AgentName") ? Properties["AgentName"]?.ToString() : null;

        /// <summary>
        /// Tells the officer why and signs out (the session ends and the login page shows).
        /// </summary>
        /// <param name="message">Why the officer is signed out.</param>
        public static async Task Signout(string message)
        {
            // The token is cleared before the alert waits for the officer. The AuthToken message
            // then clears it again through the constructor's subscription.
            AuthToken = null;
            await Current.MainPage.DisplayAlert(AppResource.AlertText, message, AppResource.OkText);
            MessagingCenter.Send<object, string>(Current, "AuthToken", null);
            // The "Signout" handler in the constructor clears the stored session and shows the
            // login page.
            MessagingCenter.Send<object>(Current, "Signout");
        }

        /// <summary>
        /// Sends the officer's position (the device's current one when none is given) to the server.
        /// </summary>
        /// <param name="position">The position, or null.</param>
        public static void UpdateAgentLocation(Position position)
        {
            // The position is stamped with the current UTC time.
            new AgentLocation(DateTime.UtcNow, position).UpdateAgentLocation();
        }
    }
}
