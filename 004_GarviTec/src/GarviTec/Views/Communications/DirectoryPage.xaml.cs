/*
 * Shows a directory view built in code on every platform except UWP, and removes the view model's
 * "UpdateUser" and "DeleteUser" messaging subscriptions when the page disappears while it is still
 * last in the navigation stack.
 */
using System;
using System.Linq;
using GarviTec.ViewModels.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryPage : ContentPage
    {
		public DirectoryPage(bool isCallDirectory)
        {
            InitializeComponent();
            // On UWP the content from InitializeComponent stays in place, and isCallDirectory goes
            // unused.
            if (Device.RuntimePlatform != "UWP")
                Content = new DirectoryView(isCallDirectory);
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if(directoryView!=null)
            {
                var viewModel = directoryView.BindingContext as DirectoryViewModel;
                // If another page has been pushed above this one, this page is no longer last in
                // the stack, so the subscriptions are kept.
                if (viewModel != null && viewModel is DirectoryViewModel && this == Navigation.NavigationStack.LastOrDefault())
                {
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UserDetailsArgs>(viewModel, "UpdateUser");
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UserRefreshArgs>(viewModel, "DeleteUser");
                }
            }
        }
    }
}
