/*
 * Shows lead artifacts from XAML; tapping an artifact's frame pushes a preview page for that
 * artifact's URI onto the main page's navigation stack.
 */
using System;
using GarviTec.Views;
using Models.Brief;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadArtifactsView : ContentView
    {
        public LeadArtifactsView()
        {
            InitializeComponent();
        }

        async void LeadArtifact_Tapped(object sender, EventArgs e)
        {
            // If the tapped frame's binding context is not a DigitalArtifact, the cast yields null
            // and the tap does nothing.
            DigitalArtifact artifact = (sender as Frame).BindingContext as DigitalArtifact;
            if (artifact != null)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ImagePreviewPage(artifact.Uri));
            }
        }
    }
}
