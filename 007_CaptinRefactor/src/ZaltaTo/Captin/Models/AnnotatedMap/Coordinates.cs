/*
 * One latitude/longitude pair, used as a polygon vertex by Polygondetail.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.AnnotatedMap
{
    public class Coordinates
    {

        public double latitude;
        public double longitude;
    }
}
