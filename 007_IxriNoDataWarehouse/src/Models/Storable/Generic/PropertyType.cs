/*
 * Defines a closed set of property kinds as static singleton instances. Each has a string code, a
 * numeric code and a translated display name, and the three Person kinds are also marked
 * Invisible. The constructor is private, so only the instances declared here exist and code can
 * compare kinds by reference, as GetDefaultValue does. AllTypes lists them lazily, and the GetType
 * overloads look one up by numeric or string code. PropertySqlFilter filters the sys_properties
 * PropertyType column on the numeric code, so changing a number breaks matching against stored
 * rows.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
    public class PropertyType
    {
        public const string YES_NO = "YES_NO";
        public const string BOOL = "BOOL";
        public const string TEXT = "TEXT";
        public const string TEXT_AREA = "TEXT_AREA";
        public const string INTEGER = "INTEGER";
        public const string DECIMAL = "DECIMAL";
        public const string PERSON_PERSONGROUP = "PERSON_PERSONGROUP";
        public const string PERSON_COUNTRY = "PERSON_PERSONGROUP";
        public const string PERSON_PRICEGROUP = "PERSON_PRICEGROUP";

        /// <summary>
        /// Built on first use by GetTypes rather than in a static initializer; AllTypes returns the
        /// instances in the order they are added there.
        /// </summary>
        private static List<PropertyType> _types; 

        private string _value; 
        private int _numericValue; 
        private string _displayName;

        public static List<PropertyType> AllTypes
        {
            get { return _types ?? GetTypes(); }
        }

        public static List<PropertyType> GetTypes()
        {
            if (_types == null)
            {
                _types = new List<PropertyType>();
                _types.Add(YesNo);
                _types.Add(Bool);
                _types.Add(Text);
                _types.Add(TextArea);
                _types.Add(Integer);
                _types.Add(Decimal);
                _types.Add(PersonPersonGroup);
                _types.Add(PersonCountry);
                _types.Add(PersonPriceGroup);
            }
            return _types;
        }

        public static PropertyType GetType(int numericValue)
        {
            // Returns null for a code that no instance has, such as 9.
            return AllTypes.FirstOrDefault(t => t.NumericValue == numericValue);
        }

        public static PropertyType GetType(string value)
        {
            // Returns the first instance in AllTypes order whose code matches, or null when none
            // does.
            return AllTypes.FirstOrDefault(t => t.Value == value);
        }

        PropertyType() { }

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

        /// <summary>
        /// Set to true only by PersonPersonGroup, PersonCountry and PersonPriceGroup; all other
        /// instances keep the default false.
        /// </summary>
        public bool Invisible { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Gets the default value of a property type.
        /// </summary>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public static object GetDefaultValue(PropertyType propertyType)
        {

            // Compares by reference against the singletons. Bool and YesNo give a boxed false,
            // Decimal gives 0M and Integer gives a boxed int 0. Text, TextArea, the Person kinds
            // and null give null.
            if (propertyType == PropertyType.Bool)
            {
                return false;
            }

            if (propertyType == PropertyType.YesNo)
            {
                return false;
            }

            if (propertyType == PropertyType.Decimal)
            {
                return 0M;
            }

            if (propertyType == PropertyType.Integer)
            {
                return 0;
            }

            return null;

        }

        #region Instances

        /// <summary>
        /// Each display name is fetched when the type is first initialized. Configuration.Instance
        /// and its TranslationCollection must therefore be ready before any PropertyType member is
        /// touched, because a failing static initializer leaves the type unusable for the rest of
        /// the process.
        /// </summary>
        public static PropertyType YesNo = new PropertyType
        {
            _value = YES_NO,
            _numericValue = 0,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypeYesNo")
        };

        public static PropertyType Bool = new PropertyType
        {
            _value = BOOL,
            _numericValue = 1,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypeBool")
        };

        public static PropertyType Text = new PropertyType
        {
            _value = TEXT,
            _numericValue = 2,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypeText")
        };

        public static PropertyType TextArea = new PropertyType
        {
            _value = TEXT_AREA,
            _numericValue = 3,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypeTextArea")
        };

        public static PropertyType Integer = new PropertyType
        {
            _value = INTEGER,
            _numericValue = 4,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypeInteger")
        };

        public static PropertyType Decimal = new PropertyType
        {
            _value = DECIMAL,
            _numericValue = 5,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypeDecimal")
        };

        public static PropertyType PersonPersonGroup = new PropertyType
        {
            _value = PERSON_PERSONGROUP,
            _numericValue = 6,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypePersonPersonGroup"),
            Invisible = true
        };

        public static PropertyType PersonCountry = new PropertyType
        {
            _value = PERSON_PERSONGROUP,
            _numericValue = 7,
            _displayName =
                Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypePersonCountry"),
            Invisible = true
        };

        public static PropertyType PersonPriceGroup = new PropertyType
        {
            _value = PERSON_PRICEGROUP,
            _numericValue = 8,
            _displayName =
                Configuration.Instance.TranslationCollection.GetTranslation("PropertyTypePersonPriceGroup"),
            Invisible = true
        };
        #endregion
    }
}
