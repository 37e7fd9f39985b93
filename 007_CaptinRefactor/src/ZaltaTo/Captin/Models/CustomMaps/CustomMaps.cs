using ZaltaTo.Captin.Models.Location;
using System;

namespace ZaltaTo.Captin.Models.CustomMaps
{
    /// <summary>
    /// Base class for AnnotatedMaps and CrimeScenes. It does not derive from BaseModel, so none of
    /// these setters sends change notifications. The Guid ids default to Guid.Empty and the string
    /// and GeoPosition members default to null until they are set.
    /// </summary>
    public class CustomMaps
    {
        private Guid incidentId;
        private Guid agentId;
        private string mapType;
        private string mapDescription;
        private GeoPosition mapGeoPostion;
        private string mapLocation;

        /// <summary>
        /// Gets or sets the incident id.
        /// </summary>
        /// <value>The incident id.</value>
        public Guid IncidentId
        {
            get { return incidentId; }
            set { incidentId = value; }
        }

        /// <summary>
        /// Gets or sets the agent id.
        /// </summary>
        /// <value>The agent id.</value>
        public Guid AgentId
        {
            get { return agentId; }
            set { agentId = value; }
        }

        /// <summary>
        /// Gets or sets the map type.
        /// </summary>
        /// <value>The map type.</value>
        public string MapType
        {
            get { return mapType; }
            set { mapType = value; }
        }

        /// <summary>
        /// Gets or sets the map description.
        /// </summary>
        /// <value>The map description.</value>
        public string MapDescription
        {
            get { return mapDescription; }
            set { mapDescription = value; }
        }

        public GeoPosition MapGeoPostion
        {
            get
            {
                return this.mapGeoPostion;
            }

            set
            {
                this.mapGeoPostion = value;
            }
        }

        public string MapLocation
        {
            get
            {
                return this.mapLocation;
            }

            set
            {
                this.mapLocation = value;
            }
        }
    }
}
