using System;
using System.Linq;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public class DistanceCalculation
	{
		public DistanceCalculation()
		{

		}
		public static class GeoCodeCalc
		{
			/// <summary>
			/// Example: one degree along a meridian gives 3956 × π/180 ≈ 69.04 miles, or 6367 ×
			/// π/180 ≈ 111.13 km.
			/// </summary>
			public const double EarthRadiusInMiles = 3956.0;
			public const double EarthRadiusInKilometers = 6367.0;

			/// <summary>
			/// Inputs are in degrees. The swapped order in DiffRadian does not matter below,
			/// because each difference is halved, passed to sine and squared.
			/// </summary>
			public static double ToRadian(double val) { return val * (Math.PI / 180); }
			public static double DiffRadian(double val1, double val2) { return ToRadian(val2) - ToRadian(val1); }

			/// <summary>
			/// Calculate the distance between two geo coordinates.
			///
			/// This method uses the Haversine formula (http://en.wikipedia.org/wiki/Haversine_formula)
			/// as its mathematical basis.
			/// </summary>
			/// <returns>Distance in Miles.</returns>
			public static double CalcDistance(double lat1, double lng1, double lat2, double lng2)
			{
				return CalcDistance(lat1, lng1, lat2, lng2, GeoCodeCalcMeasurement.Miles);
			}

			/// <summary>
			/// Calculate the distance between two geo coordinates.
			///
			/// This method uses the Haversine formula (http://en.wikipedia.org/wiki/Haversine_formula)
			/// as its mathematical basis.
			/// </summary>
			/// <returns>Depending on Measurement: Miles or Kilometers (default is Miles).</returns>
			public static double CalcDistance(double lat1, double lng1, double lat2, double lng2, GeoCodeCalcMeasurement m)
			{
				var radius = EarthRadiusInMiles;
				if (m == GeoCodeCalcMeasurement.Kilometers) { radius = EarthRadiusInKilometers; }
				// Math.Min clamps rounding just above 1, so Asin never gets an argument over 1 and
				// never returns NaN for nearly antipodal points.
				return radius * 2 * Math.Asin(Math.Min(1, Math.Sqrt((Math.Pow(Math.Sin(DiffRadian(lat1, lat2) / 2.0), 2.0) +
						Math.Cos(ToRadian(lat1)) * Math.Cos(ToRadian(lat2)) * Math.Pow(Math.Sin(DiffRadian(lng1, lng2) / 2.0), 2.0)))));
			}
		}
		public enum GeoCodeCalcMeasurement : int
		{
			Miles = 0,
			Kilometers = 1
		}
	}
}
