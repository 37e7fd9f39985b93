/*
 * Code-behind for a Xamarin.Forms view whose layout is XAML markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class OfficerWelfareCheckView : ContentView
    {
        public OfficerWelfareCheckView()
        {
            // Builds the child elements from that markup; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
