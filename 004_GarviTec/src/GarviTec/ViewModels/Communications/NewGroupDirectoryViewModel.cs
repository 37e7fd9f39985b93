/*
 * Gathers the chosen directory members and opens AddNewGroupPage with them when
 * CreateNewGroupCommand runs. The constructor sets up the command and SelectedMembers, then
 * subscribes to two client messages that keep SelectedIncidentAgents current: "UpdateUser" copies
 * a changed profile image path onto the matching agent, and "DeleteUser" removes a deleted agent.
 * CreateNewGroup reads the "Directory_SelectedStatus" application property to choose which
 * per-status selection to merge with SelectedMembers before it navigates.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GarviTec.Commands;
using GarviTec.Helper;
using GarviTec.Views.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Directory;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    /// <summary>
    /// Tells the Xamarin linker to keep every member of this class.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class NewGroupDirectoryViewModel : CommonDirectoryViewModel
    {
        /// <summary>
        /// Navigation is the stack that CreateNewGroup pushes AddNewGroupPage onto.
        /// </summary>
        INavigation Navigation;
        public NewGroupDirectoryViewModel(INavigation navigation)
        {
            Navigation = navigation;
            CreateNewGroupCommand = new DelegateCommand(CreateNewGroup);
            SelectedMembers = new ObservableCollection<object>();
            SetDefaultValues();
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                // The image is written only when an agent with that Id exists and its image
                // differs, so an unchanged path causes no write.
                if (args != null && SelectedIncidentAgents != null && SelectedIncidentAgents.Any(x => x.Id == args.AgentId && x.ProfileImageUri != args.ProfileImagePath))
                {
                    SelectedIncidentAgents.First(x => x.Id == args.AgentId).ProfileImageUri = args.ProfileImagePath;
                }
            });
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserRefreshArgs>(this, "DeleteUser", (sender, args) =>
            {
                // A deletion is applied only when the message's AgentId is the current
                // TorrerioData.AgentId and the deleted user is someone else, so the current agent
                // never removes itself.
                if (args != null && args.AgentId == TorrerioData.AgentId && args.DeleteUserId != TorrerioData.AgentId && SelectedIncidentAgents != null && SelectedIncidentAgents.Any(x => x.Id == args.DeleteUserId))
                {
                    // The null check guards the removal in case the list changes between the Any
                    // test and this lookup.
                    Agent item = SelectedIncidentAgents.FirstOrDefault(x => x.Id == args.DeleteUserId);
                    if (item != null)
                    {
                        SelectedIncidentAgents.Remove(item);
                    }
                }
            });
        }

        public ICommand SelectedOfficerCommand { get; set; }
        public DelegateCommand CreateNewGroupCommand { get; set; }

        /// <summary>
        /// These selections are kept separately for each status filter, and any of them may be
        /// null, which CreateNewGroup handles as a separate case.
        /// </summary>
        public ObservableCollection<object> SelectedAllMembers {get;set;}
        public ObservableCollection<object> SelectedDeActiveMembers {get;set;}
        public ObservableCollection<object> SelectedActiveMembers {get;set;}

        async void CreateNewGroup(object obj)
        {
            // If the status property is missing or set to All, only SelectedMembers is used,
            // through the final else branch.
            if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() != OfficerStatus.All.GetDescription())
            {
                if (Application.Current.Properties["Directory_SelectedStatus"].ToString() == OfficerStatus.DeActive.GetDescription())
                {
                    if (SelectedAllMembers != null && SelectedAllMembers.Any() && SelectedDeActiveMembers != null && SelectedDeActiveMembers.Any())
                    {
                        // Keeps the agents in SelectedAllMembers whose Id also appears in the
                        // status selection. For example, Ids {1,2,3} against {2,5} keep only 2,
                        // which is then unioned with SelectedMembers. Every element in both
                        // collections must be an Agent, or Cast fails when the query is
                        // enumerated.
                        var allActiveSelected = SelectedAllMembers.Cast<Agent>().Where(s => SelectedDeActiveMembers.Cast<Agent>().Any(x => x.Id == s.Id));
                        var allSelectedMembers = new ObservableCollection<object>(SelectedMembers.Union(allActiveSelected).Distinct());
                        if (allSelectedMembers.Count > 0)
                        {
                            await Navigation.PushAsync(new AddNewGroupPage(new ObservableCollection<object>(allSelectedMembers)));
                        }
                    }
                    else if (SelectedAllMembers == null && SelectedDeActiveMembers != null && SelectedDeActiveMembers.Any())
                    {
                        // If SelectedAllMembers is non-null but empty, this branch is skipped and
                        // only SelectedMembers is used.
                        await Navigation.PushAsync(new AddNewGroupPage(new ObservableCollection<object>(SelectedMembers.Union(SelectedDeActiveMembers))));
                    }
                    else if (SelectedMembers.Count > 0)
                    {
                        // Passes the SelectedMembers instance itself, not a copy, unlike the
                        // merged branches.
                        await Navigation.PushAsync(new AddNewGroupPage(SelectedMembers));
                    }
                }
                else if (Application.Current.Properties["Directory_SelectedStatus"].ToString() == OfficerStatus.Active.GetDescription())
                {
                    // Mirrors the DeActive branch but matches against SelectedActiveMembers.
                    if (SelectedAllMembers != null && SelectedAllMembers.Any() && SelectedActiveMembers != null && SelectedActiveMembers.Any())
                    {
                        var allActiveSelected = SelectedAllMembers.Cast<Agent>().Where(s => SelectedActiveMembers.Cast<Agent>().Any(x => x.Id == s.Id));
                        var allSelectedMembers = new ObservableCollection<object>(SelectedMembers.Union(allActiveSelected).Distinct());
                        if (allSelectedMembers.Count > 0)
                        {
                            // Unioning with SelectedMembers again adds nothing new, because
                            // allSelectedMembers already contains them.
                            await Navigation.PushAsync(new AddNewGroupPage(new ObservableCollection<object>(SelectedMembers.Union(allSelectedMembers).Distinct())));
                        }
                    }
                    else if (SelectedAllMembers == null && SelectedActiveMembers != null && SelectedActiveMembers.Any())
                    {
                        await Navigation.PushAsync(new AddNewGroupPage(new ObservableCollection<object>(SelectedMembers.Union(SelectedActiveMembers))));
                    }
                    else if (SelectedMembers.Count > 0)
                    {
                        await Navigation.PushAsync(new AddNewGroupPage(SelectedMembers));
                    }
                }
            }
            else if (SelectedMembers.Count > 0)
                await Navigation.PushAsync(new AddNewGroupPage(SelectedMembers));
        }
    }
}
