/*
 * Shows an officer profile page bound to a view model built from an optional agent; its back
 * button removes the page from the navigation stack.
 */
using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficerProfilePage : ContentPage
    {
        public OfficerProfilePage(ZaltaTo.Captin.Models.Agency.Agent selectedAgent = null)
        {
            InitializeComponent();
            // selectedAgent is null when the page is created without an agent.
            BindingContext = new OfficerProfileViewModel(selectedAgent, Navigation);
        }

        void BackButton_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
