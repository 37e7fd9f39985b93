using GarviTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    /// <summary>
    /// The incident's digital brief: the brief template of the platform, bound to the brief view model.
    /// </summary>
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BriefView : ContentView
    {
        public BriefView()
        {
            InitializeComponent();
            BindingContext = new BriefViewModel(Navigation);
        }
    }
}
