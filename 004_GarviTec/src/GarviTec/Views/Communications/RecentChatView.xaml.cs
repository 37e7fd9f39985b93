/*
 * Loads the compiled XAML layout, then sets a new RecentChatViewModel, given this view's
 * Navigation, as the context its bindings read.
 */
using GarviTec.ViewModels.Communications;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]

    public partial class RecentChatView : ContentView
    {
        public RecentChatView()
        {
            InitializeComponent();
            BindingContext = new RecentChatViewModel(Navigation);
        }
    }
}
