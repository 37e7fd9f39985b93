/*
 * A XAML-compiled Xamarin.Forms page that ignores the hardware back button.
 */
using Xamarin.Forms;

namespace TORRERIO.Core.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)] 
    public partial class NoInternetConnectionPage : ContentPage
    {
        public NoInternetConnectionPage()
        {
            InitializeComponent();
		}

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press handled, so no back navigation happens.
            return true;
        }
    }
}
