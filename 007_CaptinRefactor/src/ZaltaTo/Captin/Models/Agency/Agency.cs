/*
 * Holds an agency's name, address and map position plus its teams. The constructor starts
 * AgencyTeams as an empty ObservableCollection, so callers can add teams at once and listeners to
 * the collection see each change.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Models.Configuration;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Models.Agency
{
    /// <summary>
    /// Preserve(AllMembers = true) keeps every member when the Xamarin linker trims the app, so
    /// properties reached only through reflection are not removed.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Agency : BaseModel
    {
        public Agency()
        {
            // The setter is public, so this empty collection is only the starting value and can
            // later be replaced.
            AgencyTeams = new ObservableCollection<AgencyTeam>();
        }

        public string Name { get; set; }

        public string StreetAddress { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public string County { get; set; }

        public GeoPosition GeoPosition { get; set; }

        public ObservableCollection<AgencyTeam> AgencyTeams { get; set; }
    }
}
