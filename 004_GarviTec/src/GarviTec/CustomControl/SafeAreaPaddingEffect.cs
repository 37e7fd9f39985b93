/*
 * Routing effect that resolves to the platform effect registered under the name passed to its base
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.CustomControl
{
	[Preserve(AllMembers = true)]
	public class SafeAreaPaddingEffect : RoutingEffect
	{
		public SafeAreaPaddingEffect() : base("TORRERIO.SafeAreaPaddingEffect")
		{
		}
	}
}
