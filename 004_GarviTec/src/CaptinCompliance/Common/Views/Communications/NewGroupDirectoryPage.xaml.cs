using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace GarviTec.Views.Communications
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
	public partial class NewGroupDirectoryPage : ContentPage
	{
	}
}
