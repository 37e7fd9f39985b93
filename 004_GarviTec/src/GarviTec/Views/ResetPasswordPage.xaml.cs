/*
 * Builds the reset-password screen with its own ResetPasswordViewModel as binding context, and
 * reruns the view model's password comparison whenever either password field changes. On iOS only,
 * it adds bottom padding while the new-password field has focus and removes it on unfocus.
 */
using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ResetPasswordPage : ContentPage
    {
        public ResetPasswordPage()
        {
            InitializeComponent();
            BindingContext = new ResetPasswordViewModel();
        }

        /// <summary>
        /// The cast with ?. skips the check if BindingContext is no longer a
        /// ResetPasswordViewModel.
        /// </summary>
        private void newPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as ResetPasswordViewModel)?.CheckIfPasswordsSame();
        }

        private void reEnterNewPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as ResetPasswordViewModel)?.CheckIfPasswordsSame();
        }

        private void newPassword_Focused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Padding = new Thickness(0, 0, 0, 180);
            }
        }

        private void newPassword_Unfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Casting 0 gives zero padding on all four sides.
                Padding = (Thickness)0;
            }
        }
    }
}
