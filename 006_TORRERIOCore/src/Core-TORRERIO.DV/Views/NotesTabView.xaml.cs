/*
 * A Xamarin.Forms content view whose code-behind does nothing but load its compiled XAML layout.
 */
using Captin.Infrastructure.IoC;
using Captin.Messages;
using GarviTec.ViewModels;
using TORRERIO.Core.Resources;
using Models;
using Syncfusion.GridCommon.ScrollAxis;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesTabView : ContentView
    {
        public NotesTabView()
        {
            // Builds the elements declared in the XAML; any named element is null until this call
            // returns.
            InitializeComponent();
        }
        
    }
}
