/*
 * Code-behind for a XAML-compiled page that only loads its markup; Preserve keeps every member
 * from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using GarviTec.ViewModels;
using GarviTec.Views.Communications;
using Syncfusion.ListView.XForms;
using Models;

namespace GarviTec.Views.Communications
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class NewGroupDirectoryPage : ContentPage
	{
		public NewGroupDirectoryPage ()
		{
			// Builds the controls declared in the page's XAML; without it the page stays empty.
			this.InitializeComponent ();
		}
	}
}
