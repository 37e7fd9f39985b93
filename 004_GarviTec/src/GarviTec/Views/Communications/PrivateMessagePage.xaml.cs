/*
 * Hosts a private chat screen whose view model receives the optional messages, recipient, officer
 * selection and agent, plus this page's Navigation. When the page disappears while
 * TorrerioData.IsAppAwake is true and it is the top of the navigation stack, the model's four
 * MessagingCenter subscriptions are removed and "UpdateSelectedIndex" is broadcast. Focusing the
 * send box scrolls the chat to its newest message, except on UWP.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using GarviTec.ViewModels;
using GarviTec.ViewModels.Communications;
using ZaltaTo.Captin.Models.Message;
using System.Collections.ObjectModel;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]

    public partial class PrivateMessagePage : ContentPage
    {
        public PrivateMessagePage(ObservableCollection<PrivateMessage> privateMessages = null, Guid? recipientId = null, ObservableCollection<Object> selectedOfficers = null, ZaltaTo.Captin.Models.Agency.Agent selectedAgent = null)
        {
            InitializeComponent();
            this.BindingContext = new PrivateMessageViewModel(privateMessages, Navigation, recipientId, selectedOfficers, selectedAgent);
        }

        protected override void OnDisappearing()
        {
            if (TorrerioData.IsAppAwake && BindingContext != null)
            {
                var model = BindingContext as PrivateMessageViewModel;

                if (model != null)
                {
                    // Unsubscribing only for the topmost page means that pushing another page on
                    // top keeps the model's subscriptions alive for when this page returns.
                    if (model != null && this == Navigation.NavigationStack.LastOrDefault())
                    {
                        MessagingCenter.Unsubscribe<AddGroupParticipantViewModel>(model, "NewPrivateMessageMember");
                        MessagingCenter.Unsubscribe<OfficerProfileViewModel, ZaltaTo.Captin.Models.Agency.Agent>(model, "NewPrivateMessageAgent");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, PrivateMessageArgs>(model, "UpdateMessage");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UserDetailsArgs>(model, "UpdateUser");
                        // Sent only on the same path as the unsubscribes, with this page as sender
                        // and true as its argument.
                        MessagingCenter.Send(this, "UpdateSelectedIndex", true);
                    }
                }
            }

            base.OnDisappearing();
        }

        private void SendTextbox_Focused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform != "UWP")
            {
                var model = BindingContext as PrivateMessageViewModel;
                if (model != null)
                {
                    var lastMessage = model.Messages.LastOrDefault();
                    // With no messages, lastMessage is null and that null is passed on.
                    sfChat.ScrollToMessage(lastMessage);
                }
            }
        }
    }
}
