/*
 * Builds the group editing page with an EditGroupViewModel, made from the chat, the page's
 * Navigation and a multiple-window flag, as its binding context. When the page disappears while it
 * is the top of the navigation stack, the view model is unsubscribed from six MessagingCenter
 * messages, and then the base handler runs.
 */
using GarviTec.Models;
using GarviTec.ViewModels.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class EditGroupPage : ContentPage
    {
        public EditGroupPage(Chat chat, bool isOpenMultipleWindow = false)
        {
            InitializeComponent();
            BindingContext = new EditGroupViewModel(chat, Navigation, isOpenMultipleWindow);
        }
        protected override void OnDisappearing()
        {
            if (BindingContext != null)
            {
                var EditGroupViewModel = BindingContext as EditGroupViewModel;
                if (EditGroupViewModel != null)
                {
                    // Unsubscribing happens only when this page is the last entry of the
                    // navigation stack; if another page has been pushed over it, the view model
                    // keeps its subscriptions.
                    if (EditGroupViewModel != null && this == Navigation.NavigationStack.LastOrDefault())
                    {
                        // Each Unsubscribe needs the same sender type, argument type and message
                        // name as the matching subscription to remove it.
                        MessagingCenter.Unsubscribe<GarviTec.ViewModels.Communications.AddGroupParticipantViewModel, System.Collections.ObjectModel.ObservableCollection<object>>(EditGroupViewModel, "AddMemberToEditGroupPage");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(EditGroupViewModel, "RemoveMemberFromGroup");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, LeaveGroupArgs>(EditGroupViewModel, "LeftFromGroup");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UpdateChatGroupArgs>(EditGroupViewModel, "UpdateGroup");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, AssignModeratorToChatGroupArgs>(EditGroupViewModel, "ChangeAdmin");
                        MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UserDetailsArgs>(EditGroupViewModel, "UpdateUser");
                    }
                }
            }
            base.OnDisappearing();
        }
    }
}
