/*
 * Defines a named investigative team holding agents and leads, with an optional incident link.
 * CreateNew builds a team from a descriptor and agent list, and Incident.CreateInvestigativeTeam
 * uses it. The agent methods keep Agents free of duplicates, and Disband empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaltaTo.Captin.Models.Agency;

namespace ZaltaTo.Captin.Domain
{
    public class InvestigativeTeam : BaseEntity<Guid>
    {
        /// <summary>
        /// typically named per purpose, unit, lead number, area, address, phone number, etc.
        /// </summary>
        public string Descriptor { get; set; }

        /// <summary>
        /// Always associated with an incident.
        /// </summary>
        public Incident Incident { get; set; }

        /// <summary>
        /// Incident identifier.
        /// </summary>
        public Guid? IncidentId { get; set; }

        public virtual ICollection<Agent> Agents { get; set; }

        public virtual ICollection<InvestigativeLead> InvestigativeLeads { get; set; }

        /// <summary>
        /// Assigns an Id here. CreateNew then assigns another new Id and replaces the Agents list.
        /// </summary>
        public InvestigativeTeam()
        {
            this.Id = Guid.NewGuid();
            Agents = new List<Agent>();
            InvestigativeLeads = new List<InvestigativeLead>();
            CreatedDateTime = DateTime.UtcNow;
        }

        public static InvestigativeTeam CreateNew(string descriptor, List<Agent> agents)
        {
            // The agents are copied one by one into a new list, so later changes to the caller's
            // list do not reach the team. A null list gives an empty team. Incident and IncidentId
            // are left unset.
            var newInvestigativeTeam = new InvestigativeTeam() { Id = Guid.NewGuid(), Descriptor = descriptor, Agents = new List<Agent>() };
            if (agents != null)
            {
                foreach (var agent in agents)
                {
                    newInvestigativeTeam.Agents.Add(agent);
                }
            }

            return newInvestigativeTeam;
        }

        /// <summary>
        /// Returns the argument whether or not it was added.
        /// </summary>
        public Agent AddAgent(Agent agent)
        {
            if (!Agents.Contains(agent))
            {
                Agents.Add(agent);
            }
            return agent;
        }

        public void AddAgentRange(List<Agent> agents)
        {
            // agents must not be null. Duplicates within the input are added once because Contains
            // sees earlier additions. For example, with Agents = [B] and input [A, B, A], only A
            // is added, giving [B, A].
            foreach (var agent in agents)
            {
                if (!Agents.Contains(agent))
                { 
                   Agents.Add(agent);
                }
            }
        }

        public Agent RemoveAgent(Agent agent)
        {
            if (Agents.Contains(agent))
            {
                Agents.Remove(agent);
            }
            return agent;
        }

        public void RemoveAllAgents()
        {
            // Iterates a ToList snapshot, because removing from a List while enumerating it throws
            // InvalidOperationException.
            foreach (var agent in Agents.ToList())
            {
                Agents.Remove(agent);
            }
        }
        public void Disband()
        {
            // Only clears Agents. InvestigativeLeads and the incident link are kept.
            RemoveAllAgents();
        }
        
    }
}
