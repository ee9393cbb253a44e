/*
 * Models a postal code entry persisted to the "zipcode" table, holding a code, a location name and
 * references to a county and an assignment. Storable properties write through SetPropertyField,
 * and creation, change and deletion columns are remapped through re-declared base properties. For
 * export, values are read by reflection from a named property. For import, a translated list of
 * importable properties is built and values are applied by key through SetProperty.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
	[StorableClass(TableName = "zipcode", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class ZipCode : StorableBase, ICloneable<ZipCode>, IExportable,IImportable
    {
		#region Columns

		#endregion

		#region Properties

		private string _location;

		private string _code;

		private County _county;

		private Assignment _assignment;
		/// <summary>
		/// The location is stored in the Name column.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Name")]
		public string Location
        {
            get
            {
				return _location;
            }
            set
			{
				SetPropertyField(ref _location, value, nameof(Location));
			}
        }

        [StorableProperty]
        public string Code
        {
            get
            {
				return _code;
            }
            set
			{
				SetPropertyField(ref _code, value, nameof(Code));
			}
        }

		/// <summary>
		/// For example, Code "12345" and Location "Town" give "12345 - Town". A null part prints as
		/// empty text.
		/// </summary>
		public string CodeLocation
		{
			get
			{
				return string.Format("{0} - {1}", this.Code, this.Location);
			}
		}

		[StorableProperty]
        public County County
        {
            get
            {
				return _county;
            }
            set
			{
				SetPropertyField(ref _county, value, nameof(County));
			}
        }

        [StorableProperty]
        public Assignment Assignment
        {
            get
            {
				return _assignment;
            }
            set
			{
				SetPropertyField(ref _assignment, value, nameof(Assignment));
			}
        }

		[StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }
        
		[StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Copies the four data values onto an existing instance. Hashcode, dates and the deleted
        /// flag of the target are left unchanged.
        /// </summary>
        public void Clone(ref ZipCode zipCode)
		{
			zipCode.Location = this.Location;
			zipCode.Code = this.Code;
			zipCode.County = this.County;
			zipCode.Assignment = this.Assignment;
		}
		#endregion

		#region Overrides

		public override string ToString()
		{
			return this.Location;
		}
		#endregion
		#region Static methods
		/// <summary>
		/// Builds an unsaved placeholder whose location and code text come from the given
		/// configuration's translations.
		/// </summary>
		public static ZipCode GetDummyZipCode(Configuration configuration, DatabaseApi.Adapter.Database client)
		{
			return new ZipCode()
			{
				Location = configuration.TranslationCollection.GetTranslation("DummyZipCodeName"),
				Code = configuration.TranslationCollection.GetTranslation("DummyZipCodeCode")
			};
		}

		#endregion
        #region IExportable

		public string ExportName { get => "ZipCode"; }

		public object GetProperty(string key)
		{
			object propertyValue = null;

			try
			{
				// Looks up a public property by exact, case-sensitive name, but may invoke a
				// non-public getter. The flags passed to Invoke do not widen the lookup. An
				// unknown key yields a null PropertyInfo, and the following call then throws.
				propertyValue = this.GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, null, null);
			}
			catch(Exception ex)
			{
				ex.Log(this);
				// Logs and rethrows, so an export stops on a bad key instead of receiving a null
				// value.
				throw;
			}

			return propertyValue;
		}

		public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
		{
			return String.Empty;
		}
        #endregion
        #region IImportable

		private static List<ImportableProperty> _importableProperties;
		/// <summary>
		/// Builds a new list on every read and overwrites the static field, so the display names
		/// follow the configuration's language at call time. Hashcode is marked as the identifier.
		/// County and Assignment use their own conversion types instead of plain strings.
		/// </summary>
		public static List<ImportableProperty> ImportableProperties
		{
			get
			{
				_importableProperties = new List<ImportableProperty>();
				_importableProperties.Add(new ImportableProperty { IsIdentifier = true, Property = "Hashcode", Name = Config.Configuration.Instance.TranslationCollection.GetTranslation("Hashcode"), ConversionType = ImportConversionType.String });
				_importableProperties.Add(new ImportableProperty { Property = "Location", Name = Config.Configuration.Instance.TranslationCollection.GetTranslation("Location"), ConversionType = ImportConversionType.String });
				_importableProperties.Add(new ImportableProperty { Property = "Code", Name = Config.Configuration.Instance.TranslationCollection.GetTranslation("ZipCode"), ConversionType = ImportConversionType.String });
				_importableProperties.Add(new ImportableProperty { Property = "County", Name = Config.Configuration.Instance.TranslationCollection.GetTranslation("County"), ConversionType = ImportConversionType.County });
				_importableProperties.Add(new ImportableProperty { Property = "Assignment", Name = Config.Configuration.Instance.TranslationCollection.GetTranslation("Assignment"), ConversionType = ImportConversionType.Assignment });
				return _importableProperties;
			}
		}

		/// <summary>
		/// Keys match case-insensitively. Only these four keys change anything, and any other key,
		/// including Hashcode, is ignored.
		/// </summary>
		public void SetProperty(string key, object value)
		{
			if(String.Compare(key,"Location",true)==0)
            {
				Location = Convert.ToString(value);
            }
			else if (String.Compare(key, "Code", true) == 0)
			{
				Code = Convert.ToString(value);
			}
			else if (String.Compare(key, "County", true) == 0)
			{
				// `as` turns a value of the wrong type into null, which clears the reference
				// instead of throwing.
				County = value as County;
			}
			else if (String.Compare(key, "Assignment", true) == 0)
			{
				Assignment = value as Assignment;
			}
        }
        #endregion
    }
}
