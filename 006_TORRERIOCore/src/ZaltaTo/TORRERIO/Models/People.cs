/*
 * Contact model for a person with a name, phone number and rank, plus an image file name derived
 * from the rank.
 */
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.TORRERIO.Models
{
    [Preserve(AllMembers = true)]
    public class People
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Rank { get; set; }
        public string RankImage
        {
            get
            {
                string result = "Patrolman.png";
                // Rank is compared in lower case, so "DETECTIVE" gives Detective.png; a null rank
                // (via ?.) or any unlisted value such as "captain" keeps the Patrolman.png
                // default.
                switch (Rank?.ToLower())
                {
                    case "detective":
                        result = "Detective.png";
                        break;
                    case "sargent":
                        result = "sargent.png";
                        break;
                    case "supervisor":
                        result = "Supervisor.png";
                        break;
                    default:
                        break;
                }
                return result;
            }
        }
    }
}
