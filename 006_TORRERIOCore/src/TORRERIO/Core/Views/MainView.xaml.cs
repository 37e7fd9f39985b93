/*
 * Hosts the app's master-detail shell. It first shows a busy indicator as the detail page. Then,
 * on the UI thread, it checks whether the agent was deleted or locked, loads app permissions and
 * replaces the indicator with the home tabbed view. It also listens for messages that open or
 * close the side menu, and for permission-refresh messages meant for the current agent.
 */
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.ViewModels;
using TORRERIO.Core.ViewModels;
using TORRERIO.Core.Views.MyApplications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Exceptions;
using ZaltaTo.TORRERIO;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static GarviTec.ViewModels.BaseViewModel;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class MainView : MasterDetailPage
    {
        /// <summary>
        /// Read once in the constructor and passed to the delete-or-lock status check.
        /// </summary>
        string EmailId;
        public MainView()
        {
            InitializeComponent();
            // The indexer throws if "AgentEmail" was never stored; the null-conditional only
            // covers a stored null value.
            EmailId = Application.Current.Properties["AgentEmail"]?.ToString();
            InitiatePage();

            // The status check, the permission load and the page swap run in this order after the
            // constructor returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                //Sign out, if agent is deleted or locked
                await CheckAgentDeleteOrLock();

                await GetAppPermissions();

                //Insert new homepage as the navigation root and open it
                var body = Detail.Navigation.NavigationStack.First();
                var homeScreen = new HomeTabbedView();
                // Inserting home before the busy page and then popping makes home the stack root,
                // so back navigation cannot return to the indicator.
                Detail.Navigation.InsertPageBefore(homeScreen ,body);
                await Detail.Navigation.PopAsync();
            });

            // Both the master view model and the home tabbed view send "IsPresent" with a bool
            // that opens or closes the menu.
            MessagingCenter.Subscribe<MainViewMasterViewModel, bool>(this, "IsPresent", (sender, args) =>
            {
                IsPresented = args;
            });

            MessagingCenter.Subscribe<HomeTabbedView, bool>(this, "IsPresent", (sender, args) =>
            {
                IsPresented = args;
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, CustomRoleArgs>(this, "RefreshAppPermission", (sender, args) =>
            {
                // Null args and messages for other agents are ignored.
                if(args != null && args.AgentId == App.AgentId)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await GetAppPermissions();
                    });
                }
            });
        }

        private void InitiatePage()
        {
            ContentPage newPage = new ContentPage();
            newPage.Content = new GarviTec.Views.BusyIndicatorView();
            newPage.Content.IsVisible = true;
            NavigationPage.SetHasNavigationBar(newPage, false);

            // Wrapping the page gives Detail the navigation stack whose first page the constructor
            // later replaces.
            Detail = new NavigationPage(newPage);
        }

        private async Task GetAppPermissions()
        {
            //initialize permissions
            var permissions = Bootstrap.container.GetService(typeof(AppPermission)) as AppPermission;
            await permissions.InitializePermissions();
        }

        private async Task CheckAgentDeleteOrLock()
        {
            try
            {
                var cts = new CancellationTokenSource();
                var client = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                var status = await client.CheckAgentDeleteOrLockStatus(EmailId, App.AuthToken, cts.Token);
                // Sign-out happens only when the call succeeds but its inner result reports
                // failure.
                if (status.Success && status.Data.Success == false)
                {
                    await App.Signout(status.Data.Message);
                }
            }
            catch (Exception exception)
            {
                // Any failure shows an alert and leaves the agent signed in.
                await ShowPopup("Alert", ErrorMessage, "OK");
            }
        }
    }
}
