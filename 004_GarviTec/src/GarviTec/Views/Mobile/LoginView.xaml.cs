/*
 * Code-behind for a login form that forwards entry events to a LoginViewModel taken from
 * BindingContext, skipping those calls when the context is another type. On iOS, focusing a field
 * adds 180 units of bottom padding and unfocusing resets it to zero.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarviTec.ViewModels;

namespace GarviTec.Views.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentView
    {
        public LoginView()
        {
            InitializeComponent();
        }

        private void LoginEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            var bindingContext = BindingContext as LoginViewModel;
            // Re-runs whole-form validation on every keystroke in the email field.
            bindingContext?.CheckLoginFormValidation();
        }

        private void LoginPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            var bindingContext = BindingContext as LoginViewModel;
            if (bindingContext != null)
            {
                // The show/hide button is visible only while the bound password is non-empty: ""
                // hides it, "a" shows it.
                passwordvisibilitybutton.IsVisible = !(string.IsNullOrEmpty(bindingContext.LoginPassword));
                bindingContext.LoginPasswordValidation();
            }
        }

        private void LoginEmail_Focused(object sender, FocusEventArgs e)
        {
            var bindingContext = BindingContext as LoginViewModel;
            // The error is cleared on entering the field and validated again on leaving it, so
            // email errors show only after focus moves away.
            bindingContext?.ClearEmailErrorMessage();
            if (Device.RuntimePlatform == Device.iOS) Padding = new Thickness(0, 0, 0, 180);
        }

        private void LoginEmail_Unfocused(object sender, FocusEventArgs e)
        {
            var bindingContext = BindingContext as LoginViewModel;
            bindingContext?.LoginEmailValidation();
            // The 0 converts to a uniform zero Thickness.
            if (Device.RuntimePlatform == Device.iOS) Padding = 0;
        }

        private void SfTextInputLayout_Focused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS) Padding = new Thickness(0, 0, 0, 180);
        }

        private void SfTextInputLayout_Unfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS) Padding = new Thickness(0, 0, 0, 0);
        }

        void PasswordShowOrHideButtonClicked(object sender, EventArgs e)
        {
            // The icon follows the current IsPassword: masked shows "eye.svg", unmasked
            // "eyeClosed.svg"; this handler does not change IsPassword itself.
            passwordvisibilitybutton.Source = !password.IsPassword ? "eyeClosed.svg" : "eye.svg";
        }
    }
}
