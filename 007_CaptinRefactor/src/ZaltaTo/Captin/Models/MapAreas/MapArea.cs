/*
 * Describes a named map area for an incident, with a center point, an outline of positions and
 * grid cells that each carry their own outline and state. Both classes also expose the outline as
 * PointsData, a JSON text form of Points.
 */
using ZaltaTo.Captin.Domain.Maps;
using ZaltaTo.Captin.Models.Location;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.MapAreas
{
	public class MapArea : BaseModel
	{
		public string Name { get; set; }

		public GeoPosition CenterPoint { get; set; }

		private List<GeoPosition> points;

		public List<GeoPosition> Points
		{
			get
			{
				return points;
			}

			set
			{
				points = value;
				OnPropertyChanged("Points");
			}
		}

		public List<MapAreaGridCell> GridCells { get; set; }

		public Guid IncidentId { get; set; }

		/// <summary>
		/// The getter returns an empty string for a null or empty list, and otherwise JSON such as
		/// [{"Latitude":1.5,"Longitude":2.0}]. The setter ignores null; any other value replaces
		/// Points through its setter, which raises the Points notification.
		/// </summary>
		public string PointsData
		{
			get
			{
				if (Points != null && Points.Count > 0)
				{
					return JsonConvert.SerializeObject(Points);
				}
				else
				{
					return "";
				}
			}
			set
			{
				if (value != null)
				{
					Points = JsonConvert.DeserializeObject<List<GeoPosition>>(value);
				}
			}
		}
	}

	public class MapAreaGridCell : BaseModel
	{
		public string Name { get; set; }

		public MapAreaGridCellState State { get; set; }

		public virtual Guid MapAreaId { get; set; }

		private List<GeoPosition> points;

		public List<GeoPosition> Points
		{
			get
			{
				return points;
			}

			set
			{
				points = value;
				OnPropertyChanged("Points");
			}
		}

		/// <summary>
		/// Same JSON conversion as MapArea.PointsData, applied to the cell's own outline.
		/// </summary>
		public string PointsData
		{
			get
			{
				if (Points != null && Points.Count > 0)
				{
					return JsonConvert.SerializeObject(Points);
				}
				else
				{
					return "";
				}
			}
			set
			{
				if (value != null)
				{
					Points = JsonConvert.DeserializeObject<List<GeoPosition>>(value);
				}
			}
		}
	}
}
