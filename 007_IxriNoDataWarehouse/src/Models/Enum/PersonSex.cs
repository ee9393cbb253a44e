/*
 * Defines the three fixed sex values Undefined, Female and Male as singleton instances, each
 * pairing a string code, a number and a display name translated through Configuration.Instance
 * when the type is first touched, so that configuration must be loaded before then. Callers find
 * an instance by its number or by its code through the GetType overloads, which scan the list from
 * GetTypes and give null when nothing matches.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PersonSex : TranslatableEnum, IComparable
    {
        public const string UNDEFINED = "UNDEFINED";
        public static PersonSex Undefined = new PersonSex { Value = PersonSex.UNDEFINED, NumericValue = 0, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Undefined") };
        public const string FEMALE = "FEMALE";
        public static PersonSex Female = new PersonSex { Value = PersonSex.FEMALE, NumericValue = 1, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Female") };
        public const string MALE = "MALE";
        public static PersonSex Male = new PersonSex { Value = PersonSex.MALE, NumericValue = 2, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Male") };

        private string _value;

        public static List<PersonSex> GetTypes(Configuration configuration)
        {
            return StaticTranslatableEnumCollection<PersonSex>.GetObjects();             
        }

        /// <summary>
        /// Linear scan that returns the first entry whose NumericValue equals the argument; for
        /// example 2 yields Male and 5 yields null.
        /// </summary>
        public static PersonSex GetType(Configuration configuration, int numericValue)
        {
            PersonSex result = null;
            List<PersonSex> list = GetTypes(configuration);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].NumericValue == numericValue)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        public static PersonSex GetType(Configuration configuration, string value)
        {
            PersonSex result = null;
            List<PersonSex> list = GetTypes(configuration);
            for (int i = 0; i < list.Count; i++)
            {
                // Matches the code ignoring case under the invariant culture, so "female" and
                // "FEMALE" both yield Female, while an unknown code or null yields null.
                if (string.Equals(list[i].Value, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        private PersonSex()
        {
        }

        public string Value { get => _value; set => _value = value; }

        /// <summary>
        /// Orders by translated display name with culture-sensitive string.Compare, not by
        /// NumericValue; an argument that is not a PersonSex fails the cast.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            PersonSex right = (PersonSex)obj;
            return string.Compare(DisplayName, right.DisplayName);
        }
    }
}
