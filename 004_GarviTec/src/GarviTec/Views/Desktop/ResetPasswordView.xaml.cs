/*
 * Desktop password-reset view that, whenever either password entry's text changes, asks its bound
 * ResetPasswordViewModel to recheck whether both passwords match.
 */
using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Desktop
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResetPasswordView : ContentView
	{
		public ResetPasswordView()
		{
			InitializeComponent();
		}

		private void newPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The type pattern skips the check while BindingContext is null or holds some other
			// type, so edits before binding do nothing.
			if (BindingContext is ResetPasswordViewModel viewModel)
			{
				viewModel.CheckIfPasswordsSame();
			}
		}

		private void reEnterNewPassword_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (BindingContext is ResetPasswordViewModel viewModel)
			{
				viewModel.CheckIfPasswordsSame();
			}
		}
	}
}
