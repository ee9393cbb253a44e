/*
 * Works out which shipping service provider a tracking number belongs to and keeps, for each
 * provider, an HTML link template for tracking a shipment. The providers are static instances
 * built when the class is first used, with names translated through
 * DataCollection.CurrentInstance. They reach the lookup list only after SetupTrackingProvider or
 * Setup adds them. GetTrackingProviders applies each predicate subscribed to Filter lazily, and
 * both lookups read that filtered sequence. Detection by tracking number checks each provider's
 * prefix and exact length in list order and falls back to Undefined.
 */
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TrackingProvider : TranslatableEnum
    {
        public static Func<TrackingProvider, bool> Filter;

        /// <summary>
        /// Undefined has an empty prefix and length 0, so it matches only an empty tracking number.
        /// </summary>
        public static TrackingProvider Undefined = new TrackingProvider("aaa", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TrackingProviderUndefined"), "",0, "");

        public static TrackingProvider DPD = new TrackingProvider("0ae1d132d51a48478119f81c55ec0752", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TrackingProviderDpd"), "0158", 15, "<a href=\"https://extranet.dpd.de/cgi-bin/delistrack?pknr={0}&typ=1&lang=de\">{0}</a>");

        public static TrackingProvider TNT = new TrackingProvider("aa8375b217834a0d9bea01856551aad7", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TrackingProviderTnt"), "GE", 13, "<a href=\"http://www.tnt.de/servlet/Tracking?respCountry=de&respLang=de&navigation=1&page=1&sourceID=1&sourceCountry=ww&plazaKey=&refs=&requesttype=GEN&genericSiteIdent=&searchType=CON&cons={0}\">{0}</a>");

        public static TrackingProvider Dachser = new TrackingProvider("21493890ce50476c9872df2e95e4a3a6", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TrackingProviderDachser"), "0034", 20, "<a href=\"http://partner.dachser.com/shipmentpointer/Control?go=2&lang=enu&nve={0}\">{0}</a>");

        public static TrackingProvider GEL = new TrackingProvider("ba96190683544a589c925cdb62cbf942", DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TrackingProviderGel"), "580", 10, "<a href=\"http://srv4.thalmaier.de/gel/send/DE-de/Sendungssuche.aspx?sp=1&snr={0}&submit.x=0&submit.y=0\">{0}</a>");

        /// <summary>
        /// Declared after the provider instances, so it is created after them. It stays empty until
        /// SetupTrackingProvider or Setup runs, and each call appends without checking for
        /// duplicates.
        /// </summary>
        private static List<TrackingProvider> _trackingProvider = new List<TrackingProvider>();

        /// <summary>
        /// The identifier that GetTrackingProvider matches on; it is set only in the constructor.
        /// </summary>
        public string Hashcode { get; private set; }

        public string MatchingPattern { get; set; }

        public int MatchingLength { get; set; }

        /// <summary>
        /// An HTML anchor template in which {0} stands for the tracking number.
        /// </summary>
        public string TrackingLinkPattern { get; set; }

        private TrackingProvider(string hashcode, string displayName, string matchingPattern, int matchingLength, string trackingLinkPattern)
        {
            Hashcode = hashcode;
            DisplayName = displayName;
            MatchingPattern = matchingPattern;
            MatchingLength = matchingLength;
            TrackingLinkPattern = trackingLinkPattern;
        }

        /// <summary>
        /// Adds the five providers in a fixed order, and because detection takes the first match,
        /// this order decides ties. Calling it twice puts every provider in the list twice.
        /// </summary>
        public static void SetupTrackingProvider()
        {
            Setup(Undefined);
            Setup(DPD);
            Setup(TNT);
            Setup(Dachser);
            Setup(GEL);
        }

        public static void Setup(TrackingProvider type)
        {
            _trackingProvider.Add(type);
        }

        /// <summary>
        /// The Where calls are deferred, so the list and the filters are evaluated when the result
        /// is enumerated, not when this method returns. Invoking the multicast Filter directly
        /// would keep only the last predicate's result, which is why the loop walks its invocation
        /// list.
        /// </summary>
        public static IEnumerable<TrackingProvider> GetTrackingProviders()
        {
            IEnumerable<TrackingProvider> filteredList = _trackingProvider;

            if (Filter != null)
            {
                foreach (Func<TrackingProvider, Boolean> filter in Filter.GetInvocationList())
                {
                    filteredList = filteredList.Where(filter);
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Returns null, not Undefined, when no provider has that hashcode or when that provider is
        /// filtered out. The comparison is ordinal and case-sensitive.
        /// </summary>
        public static TrackingProvider GetTrackingProvider(string hashcode)
        {
            return GetTrackingProviders().FirstOrDefault(t => t.Hashcode.Equals(hashcode));
        }

        /// <summary>
        /// Hilfsfunktion zum Ermitteln des Sendungsdienstleisters anhand der verwendeten Sendungsnummer<br></br>
        /// <b>Achtung: </b> Zum Aufruf die Sendungsnummer ohne Leerzeichen übergeben, ansonsten ist das Ergebnis undefiniert
        /// </summary>
        /// <param name="trackingNumber">Die Sendungsnummer</param>
        /// <returns>Der ermittelte Logistiker</returns>
        public static TrackingProvider GetTrackingProviderForTrackingNumber(string trackingNumber)
        {
            // Starting from Undefined means that a number no provider accepts still yields a
            // non-null result.
            TrackingProvider result = TrackingProvider.Undefined;

            foreach (TrackingProvider provider in GetTrackingProviders())
            {
                // Both the prefix and the exact length must match. For example, a 15-character
                // number beginning with "0158" matches the provider with that prefix and length
                // 15, but a 14-character one does not. A null trackingNumber throws here.
                if (trackingNumber.StartsWith(provider.MatchingPattern) && trackingNumber.Length == provider.MatchingLength)
                {
                    result = provider;
                    break;
                }
            }

            return result;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
