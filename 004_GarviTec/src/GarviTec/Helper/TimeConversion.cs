/*
 * Converts between local time and UTC by relabelling the DateTimeKind and then converting.
 */
using System;
using Xamarin.Forms.Internals;
using static GarviTec.Helper.DistanceCalculation;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public class TimeConversion
	{
		public static DateTime LocaltimetoUtc(DateTime dateTime)
		{
			// The input's Kind is overwritten, so a value already in UTC is still treated as local
			// time.
			var localDateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
			localDateTime = localDateTime.ToUniversalTime();
			return localDateTime;
		}

		public static DateTime? UTCtimetoLocal(DateTime? dateTime)
		{
			// A null value passes through unchanged.
			if (dateTime is not null)
			{
				var localDateTime = DateTime.SpecifyKind(dateTime.Value, DateTimeKind.Utc);
				localDateTime = localDateTime.ToLocalTime();
				return localDateTime;
			}
			else
				return dateTime;
			
		}
	}
}
