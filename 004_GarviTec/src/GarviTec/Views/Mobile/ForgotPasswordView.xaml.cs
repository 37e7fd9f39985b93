/*
 * Code-behind for a forgot-password email form that hands text and focus events to the
 * LoginViewModel in its binding context, and on iOS changes the view's padding while the entry has
 * focus.
 */
using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordView : ContentView
    {
        public ForgotPasswordView()
        {
            InitializeComponent();
        }

        private void ForgotPasswordEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When the binding context is not a LoginViewModel, the cast yields null and the event
            // is ignored.
            LoginViewModel loginViewModel = this.BindingContext as LoginViewModel;
            if (loginViewModel != null)
            {
                loginViewModel.CheckForgotPasswordFormValidation();
            }
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            var loginViewModel = this.BindingContext as LoginViewModel;

            if (loginViewModel != null)
            {
                loginViewModel.ClearForgotPasswordEmailErrorMessage();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var safeAreaThickness = loginViewModel.SafeAreaiOS;
                    // Keeps the safe-area top, zeroes the sides and sets a fixed bottom of 225
                    // while the entry is focused.
                    this.Padding = new Thickness(0, safeAreaThickness.Top, 0, 225);
                }
            }
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var loginViewModel = this.BindingContext as LoginViewModel;
            if (loginViewModel != null)
            {
                // The email is validated on leaving the field, after focusing cleared any earlier
                // error.
                loginViewModel.ForgotPasswordEmailValidation();

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var safeAreaThickness = loginViewModel.SafeAreaiOS;
                    // Restores the full safe-area padding that Entry_Focused replaced.
                    this.Padding = new Thickness(safeAreaThickness.Left, safeAreaThickness.Top, safeAreaThickness.Right, safeAreaThickness.Bottom);
                }
            }
        }

    }
}
