/*
 * Backs a content view defined in XAML, which is compiled at build time; the constructor only
 * loads that markup.
 */
using GarviTec;
using GarviTec.Interfaces;
using TORRERIO.Core.ViewModels;
using Models;
using Syncfusion.ListView.XForms;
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
            // Named elements from the markup stay null until this call returns.
            InitializeComponent();
        }
    }
}
