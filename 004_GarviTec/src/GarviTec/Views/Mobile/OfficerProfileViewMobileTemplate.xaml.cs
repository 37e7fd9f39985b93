/*
 * Code-behind for a XAML view whose markup is compiled at build time and loaded at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficerProfileViewMobileTemplate : ContentView
    {
        public OfficerProfileViewMobileTemplate()
        {
            // Builds the elements declared in XAML, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
