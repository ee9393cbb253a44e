using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Import
{
    /// <summary>
    /// Describes a target property that an import column can be mapped to.
    /// </summary>
    public class ImportableProperty
    {
        private string _genericProperty;

        /// <summary>
        /// Schlüssel zum finden des vorhandenen Datensatzes.
        /// </summary>
        public bool IsIdentifier { get; set; }

        public List<string> IdentifierGroups { get; set; }

        /// <summary>
        /// The Predicat, used to calucalte if a existing value is found for that Import
        /// </summary>
        public Func<IImportable, string, bool> IdentifierPredicate { get; set; }

        public bool IsRequired { get; set; }
        public bool IsRequiredInGroup { get; set; }
        public string Property { get; set; }
        public string PropertyGroup { get; set; }

        /// <summary>
        /// Ein von Benutzter lesbarer Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Format nach dem anschließend die Daten in die Tabelle geschrieben werden sollen.
        /// </summary>
        public ImportConversionType ConversionType { get; set; }

        public bool IsConvertableToGenericProperty { get; set; }
        public PropertyType PropertyType { get; set; }

        public string GenericProperty
        {
            // Falls back to Property when no generic name is set, null or empty alike.
            get
            {
                var result = Property;
                if (!string.IsNullOrEmpty(_genericProperty))
                    result = _genericProperty;

                return result;
            }
            set { _genericProperty = value; }
        }

        public override string ToString()
        {
            if (IsRequired)
            {
                // The asterisk marks a required field in lists.
                return Name + " *";
            }

            return Name;
        }
    }
}
