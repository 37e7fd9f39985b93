/*
 * Hosts a private chat screen whose view model is built from the constructor's optional arguments
 * and the page's Navigation. When the page disappears while the app is awake and the page is still
 * the top of its navigation stack, it removes the view model's MessagingCenter subscriptions and
 * sends "UpdateSelectedIndex". Focusing the send box scrolls the chat control to the newest
 * message on every platform except UWP.
 */
using GarviTec.Models;
using GarviTec.ViewModels;
using GarviTec.ViewModels.Communications;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Chat;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class PrivateChatPage : ContentPage
    {
        public PrivateChatPage(
            Chat chat = null,
            ObservableCollection<PrivateChatMessage> privateChatMessages = null,
            Guid? recipientId = null,
            ObservableCollection<Object> selectedOfficers = null,
            Agent selectedAgent = null)
        {
            InitializeComponent();
            // Every argument defaults to null and is passed on unchanged, together with this
            // page's Navigation.
            BindingContext = new PrivateChatViewModel(chat, privateChatMessages, recipientId, Navigation, selectedOfficers, selectedAgent);
        }

        protected override void OnDisappearing()
        {
            if (GarviTec.TorrerioData.IsAppAwake && BindingContext != null)
            {

                PrivateChatViewModel vm = BindingContext as PrivateChatViewModel;
                if (vm != null)
                {
                    // The cleanup runs only when this page is the last entry of the navigation
                    // stack; otherwise the view model keeps all its subscriptions.
                    if (vm != null && this == Navigation.NavigationStack.LastOrDefault())
                    {
                        // Each Unsubscribe must match the sender type, argument type and message
                        // name used when subscribing, or it removes nothing.
                        MessagingCenter.Unsubscribe<Object, ObservableCollection<Object>>(vm, "SelectedPhotos");
                        MessagingCenter.Unsubscribe<AddGroupParticipantViewModel, ObservableCollection<Object>>(vm, "NewPrivateChatMember");
                        MessagingCenter.Unsubscribe<OfficerProfileViewModel, Agent>(vm, "NewPrivateChatAgent");
                        MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserJoinedArgs>(vm, "OnlineStatus");
                        MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.PrivateChatMessageArgs>(vm, "UpdateChatMessage");
                        MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClient, String[]>(vm, "UpdateNotificationCount");
                        MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserDetailsArgs>(vm, "UpdateUser");
                        // Sent only after the cleanup above, with true as its argument.
                        MessagingCenter.Send<PrivateChatPage, bool>(this, "UpdateSelectedIndex", true);
                    }
                }
            }
            base.OnDisappearing();
        }

        private void SendTextbox_Focused(object sender, FocusEventArgs e)
        {
            if ((Device.RuntimePlatform != "UWP"))
            {
                PrivateChatViewModel vm = BindingContext as PrivateChatViewModel;
                if (vm != null)
                {
                    // LastOrDefault yields null when Messages is empty, and that null is passed to
                    // ScrollToMessage as is.
                    var lastMsg = vm.Messages.LastOrDefault();
                    sfChat.ScrollToMessage(lastMsg);
                }
            }
        }
    }
}
