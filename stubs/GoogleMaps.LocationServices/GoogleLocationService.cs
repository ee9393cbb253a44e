// Stand-in for GoogleMaps.LocationServices: turns an address into coordinates with the Google Geocoding API.
using System;
using System.Globalization;
using System.Net.Http;
using System.Text.Json;

namespace GoogleMaps.LocationServices
{
    public class MapPoint
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class GoogleLocationService
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly string _apiKey;

        public GoogleLocationService(string apiKey)
        {
            _apiKey = apiKey;
        }

        /// <summary>The location of the first match, or null when the address is not found.</summary>
        public MapPoint GetLatLongFromAddress(string address)
        {
            string url = "https://maps.googleapis.com/maps/api/geocode/json?address=" + Uri.EscapeDataString(address ?? string.Empty)
                + (string.IsNullOrEmpty(_apiKey) ? string.Empty : "&key=" + Uri.EscapeDataString(_apiKey));
            string json = Http.GetStringAsync(url).GetAwaiter().GetResult();
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement root = document.RootElement;
                string status = root.GetProperty("status").GetString();
                if (status == "ZERO_RESULTS")
                {
                    return null;
                }
                if (status != "OK")
                {
                    string message = root.TryGetProperty("error_message", out JsonElement error) ? error.GetString() : status;
                    throw new InvalidOperationException("Geocoding failed: " + message);
                }
                JsonElement location = root.GetProperty("results")[0].GetProperty("geometry").GetProperty("location");
                return new MapPoint
                {
                    Latitude = location.GetProperty("lat").GetDouble(),
                    Longitude = location.GetProperty("lng").GetDouble(),
                };
            }
        }
    }
}
