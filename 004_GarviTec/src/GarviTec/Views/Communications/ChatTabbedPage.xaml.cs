/*
 * Hosts the chat tabs and hides the directory tab unless the directory view model's permissions
 * allow it. When the page disappears while the app is awake and the page is still the top entry of
 * the navigation stack, the recent-chat and group view models are taken off the MessagingCenter
 * messages they listen to. Otherwise their subscriptions stay in place. The back button pops the
 * page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.TabView;
using System.Linq;
using GarviTec.ViewModels.Communications;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ChatTabbedPage : ContentPage
    {
        public ChatTabbedPage()
        {
            // This must run first, because directoryView and directoryTab are created here from
            // the XAML, along with the binding context read below.
            InitializeComponent();

            // If the binding context is not a DirectoryViewModel, the tab keeps whatever
            // visibility the XAML gives it.
            if (directoryView.BindingContext is DirectoryViewModel context)
            {
                directoryTab.IsVisible = context.Permissions.CanViewDirectory;
            }
        }

        protected override void OnDisappearing()
        {
            // While TorrerioData.IsAppAwake is false, nothing is unsubscribed, so both view models
            // keep receiving messages.
            if (TorrerioData.IsAppAwake)
            {
                if (recentChatView.BindingContext is RecentChatViewModel c)
                {
                    if (c != null)
                    {
                        // This compares the page to the last stack entry, so leaving by some other
                        // route, where this page is not on top, keeps the subscriptions.
                        if (this == Navigation.NavigationStack.LastOrDefault())
                        {
                            // MessagingCenter only removes a subscription whose sender type,
                            // argument type and message name all match the subscribe call, so each
                            // line must mirror its subscription exactly.
                            MessagingCenter.Unsubscribe<PrivateChatViewModel, bool>(c, "UpdateRecentChatMessage");
                            MessagingCenter.Unsubscribe<PrivateChatViewModel, System.Collections.ObjectModel.ObservableCollection<ZaltaTo.Captin.Models.Chat.PrivateChatMessage>>(c, "AddRecentChatMessage");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserJoinedArgs>(c, "OnlineStatus");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.PrivateChatMessageArgs>(c, "UpdateChatMessage");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserDetailsArgs>(c, "UpdateUser");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserRefreshArgs>(c, "DeleteUser");
                        }
                    }
                }
            }

            if (TorrerioData.IsAppAwake)
            {
                if (groupsView.BindingContext is RecentGroupChatViewModel c)
                {
                    if (c != null)
                    {
                        if (this == Navigation.NavigationStack.LastOrDefault())
                        {
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.CreateChatGroupArgs>(c, "NewGroup");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.RemoveMemberFromChatGroupArgs>(c, "RemoveMemberFromGroup");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.LeaveGroupArgs>(c, "LeftFromGroup");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UpdateChatGroupArgs>(c, "UpdateGroup");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.GroupChatMessageArgs>(c, "RecieveGroupChatMessage");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.AssignModeratorToChatGroupArgs>(c, "ChangeAdmin");
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, string>(c, "DeleteGroup");
                            // "DeleteUser" is also removed for the recent-chat model. Each
                            // Unsubscribe only affects the subscriber passed in, so both calls are
                            // needed.
                            MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserRefreshArgs>(c, "DeleteUser");
                        }
                    }
                }
            }

            // The base call runs last, after both sets of unsubscribes.
            base.OnDisappearing();
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            // The PopAsync task is not awaited, so the handler returns before the pop finishes.
            Navigation.PopAsync();
        }
    }
}
