/*
 * Shapes for deserializing a Places text-search reply; the lowercase property names match the JSON
 * keys that GetPlaces reads.
 */
using System.Collections.Generic;

namespace GarviTec.Models
{
    public class PlacesModel
    {
        public List<Place> results { get; set; }
    }
    public class Place
    {
        public string name { get; set; }
        public string place_id { get; set; }
        public string formatted_address { get; set; }
    }
}
