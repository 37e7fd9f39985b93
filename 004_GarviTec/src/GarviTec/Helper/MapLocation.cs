/*
 * Observable map pin model for an agent that raises PropertyChanged for Address, Status and
 * Position. A static helper centres a map on a set of coordinates. It takes the midpoint of their
 * bounding box and uses the distance in kilometres between the box's opposite corners as the
 * visible radius.
 */
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public class MapLocation : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		private Xamarin.Forms.GoogleMaps.Position _position;
		private OfficerWelfareStatus status;
		private string address;
		public Guid AgentId { get; set; }
		public string Description { get; set; }
		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Address"));
			}
		}
		public OfficerWelfareStatus Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status"));
			}
		}
		/// <summary>
		/// Unlike Address and Status, this setter raises PropertyChanged only when the new position
		/// differs.
		/// </summary>
		public Xamarin.Forms.GoogleMaps.Position Position
		{
			get { return _position; }
			set
			{
				if (!this._position.Equals(value))
				{
					this._position = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Position"));
				}
			}
		}
		/// <summary>
		/// Assigns through the setters; no handler can be attached yet, so no events fire.
		/// </summary>
		public MapLocation(string address, string description, Xamarin.Forms.GoogleMaps.Position position,
			Guid agentId, OfficerWelfareStatus welfareStatus=OfficerWelfareStatus.Available)
		{
			this.Address = address;
			this.Description = description;
			this.Position = position;
			this.AgentId = agentId;
			this.Status = welfareStatus;
		}
 
		/// <summary>
		/// Because it is async void, callers cannot await it and do not receive its exceptions;
		/// empty lists make Min throw.
		/// </summary>
		public static async void CalculateDistanceandMoveToPinRegion(List<double> latitudes, List<double> longitudes, Map map)
		{
			var minLat = latitudes.Min();
			var maxLat = latitudes.Max();
			var minLong = longitudes.Min();
			var maxLong = longitudes.Max();
			// Example: latitudes 10 and 20 give a centre latitude of 15, and the radius is the
			// distance from (10, minLong) to (20, maxLong).
			var finalLat = (minLat + maxLat) / 2;
			var finalLong = (minLong + maxLong) / 2;
			var distance = DistanceCalculation.GeoCodeCalc.CalcDistance(minLat, minLong, maxLat, maxLong,
			DistanceCalculation.GeoCodeCalcMeasurement.Kilometers);
			if (map is not null)
			{
				await Task.Delay(100);
				// On UWP, spans over 5000 km are replaced by a fixed radius of 4,500,000 m; on
				// other platforms the computed distance is used as is.
				if ((Device.RuntimePlatform == "UWP") && distance > 5000)
					map.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.GoogleMaps.Position(finalLat, finalLong), new Distance(4500000)), false);
				else
					map.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.GoogleMaps.Position(finalLat, finalLong), Distance.FromKilometers(distance)), false);
			}
		}
	}
}
