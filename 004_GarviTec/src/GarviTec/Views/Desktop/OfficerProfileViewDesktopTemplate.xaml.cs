/*
 * Desktop view for an officer profile, whose back-button tap pops the current page off the
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Desktop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficerProfileViewDesktopTemplate : ContentView
    {
        public OfficerProfileViewDesktopTemplate()
        {
            InitializeComponent();
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            // The pop task is not awaited, so the handler returns before the navigation finishes.
            Navigation.PopAsync();
        }
    }
}
