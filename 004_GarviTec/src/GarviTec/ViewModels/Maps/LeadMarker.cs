/*
 * Map marker for an investigative lead, drawn with a fixed lead icon; assigning the lead copies
 * its title, coordinates and id onto the marker.
 */
using Models.Lead;

namespace GarviTec.ViewModels.Maps
{
    public class LeadMarker : MapMarkerBase
    {
        private InvestigativeLead lead;
        public LeadMarker() => ImagePath = "Assets/Lead.png";
        public InvestigativeLead Lead
        {
            get { return lead; }
            // Reads Title, Location and Id directly, so it expects a non-null lead with a
            // Location; a null title becomes an empty display name.
            set
            {
                lead = value;
                DisplayName = lead.Title ?? "";
                Longitude = lead.Location.Longitude.ToString();
                Latitude = lead.Location.Latitude.ToString();
                MarkerId = lead.Id;
            }
        }

        public override object MarkerBaseType
        {
            set
            {
                Lead = value as InvestigativeLead;
            }
        }
    }
}
