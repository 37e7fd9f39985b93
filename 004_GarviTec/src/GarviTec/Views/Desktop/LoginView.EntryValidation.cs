/*
 * Forwards text and focus events from the login entries to the LoginViewModel's validation
 * methods, doing nothing when the BindingContext is another type or null.
 */
using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Desktop
{
    public partial class LoginView : ContentView
    {
        private void LoginEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext is LoginViewModel viewModel)
            {
                viewModel.CheckLoginFormValidation();
            }
        }

        private void LoginPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext is LoginViewModel viewModel)
            {
                viewModel.LoginPasswordValidation();
            }
        }

        /// <summary>
        /// Email is validated here, on leaving the field, while its text changes only recheck the
        /// whole form.
        /// </summary>
        private void LoginEmail_Unfocused(object sender, FocusEventArgs e)
        {
            if (BindingContext is LoginViewModel viewModel)
            {
                viewModel.LoginEmailValidation();
            }
        }

        /// <summary>
        /// Clears only the email error, whichever entry raised the event.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            if (BindingContext is LoginViewModel viewModel)
            {
                viewModel.ClearEmailErrorMessage();
            }
        }
    }
}
