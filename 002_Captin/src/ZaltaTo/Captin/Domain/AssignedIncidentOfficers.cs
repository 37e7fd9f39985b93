/*
 * Collects the outcome of an officer assignment change as Guid lists, with one added and one
 * removed list for each group: FieldOfficers, ICs, ILCs, TipOperators and OtherOfficers. It also
 * holds two flags and a Guid-to-Guid dictionary. The constructor creates every list and the
 * dictionary empty, so callers can Add straight away without null checks. Both flags start false
 * because nothing here sets them.
 */
using System;
using System.Collections.Generic;

namespace ZaltaTo.Captin.Domain
{
    public class AssignedIncidentOfficers
    {
        public AssignedIncidentOfficers()
        {
            FieldOfficersAdded = new List<Guid>();
            FieldOfficersRemoved = new List<Guid>();

            ICsAdded = new List<Guid>();
            ICsRemoved = new List<Guid>();

            ILCsAdded = new List<Guid>();
            ILCsRemoved = new List<Guid>();

            TipOperatorsAdded = new List<Guid>();
            TipOperatorsRemoved = new List<Guid>();

            OtherOfficersAdded = new List<Guid>();
            OtherOfficersRemoved = new List<Guid>();

            UpdatedIncidentWithOfficer = new Dictionary<Guid, Guid>();
        }

        public List<Guid> FieldOfficersAdded { get; set; }
        public List<Guid> FieldOfficersRemoved { get; set; }
        public List<Guid> ICsAdded { get; set; }
        public List<Guid> ICsRemoved { get; set; }
        public List<Guid> ILCsAdded { get; set; }
        public List<Guid> OtherOfficersAdded { get; set; }
        public List<Guid> ILCsRemoved { get; set; }
        public List<Guid> TipOperatorsAdded { get; set; }
        public List<Guid> TipOperatorsRemoved { get; set; }
        public List<Guid> OtherOfficersRemoved { get; set; }
        public bool IsOfficersAssigned { get; set; }
        public bool IsOfficersAssignedInAnotherIncident { get; set; }
        public Dictionary<Guid, Guid> UpdatedIncidentWithOfficer { get; set; }
    }
}
