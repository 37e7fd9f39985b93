/*
 * Map marker for an officer that follows a live Agent. It subscribes to the agent's
 * PropertyChanged to move the marker when Location changes and to swap the icon when the welfare
 * status changes. The image list passed in is indexed by the welfare status value, and its last
 * entry is the base icon used at first and for the off phase of blinking.
 */
using ZaltaTo.Captin.Models.Agency;
using System.Collections.Generic;
using System.ComponentModel;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;

namespace GarviTec.ViewModels.Maps
{
    public class OfficerMarker : MapMarkerBase
    {
        /// <summary>
        /// Indexed by (int)AgentWelfareStatus, so it needs an entry for each status value, with the
        /// base icon last.
        /// </summary>
        private List<string> OfficerMarkerImages;
        private bool blinkBase;
        public OfficerMarker(List<string> strings)
        {
            OfficerMarkerImages = strings;
            // Starts on the last image; an empty list throws here.
            ImagePath = OfficerMarkerImages[OfficerMarkerImages.Count - 1];
        }
        private Agent theAgent;
        public Agent AgentOfficer
        {
            set
            {
                // A null agent is ignored, keeping the current agent and its subscription.
                if (value != null)
                {
                    if (theAgent != null)
                    {
                        // Unhooks the previous agent first, so its changes stop moving this
                        // marker.
                        theAgent.PropertyChanged -= TheAgent_PropertyChanged;
                    }
                    theAgent = value;
                    theAgent.PropertyChanged += TheAgent_PropertyChanged;
                    DisplayName = theAgent.Name ?? "";
                    Longitude = theAgent.Location.Longitude.ToString();
                    Latitude = theAgent.Location.Latitude.ToString();
                    // AgentOfficer returns theAgent, which was assigned just above.
                    ImagePath = OfficerMarkerImages[(int)AgentOfficer.AgentWelfareStatus];

                }
            }
            get { return theAgent; }
        }


        private void TheAgent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Location")
            {
                if (sender is Agent agent && agent != null)
                {
                    // Only the coordinates are refreshed; the name and icon are left as they are.
                    Longitude = agent.Location.Longitude.ToString();
                    Latitude = agent.Location.Latitude.ToString();
                }
            }
                

            if (e.PropertyName == "AgentWelfareStatus" && (AgentOfficer != null))
            {
                ImagePath = OfficerMarkerImages[(int)AgentOfficer.AgentWelfareStatus];
            }


        }

        public override object MarkerBaseType
        {
            set
            {
                AgentOfficer = value as Agent;
            }
        }

        public override bool BlinkNeeded()
        {
            // Any status other than na asks for blinking.
            return (AgentOfficer != null && AgentOfficer.AgentWelfareStatus != OfficerWelfareStatus.na);
        }

        public override void BlinkMarker()
        {
            if ((AgentOfficer != null && AgentOfficer.AgentWelfareStatus != OfficerWelfareStatus.na))
            {
                // Alternates on each call while the status is not na: with images [A, B, base] and
                // status 1, successive calls show B, base, B, and so on.
                ImagePath = !blinkBase ? ImagePath = OfficerMarkerImages[(int)AgentOfficer.AgentWelfareStatus] : OfficerMarkerImages[OfficerMarkerImages.Count - 1];
                blinkBase = !blinkBase;
            }
        }
    }
}
