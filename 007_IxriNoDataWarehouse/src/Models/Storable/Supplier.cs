/*
 * Defines a supplier as a Person whose type is fixed to Supplier when it is constructed. Its
 * export name comes from the shared translation collection, and it imports the same properties as
 * Person. It also has a factory that fills a sample supplier with fixed placeholder values.
 */
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using System;
using System.Collections.Generic;
using DatabaseApi.Adapter;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class Supplier : Person, IExportable, IImportable
    {
        /// <summary>
        /// Runs the Person constructor first, then sets PersonType, so every supplier built here is
        /// tagged as a supplier whatever the base assigns.
        /// </summary>
        public Supplier() : base()
        {
            this.PersonType = PersonType.Supplier;
        }

        /// <summary>
        /// Hides rather than overrides the base member, so code holding a Person-typed reference
        /// reads the base value instead.
        /// </summary>
        public new string ExportName
        {
            get
            {
                // Uses the configuration held statically on Person, not anything stored on this
                // instance.
                return Person.Configuration.TranslationCollection.GetTranslation("Supplier");
            }
        }

        /// <summary>
        /// Static members cannot be overridden, so this hides Person's list and hands it back
        /// unchanged.
        /// </summary>
        public static new List<ImportableProperty> ImportableProperties
        {
            get
            {
                return Person.ImportableProperties;
            }
        }

        /// <summary>
        /// Country is resolved by code through Country.GetCountry, while salutation, title and
        /// group are new objects holding only a name.
        /// </summary>
        public static Supplier GetDummySupplier(Configuration configuration, Database client)
        {
            var supplier = new Supplier
            {
                Company = "EFS Shipping",
                Name2 = "",
                Street = "Wall Street 4",
                Zipcode = "33166",
                City = "Berlin",
                Country = Country.GetCountry("DE"),
                Gender = new Salutation { Name = "Dolor" },
                Title = new Title { Name = "Prof." },
                Firstname = "Henry",
                Lastname = "Jones",
                Tel = "0123 4567890",
                Tel2 = "0123 4567890",
                Mobile = "0123 4567890",
                PhoneIsBlocked = false,
                Fax = "0123 4567890",
                Email = "hj@example.com",
                WebAddress = "www.example.com",
                CustomerNumber = "1234",
                PersonGroup = new PersonGroup { Name = "Lorem" },
                Addition = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                Addition2 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                Addition3 = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                CustomerSince = new DateTime(2011, 5, 23),
                Birthday = new DateTime(1963, 8, 11),
                AdvertisingAllowed = false,
                Details = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut",
                Block = false
            };

            // Each call builds a new Supplier instance.
            return supplier;
        }
    }
}
