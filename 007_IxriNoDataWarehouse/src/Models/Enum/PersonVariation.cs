/*
 * Defines five person-related variations as shared translatable enum instances and offers lookups
 * that an externally set Filter can narrow. GetVariations fetches the full set from
 * StaticTranslatableEnumCollection, applies each predicate subscribed to Filter in turn and stores
 * the result in a static field. The lookup by code string goes through that filtered list. The
 * lookup by number asks the collection directly, so Filter does not apply to it.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PersonVariation : TranslatableEnum, System.IComparable
    {
        public const string PERSON = "PERSON";
        public const string COMPANY = "COMPANY";
        public const string ADDRESS = "ADDRESS";
        public const string CONTACT = "CONTACT";
        public const string COMPANYADDRESS = "COMPANYADDRESS";

        private string _value;

        /// <summary>
        /// A multicast delegate in which each subscribed predicate is applied separately, so an
        /// item must pass all of them.
        /// </summary>
        public static Func<PersonVariation, bool> Filter;

        public static PersonVariation Person = new PersonVariation()
        {
            _value = PersonVariation.PERSON,
            NumericValue = 0,
            TranslationKey = "Person"
        };

        public static PersonVariation Company = new PersonVariation()
        {
            _value = PersonVariation.COMPANY,
            NumericValue = 1,
            TranslationKey = "Company"
        };

        public static PersonVariation Address = new PersonVariation()
        {
            _value = PersonVariation.ADDRESS,
            NumericValue = 2,
            TranslationKey = "Address"
        };

        public static PersonVariation Contact = new PersonVariation()
        {
            _value = PersonVariation.CONTACT,
            NumericValue = 3,
            TranslationKey = "Contact"
        };

        /// <summary>
        /// Unlike the other four instances, CompanyAddress sets no TranslationKey.
        /// </summary>
        public static PersonVariation CompanyAddress = new PersonVariation()
        {
            _value = PersonVariation.COMPANYADDRESS,
            NumericValue = 4
        };

        public static List<PersonVariation> GetVariations()
        {
            _types = StaticTranslatableEnumCollection<PersonVariation>.GetObjects(null);

            if (Filter != null)
            {
                // Invoking a multicast Func directly would return only the last predicate's
                // result. The loop therefore walks the invocation list so that each predicate
                // narrows the list in turn.
                foreach (Func<PersonVariation, bool> filter in Filter.GetInvocationList())
                {
                    _types = _types.Where(filter).ToList();
                }
            }

            return _types;
        }

        /// <summary>
        /// Reads from the collection by number without applying Filter, so it can return a
        /// variation the filter would exclude.
        /// </summary>
        public static PersonVariation GetVariation(Configuration configuration, int numericValue)
        {
            return StaticTranslatableEnumCollection<PersonVariation>.GetObject(numericValue);
        }

        /// <summary>
        /// Searches the filtered list linearly and returns null when the value is unknown or
        /// filtered out.
        /// </summary>
        public static PersonVariation GetVariation(Configuration configuration, string value)
        {
            PersonVariation variation = null;
            List<PersonVariation> types = GetVariations();

            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    variation = types[i];
                    break;
                }
            }

            return variation;
        }

        public PersonVariation()
        {
        }

        public string Value { get { return _value; } }

        /// <summary>
        /// Static initializers run in textual order, so this list is created after the five
        /// instances above. GetVariations replaces it on every call.
        /// </summary>
        private static List<PersonVariation> _types = new List<PersonVariation>();
    }
}
