/*
 * Defines five person variations as static instances and keeps a static registry of them.
 * SetupPersonVariations fills the registry, and GetVariations narrows it by the Filter delegates
 * on every call. Both GetVariation overloads scan that filtered list and return null until the
 * variations are registered, or when a filter hides the match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.Core.Models.Enum
{
    public class PersonVariation : ValuedTranslatableEnum, IComparable
    {
        public const string PERSON = "PERSON";
        public const string COMPANY = "COMPANY";
        public const string ADDRESS = "ADDRESS";
        public const string CONTACT = "CONTACT";
        public const string COMPANYADDRESS = "COMPANYADDRESS";

        /// <summary>
        /// A variation stays visible only if every delegate in the invocation list returns true for
        /// it. Each delegate is applied as its own Where stage, because invoking the multicast
        /// delegate would keep only the last result.
        /// </summary>
        public static Func<PersonVariation, bool> Filter;

        protected string _value;
        protected int _numericValue;
        protected string _displayName;

        public static List<PersonVariation> GetVariations()
        {
            // Without filters the registry list itself is returned, so changes made to the result
            // change the registry.
            List<PersonVariation> variations = _types;

            if (Filter != null)
                foreach (var filter in Filter.GetInvocationList())
                    variations = variations.Where((Func<PersonVariation, bool>)filter).ToList();

            return variations;
        }

        /// <summary>
        /// Each call adds all five variations again. Duplicates are kept, and lookups return the
        /// first copy.
        /// </summary>
        public static void SetupPersonVariations()
        {
            RegisterPersonVariation(Person);
            RegisterPersonVariation(Company);
            RegisterPersonVariation(Address);
            RegisterPersonVariation(Contact);
            RegisterPersonVariation(CompanyAddress);
        }

        public static PersonVariation GetVariation(int numericValue)
        {
            PersonVariation result = null;

            foreach (PersonVariation value in GetVariations())
            {
                if (value.NumericValue == numericValue)
                {
                    result = value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Case-sensitive ordinal match on Value: "COMPANY" finds Company, but "Company" returns
        /// null.
        /// </summary>
        public static PersonVariation GetVariation(string value)
        {
            PersonVariation result = null;

            foreach (PersonVariation variation in GetVariations())
            {
                if (variation.Value == value)
                {
                    result = variation;
                    break;
                }
            }

            return result;
        }

        public PersonVariation() { }
        public PersonVariation(string value, int numericValue, string displayName)
        {
            _value = value;
            _numericValue = numericValue;
            _displayName = displayName;
        }

        /// <summary>
        /// These read the fields declared in this class. Only the static instances' initializers
        /// and the three-argument constructor fill those fields.
        /// </summary>
        public string Value => _value;
        public int NumericValue => _numericValue;
        public string DisplayName => _displayName;

        public static PersonVariation Person = new PersonVariation { _value = PERSON, _displayName = CurrentTranslator.GetTranslation("Person"), _numericValue = 0 };
        public static PersonVariation Company = new PersonVariation { _value = COMPANY, _displayName = CurrentTranslator.GetTranslation("Company"), _numericValue = 1 };
        public static PersonVariation Address = new PersonVariation { _value = ADDRESS, _displayName = CurrentTranslator.GetTranslation("Address"), _numericValue = 2 };
        public static PersonVariation Contact = new PersonVariation { _value = CONTACT, _displayName = CurrentTranslator.GetTranslation("Contact"), _numericValue = 3 };
        public static PersonVariation CompanyAddress = new PersonVariation { _value = COMPANYADDRESS, _displayName = CurrentTranslator.GetTranslation("CompanyAddress"), _numericValue = 4 };

        /// <summary>
        /// Declared after the instances, so it is still null while their initializers run.
        /// Registration must happen from a method.
        /// </summary>
        private static List<PersonVariation> _types = new List<PersonVariation>();

        public static void RegisterPersonVariation(PersonVariation variation)
        {
            _types.Add(variation);
        }
        public static void UnregisterPersonVariation(PersonVariation variation)
        {
            _types.Remove(variation);
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public int CompareTo(object obj)
        {
            // The argument is cast directly, so an object of another type throws
            // InvalidCastException and null throws NullReferenceException. string.Compare is
            // culture-sensitive and orders a null DisplayName before any text.
            var v = (PersonVariation) obj;
            return string.Compare(DisplayName, v.DisplayName);
        }
    }
}
