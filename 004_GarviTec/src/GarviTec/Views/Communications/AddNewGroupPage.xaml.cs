/*
 * Hosts the new-group view model, removes itself from navigation once that view model reports the
 * group initialized, and drops the view model's message subscriptions on leaving while still
 * topmost.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using GarviTec.ViewModels.Communications;
using System.Linq;

namespace GarviTec.Views.Communications {
    public partial class AddNewGroupPage : ContentPage {
        public AddNewGroupPage(ObservableCollection<object> selectedGroupMembers = null) {
            this.InitializeComponent();

            this.BindingContext = new AddNewGroupViewModel(Navigation, selectedGroupMembers);

            // The bool payload is ignored; any GroupInitialized message from a view model of this
            // type removes the page.
            MessagingCenter.Subscribe<AddNewGroupViewModel, bool>(this, "GroupInitialized", (sender, args) =>
            {
                Navigation.RemovePage(this);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribing only while this page is last in the stack means another page above it
            // leaves the view model still receiving NewGroupMembers and UpdateUser.
            if (BindingContext is AddNewGroupViewModel viewModel && this == Navigation.NavigationStack.LastOrDefault())
            {
                MessagingCenter.Unsubscribe<NewGroupDirectoryViewModel, ObservableCollection<object>>(viewModel, "NewGroupMembers");
                MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserDetailsArgs>(viewModel, "UpdateUser");
            }
        }
    }
}
