/*
 * An agent's position as double latitude and longitude, with a timestamp that stays
 * DateTime.MinValue unless the caller sets it.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class LocationArgs
    {
        public double Latitude { get; set; }
        
        public double Longitude { get; set; }

        public Guid AgentId { get; set; }

        public DateTime TimestampUTC { get; set; }
    }
}
