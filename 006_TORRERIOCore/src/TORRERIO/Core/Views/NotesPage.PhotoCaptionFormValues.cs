namespace TORRERIO.Core.Views
{
	using Xamarin.Forms;

	public partial class NotesPage : ContentPage
	{
		private sealed partial class PhotoCaptionForm
		{
			internal object[] parentValues;
		}
	}
}
