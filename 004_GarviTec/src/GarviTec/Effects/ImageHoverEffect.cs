/*
 * Routing effect that resolves to the platform effect registered under the given name.
 */
using Xamarin.Forms;
namespace GarviTec.Effects
{
	public class ImageHoverEffect : RoutingEffect
	{
		public ImageHoverEffect() : base("TORRERIO.ImageHoverEffect")
		{

		}
	}
}
