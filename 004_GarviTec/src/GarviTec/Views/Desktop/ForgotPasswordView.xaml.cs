/*
 * Forwards the forgot-password email field's events to a LoginViewModel binding context: typing
 * re-checks the form, leaving the field validates the email, and entering it clears its error
 * message.
 */
using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Desktop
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
            // The pattern match turns each handler into a no-op when the binding context is unset
            // or of another type, so events raised before binding are ignored.
            if (this.BindingContext is LoginViewModel loginViewModel)
            {
                loginViewModel.CheckForgotPasswordFormValidation();
            }
        }
        private void ForgotPasswordEmail_Unfocused(object sender, FocusEventArgs e)
        {
            if (this.BindingContext is LoginViewModel loginViewModel)
            {
                loginViewModel.ForgotPasswordEmailValidation();
            }
        }

        private void ForgotPasswordEmail_Focused(object sender, FocusEventArgs e)
        {
            if (this.BindingContext is LoginViewModel loginViewModel)
            {
                loginViewModel.ClearForgotPasswordEmailErrorMessage();
            }
        }
    }
}
