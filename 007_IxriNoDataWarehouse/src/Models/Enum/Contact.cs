/*
 * Defines the contact channels as static instances, each with a string code, a number and a
 * translated name, and finds them by number or by code in
 * StaticTranslatableEnumCollection<Contact>. Nothing here registers these static instances, so the
 * lookups return only Contacts that were passed to that collection's RegisterObject. Sorting
 * compares translated names.
 */
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class Contact : TranslatableEnum, IComparable
    {
        public static Func<Contact, bool> Filter;

        /// <summary>
        /// Display names are translated once, while the statics initialize, so the translation
        /// collection must already be loaded at that point.
        /// </summary>
        public static Contact Undefined = new Contact() { _value = "UNDEFINED", NumericValue = 0, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined") };
        public static Contact Email = new Contact() { _value = "EMAIL", NumericValue = 1, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ByEmail") };
        public static Contact Phone = new Contact() { _value = "PHONE", NumericValue = 2, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("ByPhone") };

        private string _value;

        #region constructors
        public Contact() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="numericValue"></param>
        /// <param name="displayName"></param>
        public Contact(string value, int numericValue, string displayName)
        {
            _value = value;

            NumericValue = numericValue;
            DisplayName = displayName;
        }
        #endregion constructors

        /// <summary>
        /// returns the static object with the given value
        /// </summary>
        /// <param name="numericValue">the numeric value of the static object</param>
        /// <returns>the static object or null</returns>
        public static Contact GetContact(int numericValue)
        {
            Contact type = null;
            // GetObjects(null) returns a copy of the registered list with nothing excluded. The
            // first match wins, and a number with no registered match gives null.
            List<Contact> types = StaticTranslatableEnumCollection<Contact>.GetObjects(null);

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

        public static Contact GetType(string value)
        {
            Contact type = null;
            List<Contact> types = StaticTranslatableEnumCollection<Contact>.GetObjects(null);

            for (int i = 0; i < types.Count; i++)
            {
                // This is an exact, case-sensitive match on the code: "EMAIL" matches, but "Email"
                // does not.
                if (types[i].Value == value)
                {
                    type = types[i];
                    break;
                }
            }

            return type;
        }

        /// <summary>
        /// text value
        /// </summary>
        public string Value
        {
            get { return _value; }
        }


        /// <summary>
        /// for display purposes
        /// </summary>
        /// <returns>the displayname</returns>
        public override string ToString()
        {
            return DisplayName;
        }


        /// <summary>
        /// Replaces the base CompareTo for callers that go through IComparable. A non-Contact
        /// argument throws InvalidCastException instead of comparing as equal, and names are
        /// compared by the current culture.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            Contact type = (Contact)obj;
            return string.Compare(this.DisplayName, type.DisplayName);
        }
    }
}
