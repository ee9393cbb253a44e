/*
 * Stored, named tour in the "tours" table. Its destinations are loaded lazily from
 * DataCollection.CurrentInstance using the tour's Hashcode. As an IExportable, it serves its
 * values to export code by property-name key and gives a translated ExportName. GetDummyTour
 * builds an unsaved sample tour with two destinations and ready-made list data, without querying
 * storage for them.
 */
using DatabaseApi;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(
        TableName = "tours")]
    public class Tour : StorableBase, IExportable
    {
        string _name;
        private List<TourDestination> _tourDestinations;
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string Name { get => _name; set => SetPropertyField(ref _name, value); }
        /// <summary>
        /// Counts only destinations not flagged IsDeleted. Reading it can trigger the lazy load,
        /// and it yields 0 when no list comes back.
        /// </summary>
        public int DestinationsCount
        {
            get
            {
                if (TourDestinations != null)
                    return TourDestinations.Where(td => !td.IsDeleted).Count();

                return 0;
            }
        }
        /// <summary>
        /// Not a StorableProperty; destinations live in their own table and are looked up by this
        /// tour's Hashcode.
        /// </summary>
        public List<TourDestination> TourDestinations 
        {
            get
            {
                // The assignment both caches and returns the loaded list. If the lookup returns
                // null, the field stays null and the next read queries again.
                if (_tourDestinations == null)
                    return _tourDestinations = DataCollection.CurrentInstance.GetToursDestinationsForTour(Hashcode);
                else
                    return _tourDestinations;
            }
            set
            {
               
            }
        }

        /// <summary>
        /// Translated label looked up under the key "Tour" in the current configuration.
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Tour");

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Keys are matched case-sensitively with string.Compare, and an unknown key returns an
        /// empty string. "TourDestinations" returns a lazily sorted sequence ordered by Order, so
        /// sorting happens when the caller enumerates it.
        /// </summary>
        public object GetProperty(string key)
        {
            try
            {
                object retVal = null;
                if (string.Compare(key, "Name") == 0)
                    retVal = Name;
                else if (string.Compare(key, "DestinationsCount") == 0)
                    retVal = DestinationsCount;
                else if (string.Compare(key, "TourDestinations") == 0)
                {
                    retVal = TourDestinations.OrderBy(td => td.Order);
                }

                // None of the keys above produce a bool, so this conversion to check marks only
                // matters if a bool-valued key is added.
                if (retVal is bool)
                    retVal = (bool)retVal ? "✓" : "✗";

                if (retVal == null)//diese Objekte sollen nicht exportiert werden, nicht mal null
                    retVal = string.Empty;

                return retVal;
            }
            catch (Exception e)
            {
                // Logs with the key as context, then rethrows with throw; so the original stack
                // trace is kept.
                e.Log(key);
                throw;
            }
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each destination gets its own dummy customer, copies that customer's address fields and
        /// takes Order 1 and 2. Neither destination's TourHashcode is set, and nothing here is
        /// saved.
        /// </summary>
        public static Tour GetDummyTour(Configuration configuration, Database client)
        {
            Tour tour = new Tour() { Name = "Short Tour" };
            TourDestination tourDestination1 = new TourDestination();
            Customer customer1 = Customer.GetDummyCustomer(configuration, client);
            tourDestination1.CustomerHashcode = customer1.Hashcode;
            tourDestination1.Customer = customer1;
            tourDestination1.CustomerCity = customer1.City;
            tourDestination1.CustomerStreet = customer1.Street;
            tourDestination1.CustomerCompany = customer1.Company;
            tourDestination1.CustomerZipcode = customer1.Zipcode;
            tourDestination1.CustomerCountry = customer1.Country;
            tourDestination1.Order = 1;
            tourDestination1.Notice = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua.";

            TourDestination tourDestination2 = new TourDestination();
            Customer customer2 = Customer.GetDummyCustomer(configuration, client);
            tourDestination2.CustomerHashcode = customer2.Hashcode;
            tourDestination2.Customer = customer2;
            tourDestination2.CustomerCity = customer2.City;
            tourDestination2.CustomerStreet = customer2.Street;
            tourDestination2.CustomerCompany = customer2.Company;
            tourDestination2.CustomerZipcode = customer2.Zipcode;
            tourDestination2.CustomerCountry = customer2.Country;
            tourDestination2.Order = 2;
            tourDestination2.Notice = "˙ɐnʇdnloʌ ɯɐıp pǝs 'ʇɐɹǝ ɯɐʎnbılɐ ɐuƃɐɯ ǝɹolop ʇǝ ǝɹoqɐl ʇn ʇunpıʌuı ɹodɯǝʇ poɯɹıǝ ʎɯnuou ɯɐıp pǝs 'ɹʇılǝ ƃuıɔsdıpɐs ɹnʇǝʇǝsuoɔ 'ʇǝɯɐ ʇıs ɹolop ɯnsdı ɯǝɹol";

            // Written to the backing field so the TourDestinations getter returns this list
            // instead of querying DataCollection.
            tour._tourDestinations = new List<TourDestination> { tourDestination1, tourDestination2 };

            return tour;
        }
    }
}
