/*
 * Entry subclass that adds no members; Preserve keeps its members from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.CustomControl
{
	[Preserve(AllMembers = true)]
	public class BorderlessEntry : Entry
	{
	}
}
