using GarviTec.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    /// <summary>
    /// The sign-in page: the login view of the platform, bound to the login view model.
    /// </summary>
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            this.InitializeComponent();

            BindingContext = new LoginViewModel();
        }
    }
}
