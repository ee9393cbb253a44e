/*
 * Models the letter and email newsletter kinds as a static list built once, with display names
 * taken from the configuration's translations. GetTypes fills the list on its first call. Both
 * GetType overloads search that list, one by numeric value and one by string code, and return null
 * when nothing matches. Only the class itself can create instances, and they print and sort by
 * their translated display name.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class NewsletterType : IComparable
    {
        public const string EMAIL = "EMAIL";
        public const string LETTER = "LETTER";

        /// <summary>
        /// Stays null until the first GetTypes call. After that, the same list is returned whatever
        /// configuration is passed.
        /// </summary>
        static List<NewsletterType> _types;

        string _value;
        int _numericValue;
        string _displayName;

        /// <summary>
        /// Display names are translated only with the configuration given on the first call. The
        /// returned list is the shared cache, so adding or removing entries changes it for every
        /// caller.
        /// </summary>
        public static List<NewsletterType> GetTypes(Configuration configuration)
        {
            if (_types == null)
            {
                _types = new List<NewsletterType>();
                _types.Add(new NewsletterType
                {
                    _value = LETTER,
                    _numericValue = 1,
                    _displayName = configuration.TranslationCollection.GetTranslation("Letter")
                });
                _types.Add(new NewsletterType
                {
                    _value = EMAIL,
                    _numericValue = 2,
                    _displayName = configuration.TranslationCollection.GetTranslation("Email")
                });
            }
            return _types;
        }

        /// <summary>
        /// For example, 1 returns the LETTER entry, 2 returns the EMAIL entry, and 0 returns null.
        /// </summary>
        public static NewsletterType GetType(Configuration configuration, int numericValue)
        {
            NewsletterType type = null;
            var types = GetTypes(configuration);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Compares Value with ordinal, case-sensitive string equality, so "EMAIL" finds the email
        /// entry but "email" returns null.
        /// </summary>
        public static NewsletterType GetType(Configuration configuration, string value)
        {
            NewsletterType type = null;
            var types = GetTypes(configuration);
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    type = types[i];
                    break;
                }
            }
            return type;
        }

        NewsletterType() { }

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
        /// Orders by DisplayName using current-culture string comparison. Passing an object of
        /// another type throws InvalidCastException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var other = (NewsletterType)obj;
            return string.Compare(DisplayName, other.DisplayName);
        }
    }
}
