/*
 * Defines the two value kinds, Regular (0) and Generic (1), as private-constructor singletons.
 * Each has a string code, a numeric code and a translated display name, and can be looked up by
 * code through AllTypes.
 */
using System.Linq;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
    public class PropertyValueType
    {
        public const string REGULAR = "REGULAR";
        public const string GENERIC = "GENERIC";

        /// <summary>
        /// Filled on first access by GetTypes in the order Regular, then Generic.
        /// </summary>
        private static List<PropertyValueType> _types;

        private string _value; 
        private int _numericValue; 
        private string _displayName;

        public static List<PropertyValueType> AllTypes
        {
            get { return _types ?? GetTypes(); }
        }

        public static List<PropertyValueType> GetTypes()
        {
            if (_types == null)
            {
                _types = new List<PropertyValueType>();
                _types.Add(Regular);
                _types.Add(Generic);
            }
            return _types;
        }

        /// <summary>
        /// Returns null for any code other than 0 or 1.
        /// </summary>
        public static PropertyValueType GetType(int numericValue)
        {
            return AllTypes.FirstOrDefault(t => t.NumericValue == numericValue);
        }

        public static PropertyValueType GetType(string value)
        {
            return AllTypes.FirstOrDefault(t => t.Value == value);
        }

        PropertyValueType() { }

        public string Value
        {
            get { return _value; }
        }

        public int NumericValue
        {
            get { return _numericValue; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Display names are translated during type initialization, so Configuration.Instance must
        /// be ready before this type is first used.
        /// </summary>
        public static PropertyValueType Regular = new PropertyValueType
        {
            _value = REGULAR,
            _numericValue = 0,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyValueTypeRegular")
        };

        public static PropertyValueType Generic = new PropertyValueType
        {
            _value = GENERIC,
            _numericValue = 1,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyValueTypeGeneric")
        };
    }
}
