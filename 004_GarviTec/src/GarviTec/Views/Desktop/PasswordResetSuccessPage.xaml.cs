/*
 * Shows a password-reset confirmation page whose button opens a login page modally.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Desktop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordResetSuccessPage : ContentPage
    {
        public PasswordResetSuccessPage()
        {
            InitializeComponent();
            
        }

        private async void LoginButton_Clicked(object sender, EventArgs e)
        {
            // Pushes through the app's main page rather than this page, and each click stacks a
            // new login page instance.
            await (Xamarin.Forms.Application.Current.MainPage.Navigation).PushModalAsync(new LoginPage());
        }
    }
}
