/*
 * Grid view whose tap handler opens an ImagePreviewPage for the source of its ffImage element.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Templates
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Xaml.XamlFilePath("Views\\Templates\\IncomingImageTemplate.xaml")]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class IncomingImageTemplate : Xamarin.Forms.Grid
    {
        public IncomingImageTemplate()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Event handler, so async void; it pushes the preview onto this view's navigation stack,
        /// passing whatever source ffImage holds at tap time.
        /// </summary>
        async void ImageTapped(object sender, System.EventArgs e)
        {
            await this.Navigation.PushAsync(new ImagePreviewPage(ffImage.Source));
        }
    }
}
