/*
 * Calls the Google Places web service to search for places, resolve a place id to coordinates, and
 * suggest matching addresses. The base address, key and search radius are read from TorrerioData
 * when an instance is created. GetPlaces parses a JSON reply, while the other two methods parse
 * XML. Results are mapped into GooglePlaceAutoCompletePrediction or GeoPosition, and network and
 * parse errors are not caught, so they reach the caller.
 */
using GarviTec.Models;
using Newtonsoft.Json;
using ZaltaTo.Captin.Models.GoogleMap;
using ZaltaTo.Captin.Models.Location;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace GarviTec.Services
{
    [Preserve(AllMembers = true)]
    public class GoogleMapsApiService
    {
        /// <summary>
        /// Shared by all instances but used only by GetPlaces; a response larger than 256000 bytes
        /// fails.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { MaxResponseContentBufferSize = 256000 };
        private string baseAddress = TorrerioData.GoogleAPIBaseAddress;
        private string googleMapAPIKey = TorrerioData.GoogleAPIKey;
        private double radius = TorrerioData.MapDistanceRadius;

        #region Google Map Methods
        public async Task<ObservableCollection<GooglePlaceAutoCompletePrediction>> GetPlaces(string searchedText, double? latitude = null, double? longitude = null)
        {
            // The location value is left empty unless both coordinates are given; for example,
            // 12.5 and 77.1 give location=12.5,77.1. The radius is sent either way.
            var url = $"{baseAddress}api/place/textsearch/json?key={googleMapAPIKey}&query={Uri.EscapeDataString(searchedText)}&location={ (latitude != null && longitude != null ? $"{latitude},{longitude}" : "") }&radius={radius}&language=en";

            var response = await client.GetStringAsync(url);

            var result = JsonConvert.DeserializeObject<PlacesModel>(response);

            // A null reply or a missing results list gives an empty collection; each description
            // joins the name and address with a comma and no space.
            return new ObservableCollection<GooglePlaceAutoCompletePrediction>(result?.results?.Select(place => new GooglePlaceAutoCompletePrediction
            {
                Description = place.name + "," + place.formatted_address,
                PlaceId = place.place_id
            }) ?? new List<GooglePlaceAutoCompletePrediction>());
        }

        public async Task<GeoPosition> GetCoordinates(string placeId)
        {
            var position = new GeoPosition();
            IEnumerable<XElement> results = null;

            var url = String.Format(baseAddress + "api/place/details/xml?placeid={0}&key={1}", placeId, googleMapAPIKey);

            // Creates a new client for each call with the same buffer limit, shadowing the shared
            // field.
            var client = new HttpClient();
            client.MaxResponseContentBufferSize = 256000;

            var stringResult = await client.GetStringAsync(url);
            var document = XDocument.Parse(stringResult);

            var responseElement = document.Element("PlaceDetailsResponse");

            results = responseElement?.Elements("result");
            // Returns null only when the PlaceDetailsResponse root is missing; a root with no
            // result elements returns a new, unfilled GeoPosition.
            if (results != null)
            {
                foreach (var xml in results)
                {
                    double.TryParse(xml.Element("geometry")?.Element("location")?.Element("lat").Value, out double latitude);
                    double.TryParse(xml.Element("geometry")?.Element("location")?.Element("lng").Value, out double longitude);
                    // Each result overwrites the previous one, so the last result wins; a value
                    // that fails to parse becomes 0.
                    position.Latitude = latitude;
                    position.Longitude = longitude;
                }
                return position;
            }
            return null;
        }

        public async Task<ObservableCollection<GooglePlaceAutoCompletePrediction>> CheckValidAddress(string address)
        {
            // UrlEncode turns spaces into plus signs, unlike the EscapeDataString used by
            // GetPlaces.
            string encodedAddress = System.Web.HttpUtility.UrlEncode(address);
            ObservableCollection<GooglePlaceAutoCompletePrediction> autoCompleteResults = new ObservableCollection<GooglePlaceAutoCompletePrediction>();
            IEnumerable<XElement> predictions = null;

            var url = String.Format(baseAddress + "api/place/autocomplete/xml?input={0}&key={1}&types=geocode", encodedAddress, googleMapAPIKey);

            var client = new HttpClient();
            client.MaxResponseContentBufferSize = 256000;

            var stringResult = await client.GetStringAsync(url);
            var document = XDocument.Parse(stringResult);

            var responseElement = document.Element("AutocompletionResponse");

            predictions = responseElement?.Elements("prediction");
            if (predictions != null)
            {
                foreach (var xml in predictions)
                {
                    // A missing element gives a null Description or PlaceId; the prediction is
                    // still added rather than skipped.
                    string description = xml.Element("description")?.Value;
                    string placeId = xml.Element("place_id")?.Value;
                    autoCompleteResults.Add(new GooglePlaceAutoCompletePrediction { Description = description, PlaceId = placeId });
                }
            }
            // The collection is empty, never null, when the reply has no predictions or no
            // AutocompletionResponse root.
            return autoCompleteResults;
        }
        #endregion
    }

    /// <summary>
    /// The JsonProperty names apply only when Newtonsoft reads or writes this type; the methods
    /// above build it directly and set only Description and PlaceId.
    /// </summary>
    public class GooglePlaceAutoCompletePrediction
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("vicinity")]
        public string Vicinity { get; set; }
    }
}
