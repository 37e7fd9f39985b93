/*
 * Holds the signed-in agent's effective permissions and loads them from the Captin back end. The
 * constructor installs an empty AgentPermissions. InitializePermissions then fetches the data for
 * TorrerioData.AgentId with its auth token and fills that same object.
 */
using GarviTec.DependencyInjection;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Models.Agency;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
    [Preserve(AllMembers = true)]
    public class AppPermission 
    {
        AgentPermissions permissions;
        public AgentPermissions Permissions
        {
            get
            {
                return permissions;
            }
            // Raises PropertyChanged only when the whole object is replaced, not when its contents
            // change.
            set
            {
                permissions = value;
                OnPropertyChanged("Permissions");
            }
        }

        public AppPermission()
        {
            Permissions = new AgentPermissions();
        }

        public async Task InitializePermissions()
        {
            CancellationTokenSource sourceToken = new CancellationTokenSource();
            var permissionsTask = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetAgentEffectivePermissionsAsync(TorrerioData.AgentId, TorrerioData.AuthToken, sourceToken.Token);
            // Loads data into the existing object only when the call succeeds with data; on
            // failure the object keeps its prior contents and nothing is reported to the caller.
            if (permissionsTask.Success && permissionsTask.Data != null)
            {
                Permissions.Initialize(permissionsTask.Data);
            }
        }

        // Public Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
