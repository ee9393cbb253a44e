/*
 * Defines a closed set of person kinds as shared static instances behind a private constructor, so
 * callers pass and compare these objects instead of raw strings. Each instance pairs a string
 * Value with a NumericValue and a translation key. The full list and both lookups go through
 * StaticTranslatableEnumCollection, and instances sort by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PersonType : TranslatableEnum, IComparable
    {
        public const string AGENT = "AGENT";
        public const string UNDEFINED = "UNDEFINED";
        public const string CUSTOMER = "CUSTOMER";
        public const string SUPPLIER = "SUPPLIER";
        public const string CREW = "CREW";

        private string _value;

        private PersonType()
        {
        }

        /// <summary>
        /// User keeps the AGENT string and the only negative number, -1, so GetTypes can leave it
        /// out by default.
        /// </summary>
        public static PersonType User = new()
        {
            _value = AGENT,
            NumericValue = -1,
            TranslationKey = "User"
        };

        public static PersonType Undefined = new()
        {
            _value = UNDEFINED,
            NumericValue = 0,
            TranslationKey = "Undefined"
        };

        public static PersonType Customer = new()
        {
            _value = CUSTOMER,
            NumericValue = 1,
            TranslationKey = "Customer"
        };

        public static PersonType Supplier = new()
        {
            _value = SUPPLIER,
            NumericValue = 2,
            TranslationKey = "Supplier"
        };

        public static PersonType Crew = new()
        {
            _value = CREW,
            NumericValue = 3,
            TranslationKey = "Crew"
        };

        /// <summary>
        /// With the default false, User is filtered out by its AGENT value, so the caller gets
        /// every other type the collection returns.
        /// </summary>
        public static List<PersonType> GetTypes(bool includeUser = false)
        {
            if (includeUser)
                return StaticTranslatableEnumCollection<PersonType>.GetObjects(null);
            else
                return StaticTranslatableEnumCollection<PersonType>.GetObjects(null).Where(p => p.Value != AGENT).ToList();
        }

        public static PersonType GetType(int numericValue)
        {
            return StaticTranslatableEnumCollection<PersonType>.GetObject(numericValue);
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "CUSTOMER" finds Customer, "Customer" finds
        /// nothing, and a miss returns null.
        /// </summary>
        public static PersonType GetType(string value)
        {
            return StaticTranslatableEnumCollection<PersonType>.GetObjects(null).FirstOrDefault(p => p.Value == value);
        }

        public string Value
        {
            get { return _value; }
        }
        /// <summary>
        /// Orders by a culture-aware comparison of display names. obj must be a PersonType: any
        /// other type throws on the cast, and null throws when its DisplayName is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            var a = (PersonType)obj;
            return string.Compare(DisplayName, a.DisplayName);
        }
    }
}
