/*
 * Shows a bug report page built from compiled XAML, whose bindings come from a new view model
 * created with each page.
 */
using GarviTec;
using TORRERIO.Core.ViewModels;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class BugReportPage : ContentPage
	{
		public BugReportPage()
		{
			InitializeComponent();
			// Each page instance gets its own view model, assigned after the XAML controls exist.
			BindingContext = new BugReportViewModel();
		}
	}
}
