/*
 * Shows a notification page whose view model is created with it, and drops that view model's
 * messaging subscriptions when the page disappears while still last in the navigation stack.
 */
using System.Linq;
using TORRERIO.Core.ViewModels;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // The view model is the subscriber that OnDisappearing later unsubscribes.
            BindingContext = new NotificationViewModel();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext != null)
            {
                var vm = BindingContext as NotificationViewModel;
                // When another page is pushed on top, this page is not last, so the covered view
                // model keeps receiving messages.
                if (vm != null && this == Navigation.NavigationStack.LastOrDefault())
                {
                    // Sender type, argument type and message name must match each subscription
                    // exactly, or nothing is removed.
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(vm, "RemoveMemberFromGroup");
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(vm, "DeleteGroup");
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, InvestigativeLeadArgs>(vm, "RefreshLeadByIncidentId");
                    MessagingCenter.Unsubscribe<object>(vm, "ReloadNotification");
                }
            }
        }
    }
}
