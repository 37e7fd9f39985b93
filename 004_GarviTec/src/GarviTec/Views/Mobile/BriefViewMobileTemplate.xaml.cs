/*
 * Code-behind for a Grid whose content comes from its paired compiled XAML; the constructor only
 * loads that markup.
 */
using GarviTec.Common;
using GarviTec.CustomControl;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Mobile
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BriefViewMobileTemplate : Grid
    {
        public BriefViewMobileTemplate()
        {
            // Builds the grid's children from the XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
