/*
 * Defines the five person categories as static PersonType instances, each with a string key, a
 * numeric key and a translation key. The private constructor keeps code outside this class from
 * creating more instances.
 */
using IxriNo.Core.Interfaces;

namespace IxriNo.Core.Models.Enum
{
    public class PersonType : ValuedTranslatableEnum
    {
        public const string AGENT = "AGENT";
        public const string UNDEFINED = "UNDEFINED";
        public const string CUSTOMER = "CUSTOMER";
        public const string SUPPLIER = "SUPPLIER";
        public const string CREW = "CREW";

        private string _value;
        private PersonType() { }

        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// User carries the AGENT key and the only negative number, -1.
        /// </summary>
        public static PersonType User = new PersonType { _value = AGENT, NumericValue = -1, TranslationKey = "User" };
        public static PersonType Undefined = new PersonType { _value = UNDEFINED, NumericValue = 0, TranslationKey = "Undefined" };
        public static PersonType Customer = new PersonType { _value = CUSTOMER, NumericValue = 1, TranslationKey = "Customer" };
        public static PersonType Supplier = new PersonType { _value = SUPPLIER, NumericValue = 2, TranslationKey = "Supplier" };
        public static PersonType Crew = new PersonType { _value = CREW, NumericValue = 3, TranslationKey = "Crew" };

        /// <summary>
        /// DisplayName comes from the base class, since the instances here set only TranslationKey.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
