/*
 * SearchBar subclass with no added members, protected from linker stripping by Preserve.
 */
using Xamarin.Forms.Internals;
using Xamarin.Forms;

namespace GarviTec.CustomControl
{
	[Preserve(AllMembers = true)]
	public class BorderlessSearchBar:SearchBar
	{
	}
}
