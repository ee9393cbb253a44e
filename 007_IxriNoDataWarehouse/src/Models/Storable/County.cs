/*
 * Stores counties, each a named record linked to a Country, in the counties table. The class also
 * describes how county rows are imported. ImportableProperties lists the importable columns with
 * translated headings, and SetProperty writes an incoming value onto the matching member.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "counties",
                   CreatedDateFlag = "DateCreated",
                   ChangedDateFlag = "DateChanged",
                   DeletedFlag = "Deleted")]
    public class County : StorableBaseNamed, IImportable
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public County()
        {
        }

      
        
        private Country _country;
        /// <summary>
        /// Persisted under the Country column name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Country")]
        public Country Country
        {
            get { return _country; }
            set { SetPropertyField<Country>(ref _country, value, "Country"); }
        }
        
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
        
        /// <summary>
        /// Copies Name and the Country reference; both objects then point at the same Country
        /// instance.
        /// </summary>
        public void Clone(ref County clonedObject)
        {
            clonedObject.Name = Name;
            clonedObject.Country = Country;
        }

        #region IImportable

        private static List<ImportableProperty> _importableProperties;

        /// <summary>
        /// The list is rebuilt and the static field replaced on every read, so each call returns a
        /// new list, with headings translated for the configuration current at that moment.
        /// </summary>
        public static List<ImportableProperty> ImportableProperties
        {
            get
            {
                _importableProperties = new List<ImportableProperty>();

                // Hashcode is flagged as the identifier, the column that import uses to match
                // rows.
                _importableProperties.Add(new ImportableProperty()
                {
                    IsIdentifier = true,
                    Property = "Hashcode",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("Hashcode"),                    
                    ConversionType = ImportConversionType.String
                });

                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "Name",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("Name"),                    
                    ConversionType = ImportConversionType.String
                });

                // Uses the Country conversion type, so SetProperty receives a Country object and
                // not text for this column.
                _importableProperties.Add(new ImportableProperty()
                {
                    Property = "Country",
                    Name = Configuration.Instance.TranslationCollection.GetTranslation("Country"),
                    ConversionType = ImportConversionType.Country
                });
                return _importableProperties;
            }
        }

        /// <summary>
        /// Keys are compared without regard to case, so "name" and "NAME" both set Name. Keys other
        /// than Name and Country, including Hashcode, are ignored.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            if (string.Compare(key, "Name", true) == 0)
                Name = Convert.ToString(value);
            if (string.Compare(key, "Country", true) == 0)
            {
                // A value that is not a Country, for example a plain string, yields null and
                // clears the link.
                Country = value as Country;
            }
        }

        #endregion
    }
}
