using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.CustomControl
{
	/// <summary>
	/// An image the officer zooms into with a double tap, and out of with another
	/// </summary>
	[Preserve(AllMembers = true)]
	public class ZoomableImage : Image
	{
		private const double ZoomedScale = 2.5;

		public ZoomableImage()
		{
			var doubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
			// Any scale above 1 resets to 1, and otherwise the image zooms to 2.5, so each double
			// tap toggles between the two.
			doubleTap.Tapped += (sender, e) => Scale = Scale > 1 ? 1 : ZoomedScale;
			GestureRecognizers.Add(doubleTap);
		}
	}
}
