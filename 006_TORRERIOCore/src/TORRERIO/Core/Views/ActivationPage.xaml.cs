/*
 * A Xamarin.Forms content view whose constructor builds its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class ActivationPage : ContentView
    {
        public ActivationPage()
        {
            // Without this call the XAML-declared child controls are never created, so the view
            // stays empty.
            InitializeComponent();
        }
    }
}
