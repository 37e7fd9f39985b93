/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadDetailView : ContentView
    {
        public LeadDetailView()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
