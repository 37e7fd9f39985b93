/*
 * Code-behind for a Xamarin.Forms view whose layout is compiled from XAML, with all members kept
 * from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
 
namespace TORRERIO.Core.Views
{
    [Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
   
    public partial class LeadReviewView : ContentView
    {
        public LeadReviewView()
        {
            // Builds the XAML-defined children, so any named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
