/*
 * One stop of a tour, stored in "tourDestinations" and linked to its tour by TourHashcode and to a
 * customer by CustomerHashcode. It keeps its own copy of the customer's street, city, zipcode,
 * company and country ISO code, plus an Order position, a Notice and a DateAccepted flag. The
 * Customer object itself is not stored; it is loaded on first use through
 * DataCollection.CurrentInstance. For export, GetProperty returns values by key, and
 * GetUniqueListStringProperty merges one key's values across many exportables into a single
 * comma-separated string.
 */
using DatabaseApi;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Linq;
using System.Collections.Generic;
using SqlCommand = Microsoft.Data.Sqlite.SqliteCommand;
using SqlConnection = Microsoft.Data.Sqlite.SqliteConnection;
using SqlTransaction = Microsoft.Data.Sqlite.SqliteTransaction;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [IxriNo.Core.Storing.Attributes.StorableClass(
        TableName = "tourDestinations")]
    public class TourDestination : StorableBase, IExportable
    {
        string _customerHashcode;
        private Customer _customer;
        string _tourHashcode;
        string _customerStreet;
        string _customerCity;
        Country _customerCountry;
        string _customerCountryIsoCode;
        string _customerZipcode;
        string _customerCompany;
        int _order;
        string _notice;
        bool _dateAccepted;
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string CustomerHashcode { get => _customerHashcode; set => SetPropertyField(ref _customerHashcode, value); }
        /// <summary>
        /// Only CustomerHashcode is persisted. The getter loads the customer from it once and
        /// caches the result. The setter replaces the cache without touching CustomerHashcode or
        /// going through SetPropertyField, so callers set both, as GetDummyTour does.
        /// </summary>
        public Customer Customer
        {
            get
            {
                if (_customer == null)
                {
                    return _customer = DataCollection.CurrentInstance.GetPersonCustomer(CustomerHashcode);
                }
                else
                    return _customer;
            }
            set
            {
                _customer = value;
            }
        }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string TourHashcode { get => _tourHashcode; set => SetPropertyField(ref _tourHashcode, value); }

        /// <summary>
        /// Built from the stored copies, not from Customer. Empty parts leave gaps, so with no data
        /// the result is ", , ".
        /// </summary>
        public string CustomerAddress => $"{CustomerStreet}, {CustomerCity}, {CustomerCountry}";

        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string CustomerStreet { get => _customerStreet; set => SetPropertyField(ref _customerStreet, value); }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string CustomerCity { get => _customerCity; set => SetPropertyField(ref _customerCity, value); }
        /// <summary>
        /// Resolved from CustomerCountryIsoCode on every read, so the stored ISO code decides what
        /// this returns.
        /// </summary>
        public Country CustomerCountry
        {
            get => Country.GetCountry(CustomerCountryIsoCode);
            set => SetPropertyField(ref _customerCountry, value);
        }

        /// <summary>
        /// The persisted form of the customer's country.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string CustomerCountryIsoCode
        {
            get => _customerCountryIsoCode;
            set => SetPropertyField(ref _customerCountryIsoCode, value);
        }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string CustomerZipcode { get => _customerZipcode; set => SetPropertyField(ref _customerZipcode, value); }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string CustomerCompany { get => _customerCompany; set => SetPropertyField(ref _customerCompany, value); }
        /// <summary>
        /// Tour.GetProperty sorts destinations by this value for export.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public int Order { get => _order; set => SetPropertyField(ref _order, value); }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public string Notice { get => _notice; set => SetPropertyField(ref _notice, value); }
        [IxriNo.Core.Storing.Attributes.StorableProperty]
        public bool DateAccepted { get => _dateAccepted; set => SetPropertyField(ref _dateAccepted, value); }

        public string ExportName => DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TourDestination");

        /// <summary>
        /// Reading Customer here can trigger the lazy load, and the call fails if no customer is
        /// found.
        /// </summary>
        public override string ToString()
        {
            return this.Customer.Name;
        }

        /// <summary>
        /// Recognised keys are Customer, CustomerAddress, Order (returned as a boxed int) and
        /// Notice, matched case-sensitively. Any other key returns an empty string.
        /// </summary>
        public object GetProperty(string key)
        {
            try
            {
                object retVal = null;
                if (string.Compare(key, "Customer") == 0)
                    retVal = Customer;
                else if (string.Compare(key, "CustomerAddress") == 0)
                    retVal = CustomerAddress;
                else if (string.Compare(key, "Order") == 0)
                    retVal = Order;
                else if (string.Compare(key, "Notice") == 0)
                    retVal = Notice;

                if (retVal is bool)
                    retVal = (bool)retVal ? "✓" : "✗";

                if (retVal == null)//diese Objekte sollen nicht exportiert werden, nicht mal null
                    retVal = string.Empty;

                return retVal;
            }
            catch (Exception e)
            {
                e.Log(key);
                throw;
            }
        }

        /// <summary>
        /// Calls GetProperty(key) on each exportable and keeps the non-empty strings in first-seen
        /// order, dropping exact duplicates. Example: values "A", "", "A", "B" give "A, B". For
        /// Tour and TourDestination, GetProperty replaces null with an empty string, so ToString
        /// has a value to work on.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            string retVal = default;
            try
            {

                List<string> values = new List<string>();
                foreach (IExportable exportable in exportables)
                {
                    string value = exportable.GetProperty(key).ToString();
                    if (value.GetType() == typeof(string) && !string.IsNullOrEmpty(value.ToString()) && !values.Contains(value))
                        values.Add(value);
                }
                // When nothing was collected, retVal stays null and is turned into an empty string
                // below.
                if (values.Count > 0)
                    retVal = string.Join(", ", values);

                if (retVal == null)
                    return string.Empty;
            }
            catch (Exception e)
            {
                // Unlike GetProperty, which logs the key, this logs the instance as context before
                // rethrowing.
                e.Log(this);
                throw;
            }
            return retVal;
        }
    }
}
