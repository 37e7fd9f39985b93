/*
 * Code-behind for a grid template showing an outgoing chat image; tapping the image opens a
 * preview page built from the ffImage element's current source.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class OutgoingImageTemplate : Grid
    {
        public OutgoingImageTemplate()
        {
            InitializeComponent();
        }

        private async void ImageTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ImagePreviewPage(ffImage.Source));
        }
    }
}
