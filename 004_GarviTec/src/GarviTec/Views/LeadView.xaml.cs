/*
 * Builds a compiled XAML content view and binds it to a LeadViewModel that the view creates
 * itself.
 */
using TORRERIO.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class LeadView : ContentView
    {
        public LeadView()
        {
            InitializeComponent();
            // Each LeadView creates its own LeadViewModel, so separate instances share no
            // view-model state.
            BindingContext = new LeadViewModel();
        }
    }
}
