using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.CustomControl
{
	/// <summary>
	/// Where a tooltip shows beside its view
	/// </summary>
	public enum TooltipPosition
	{
		Top,
		Bottom,
		Left,
		Right
	}

	/// <summary>
	/// Attached tooltip of a view: the text shown on hover and where it shows
	/// </summary>
	[Preserve(AllMembers = true)]
	public static class TooltipEffect
	{
		/// <summary>
		/// Attached to any bindable object. The text is null by default.
		/// </summary>
		public static readonly BindableProperty TextProperty =
			BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), null);

		/// <summary>
		/// When no position is set, the tooltip shows below the view.
		/// </summary>
		public static readonly BindableProperty PositionProperty =
			BindableProperty.CreateAttached("Position", typeof(TooltipPosition), typeof(TooltipEffect), TooltipPosition.Bottom);

	}
}
