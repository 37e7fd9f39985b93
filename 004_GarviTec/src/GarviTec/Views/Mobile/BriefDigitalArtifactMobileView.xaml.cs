/*
 * A Frame whose content is defined in compiled XAML; the code-behind only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Mobile
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BriefDigitalArtifactMobileView : Frame
	{
		public BriefDigitalArtifactMobileView ()
		{
			// Builds the XAML-declared children, so named elements exist only after this call.
			InitializeComponent ();
		}
	}
}
