/*
 * Shows a preview of a given image by handing it to a view model, and on UWP switches the back
 * button to a desktop icon font when the app's merged resources define one. Tapping the button
 * pops this page off the navigation stack.
 */
using GarviTec.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePreviewPage : ContentPage
    {
        public ImagePreviewPage(ImageSource imageSource)
        {
            InitializeComponent();
            BindingContext = new ImagePreviewViewModel(imageSource);
            if (Device.RuntimePlatform == "UWP")
            {
                // The button changes only when both the font and the glyph keys are found in a
                // merged dictionary, so the resource reads below always find their keys.
                if (Application.Current.Resources.MergedDictionaries.Any(s => s.Keys.Contains("DesktopIcons")))
                {
                    if (Application.Current.Resources.MergedDictionaries.Any(s => s.Keys.Contains("DesktopLeftArrowIcon")))
                    {
                        BackButton.FontFamily = (OnPlatform<string>)Application.Current.Resources["DesktopIcons"];
                        BackButton.Text = (string)Application.Current.Resources["DesktopLeftArrowIcon"];
                    }
                }
            }
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            // Returns to the page that pushed this preview.
            await Navigation.PopAsync();
        }
    }
}
