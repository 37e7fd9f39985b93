using GarviTec.ViewModel;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Infrastructure = Captin.Infrastructure;
using Messages = Captin.Messages;

namespace GarviTec.Views.Desktop
{
    /// <summary>
    /// Brief view tablet template
    /// </summary>
    public partial class BriefViewTabTemplate : Grid
    {
    }
}
