/*
 * Handles taps on officers in a directory list, either dialing the tapped agent's cell phone or
 * opening their profile page, depending on the mode fixed at construction. The constructor also
 * subscribes to two client messages: one patches a listed agent's profile image, and the other
 * removes a deleted agent from SelectedIncidentAgents and pops that agent's open profile pages off
 * the navigation stack. SelectedOfficerCommand routes list taps into GetSelectedOfficer, which
 * reads the Agent out of the Syncfusion tap event args.
 */
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using Syncfusion.ListView.XForms;
using GarviTec.Views;
using GarviTec.Commands;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace GarviTec.ViewModels.Communications
{
    [Preserve(AllMembers = true)]
    public class DirectoryViewModel : CommonDirectoryViewModel
    {
        #region Property Collection
        public DelegateCommand SelectedOfficerCommand { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the constructor; true makes a tap dial the agent, false makes it push their
        /// profile page.
        /// </summary>
        private bool isCallDirectory;
        private INavigation Navigation;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryViewModel"/> class.
        /// </summary>
        public DirectoryViewModel(bool isCallDirectory, INavigation navigation)
        {
            this.isCallDirectory = isCallDirectory;
            Navigation = navigation; 
            SelectedOfficerCommand = new DelegateCommand(this.GetSelectedOfficer);
            SetDefaultValues();
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                // The image is written only when the agent is listed and the path actually
                // differs, so a repeated message with the same path leaves the list untouched.
                if (args != null && SelectedIncidentAgents != null && SelectedIncidentAgents.Any(x=> x.Id == args.AgentId && x.ProfileImageUri != args.ProfileImagePath))
                {
                    SelectedIncidentAgents.First(x => x.Id == args.AgentId).ProfileImageUri = args.ProfileImagePath;
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserRefreshArgs>(this, "DeleteUser", (sender, args) =>
            {
                // Acts only on deletions addressed to the current agent (args.AgentId equals
                // TorrerioData.AgentId) and ignores a deletion whose target is that same agent.
                if (args != null && args.AgentId == TorrerioData.AgentId && args.DeleteUserId != TorrerioData.AgentId)
                {
                    if (SelectedIncidentAgents != null && SelectedIncidentAgents.Any(x=> x.Id == args.DeleteUserId))
                    {
                        // List removal and page pops touch UI-bound state and navigation, so they
                        // are marshalled onto the main thread.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var member = SelectedIncidentAgents.FirstOrDefault(x => x.Id == args.DeleteUserId);
                            if (member != null)
                                SelectedIncidentAgents.Remove(member);

                            // While the first OfficerProfilePage in the stack shows the deleted
                            // agent, the top page is popped, so pages above it go first. Example:
                            // with stack [Directory, Profile(X), Profile(Y)] and X deleted, the
                            // first profile is X, so Y is popped, then X, and the loop ends.
                            while (Navigation.NavigationStack.Any(s => s is OfficerProfilePage))
                            {
                                var officerProfilePage = Navigation.NavigationStack.FirstOrDefault(s => s is OfficerProfilePage) as OfficerProfilePage;
                                if (officerProfilePage != null)
                                {
                                    var viewModel = officerProfilePage.BindingContext as OfficerProfileViewModel;
                                    if (viewModel != null)
                                    {
                                        if (viewModel.SelectedAgent != null && viewModel.SelectedAgent.Id == args.DeleteUserId)
                                        {
                                            // The alert appears only when a profile page is the
                                            // visible top page, not for pages popped behind the
                                            // scenes.
                                            if (Navigation.NavigationStack.LastOrDefault() is OfficerProfilePage)
                                            {
                                                await BaseViewModel.ShowPopup("Alert", AppResource.OfficerDeletedAlertMessage, "OK");
                                            }
                                            await Navigation.PopAsync();
                                        }
                                        else
                                        {
                                            // The first profile page shows a different agent, so
                                            // it and everything above it stay.
                                            break;
                                        }
                                    }
                                }
                            }
                        });
                    }
                }
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Handles the command. An argument that is null, not a tap event or not carrying an Agent
        /// does nothing. In call mode any exception ends in the invalid-number popup from finally;
        /// in profile mode it is swallowed without a message.
        /// </summary>
        private async void GetSelectedOfficer(object obj)
        {
            bool Error = false;
            try
            {
                if (isCallDirectory)
                {
                    // Permission is checked before the tap is inspected, so a user without access
                    // sees the popup even for a null argument.
                    if (!Permissions.CanPlacePhoneCallViaDirectory)
                    {
                        await ShowPopup("Alert", AppResource.CallNoAccessMessage, "Ok");
                        return;
                    }
                    if (obj != null)
                    {
                        if (obj is ItemTappedEventArgs selectedOfficerInfo && selectedOfficerInfo.ItemData is Agent item)
                        {
                            // A number of one character or less counts as unregistered; longer
                            // numbers go to PhoneDialer, and its exceptions reach the catch and
                            // the invalid-number popup.
                            if (!string.IsNullOrEmpty(item.CellPhone) && item.CellPhone.Length > 1)
                                PhoneDialer.Open(item.CellPhone);
                            else
                                await ShowPopup("Alert", AppResource.NumberNotRegisteredMessage, "Ok");
                        }
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        if (obj is ItemTappedEventArgs selectedOfficerInfo && selectedOfficerInfo.ItemData is Agent item)
                        {
                            await this.Navigation.PushAsync(new OfficerProfilePage(item));
                        }
                    }
                }
            }
            catch (Exception)
            {
                Error = true;
            }
            finally
            {
                if (Error && isCallDirectory)
                {
                    await ShowPopup("Alert", AppResource.UserRegisteredNumberInValidMessage, "Ok");
                }
            }
        }
        #endregion
    } 
}
