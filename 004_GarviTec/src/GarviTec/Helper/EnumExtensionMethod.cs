/*
 * Returns the text of an enum value's Description attribute, falling back to its ToString name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public static class EnumExtension
	{
		public static string GetDescription(this Enum value)
		{
			// A combined flags value such as "Read, Write" matches no member, so the name string
			// is returned.
			var fi = value.GetType().GetMember(value.ToString()).FirstOrDefault();
			var attribute = (fi == null ? null : fi.GetCustomAttribute(typeof(DescriptionAttribute))) as DescriptionAttribute;
			return attribute != null ? attribute.Description : value.ToString();
		}
	}
}
