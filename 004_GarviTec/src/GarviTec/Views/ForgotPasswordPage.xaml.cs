/*
 * Sets up a password-reset page that binds to a new login view model and, on iOS only, hands that
 * model the page's safe-area insets.
 */
using GarviTec.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            this.InitializeComponent();

            BindingContext = new LoginViewModel();

            if(BindingContext is LoginViewModel model && Device.RuntimePlatform == Device.iOS)
            {
                // The insets are read once in the constructor, and nothing here refreshes them
                // later.
                model.SafeAreaiOS = On<iOS>().SafeAreaInsets();
            }
        }
    }
}
