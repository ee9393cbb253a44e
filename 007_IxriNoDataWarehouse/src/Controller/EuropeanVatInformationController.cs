using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Checks a VAT identification number with the European Commission's VIES service.
    /// </summary>
    public static class EuropeanVatInformationController
    {
        private const string ViesUrl = "https://ec.europa.eu/taxation_customs/vies/rest-api/ms/{0}/vat/{1}";

        private static readonly HttpClient HttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// vatId starts with the two-letter country code (e.g. "DE123456789"); blanks, dots and
        /// dashes are ignored. Returns the registered name and address for a valid number, null
        /// for an invalid one. Network and service errors throw.
        /// </summary>
        public static EuropeanVatInformation Get(string vatId)
        {
            string id = new string((vatId ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
            if (id.Length < 3)
                return null;

            string countryCode = id.Substring(0, 2);
            string vatNumber = id.Substring(2);

            string json = HttpClient.GetStringAsync(string.Format(ViesUrl, Uri.EscapeDataString(countryCode), Uri.EscapeDataString(vatNumber))).GetAwaiter().GetResult();
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement root = document.RootElement;
                if (!root.TryGetProperty("isValid", out JsonElement isValid) || isValid.ValueKind != JsonValueKind.True)
                    return null;

                return new EuropeanVatInformation
                {
                    CountryCode = countryCode,
                    VatNumber = vatNumber,
                    Name = root.TryGetProperty("name", out JsonElement name) ? name.GetString() ?? string.Empty : string.Empty,
                    Address = root.TryGetProperty("address", out JsonElement address) ? address.GetString() ?? string.Empty : string.Empty
                };
            }
        }
    }
}
