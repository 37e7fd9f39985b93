/*
 * Code-behind for a password reset view: typing in either password entry asks the bound
 * ResetPasswordViewModel to compare the two passwords, and on iOS, focusing the new-password entry
 * adds bottom padding that unfocusing removes.
 */
using GarviTec.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordView : ContentView
    {
        public ResetPasswordView()
        {
            InitializeComponent();
        }

        void newPassword_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // When the binding context is null or of another type, the comparison is skipped.
            if (this.BindingContext is ResetPasswordViewModel bindContext)
            {
                bindContext.CheckIfPasswordsSame();
            }
        }

        void reEnterNewPassword_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (this.BindingContext is ResetPasswordViewModel bindContext)
            {
                bindContext.CheckIfPasswordsSame();
            }
        }

        void newPassword_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                // Adds 180 of bottom padding on iOS only; newPassword_Unfocused sets all four
                // sides back to zero.
                this.Padding = new Thickness(0, 0, 0, 180);
            }
        }

        void newPassword_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                this.Padding = (Thickness)0;
            }
        }
    }
}
