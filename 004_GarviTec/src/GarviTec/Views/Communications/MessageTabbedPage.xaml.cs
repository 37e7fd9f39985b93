/*
 * Hosts a tabbed message screen whose tab views bring their own view models. On construction it
 * shows or hides the directory tab from the directory view model's permissions. When the page
 * disappears while the app is awake and it is still the last page on the navigation stack, it
 * removes the recent-message view model's MessagingCenter subscriptions. A tap on the back control
 * pops the page.
 */
using System;
using CaptinModels = ZaltaTo.Captin.Models;
using CaptinClient = ZaltaTo.Captin.Client;
using CaptinMessageArgs = ZaltaTo.Captin.Messages.CaptinMessageArgs;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.TabView;
using GarviTec.ViewModels.Communications;
using System.Collections.ObjectModel;

namespace GarviTec.Views.Communications
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class MessageTabbedPage : ContentPage
	{
		public MessageTabbedPage ()
		{
			InitializeComponent ();

            // The binding context can only be read after InitializeComponent has built the XAML
            // views; if it is not a DirectoryViewModel, the tab keeps the visibility set in XAML.
            DirectoryViewModel directoryViewModel = directoryView.BindingContext as DirectoryViewModel;

            if (directoryViewModel != null)
            {
                directoryTab.IsVisible = directoryViewModel.Permissions.CanViewDirectory;
            }
		}

        protected override void OnDisappearing()
        {
            if (TorrerioData.IsAppAwake == true)
            {
                RecentMessageViewModel viewModel = messageView.BindingContext as RecentMessageViewModel;

                // When another page has been pushed on top, this page is no longer last, so the
                // subscriptions are kept for when it returns.
                if (viewModel != null && viewModel != null && this == this.Navigation.NavigationStack.LastOrDefault())
                {
                    // MessagingCenter removes a subscription only when the sender type, argument
                    // type, subscriber and message name all match those used to subscribe.
                    MessagingCenter.Unsubscribe<PrivateMessageViewModel, Boolean>(viewModel, "UpdateRecentMessage");
                    MessagingCenter.Unsubscribe<PrivateMessageViewModel, ObservableCollection<CaptinModels.Message.PrivateMessage>>(viewModel, "AddRecentMessage");
                    MessagingCenter.Unsubscribe<PrivateMessagePage, Boolean>(viewModel, "UpdateSelectedIndex");
                    MessagingCenter.Unsubscribe<CaptinClient.CaptinClientXamarinForms, CaptinMessageArgs.PrivateMessageArgs>(viewModel, "UpdateMessage");
                    MessagingCenter.Unsubscribe<CaptinClient.CaptinClientXamarinForms, CaptinMessageArgs.UserDetailsArgs>(viewModel, "UpdateUser");
                    MessagingCenter.Unsubscribe<CaptinClient.CaptinClientXamarinForms, CaptinMessageArgs.UserRefreshArgs>(this, "DeleteUser");
                }
            }

            base.OnDisappearing();
        }

        void BackButton_Tapped(System.Object sender, System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }
    }
}
