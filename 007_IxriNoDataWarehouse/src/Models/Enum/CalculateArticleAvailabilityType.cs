/*
 * Holds the article availability options as static instances, each with a string code, a number
 * and a translated name, plus a registry list that only the setup method fills. Lookups by number
 * or by code go through GetTypes, which narrows the registry by every handler attached to Filter.
 * An option is therefore found only if it was registered and passes all filters.
 * SetupCalculateArticleAvailabilityTypes must run before any lookup; until then GetTypes returns
 * an empty list and every GetType call returns null.
 */
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class CalculateArticleAvailabilityType : TranslatableEnum
    {
        public static Func<CalculateArticleAvailabilityType, bool> Filter;

        /// <summary>
        /// DisplayName is read from the translation collection once, when the class's statics
        /// initialize. Configuration.Instance and its TranslationCollection must therefore be
        /// available by then, and a later change of language does not update these names.
        /// </summary>
        public static CalculateArticleAvailabilityType Undefined = new CalculateArticleAvailabilityType() { _value = "UNDEFINED", NumericValue = 0, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined") };
        public static CalculateArticleAvailabilityType None = new CalculateArticleAvailabilityType() { _value = "NONE", NumericValue = 1, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("CalculateArticleAvailabilityTypeNone") };
        public static CalculateArticleAvailabilityType Offer = new CalculateArticleAvailabilityType() { _value = "OFFER", NumericValue = 2, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("CalculateArticleAvailabilityTypeOffer") };
        public static CalculateArticleAvailabilityType Confirmation = new CalculateArticleAvailabilityType() { _value = "CONFIRMATION", NumericValue = 3, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("CalculateArticleAvailabilityTypeConfirmation") };
        public static CalculateArticleAvailabilityType OfferAndConfirmation = new CalculateArticleAvailabilityType() { _value = "OFFERANDCONFIRMATION", NumericValue = 4, DisplayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("CalculateArticleAvailabilityTypeOfferAndConfirmation") };

        
        /// <summary>
        /// Registry filled by Register, which accepts duplicates, so running the setup twice lists
        /// each option twice.
        /// </summary>
        private static List<CalculateArticleAvailabilityType> _types = new List<CalculateArticleAvailabilityType>();

        public static void SetupCalculateArticleAvailabilityTypes()
        {
            // Undefined is not registered, so GetTypes leaves it out and both GetType(0) and
            // GetType("UNDEFINED") return null.
            Register(CalculateArticleAvailabilityType.None);
            Register(CalculateArticleAvailabilityType.Offer);
            Register(CalculateArticleAvailabilityType.Confirmation);
            Register(CalculateArticleAvailabilityType.OfferAndConfirmation);
        }

        public static List<CalculateArticleAvailabilityType> GetTypes()
        {
            // With no filter this is the registry list itself, not a copy, so a caller that
            // changes the returned list changes the registry.
            var list = _types;

            if (Filter != null)
            {
                // Each handler of the multicast delegate is applied in turn, so an option must
                // pass all of them. For example, with Filter = t => t.NumericValue != 1 and a
                // second handler t => t.NumericValue != 4, the result is Offer and Confirmation.
                foreach (var d in Filter.GetInvocationList())
                {
                    list = list.Where((System.Func<CalculateArticleAvailabilityType, bool>)d).ToList();
                }
            }

            return list;
        }

        private string _value;

        #region constructors
        public CalculateArticleAvailabilityType() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="numericValue"></param>
        /// <param name="displayName"></param>
        public CalculateArticleAvailabilityType(string value, int numericValue, string displayName)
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
        public static CalculateArticleAvailabilityType GetType(int numericValue)
        {
            CalculateArticleAvailabilityType type = null;
            List<CalculateArticleAvailabilityType> types = GetTypes();

            for (int i = 0; i < types.Count; i++)
            {
                // Returns the first match in registry order. With the standard setup, a number
                // outside 1 to 4, or one removed by Filter, gives null.
                if (types[i].NumericValue == numericValue)
                {
                    type = types[i];
                    break;
                }
            }

            return type;
        }

        public static CalculateArticleAvailabilityType GetType(string value)
        {
            CalculateArticleAvailabilityType type = null;
            List<CalculateArticleAvailabilityType> types = GetTypes();

            for (int i = 0; i < types.Count; i++)
            {
                // The string comparison is exact and case-sensitive, so "OFFER" finds Offer while
                // "offer" finds nothing.
                if (types[i].Value == value)
                {
                    type = types[i];
                    break;
                }
            }

            return type;
        }

        /// <summary>
        /// Register a static object in the Collection
        /// </summary>
        /// <param name="type">the new static object</param>
        public static void Register(CalculateArticleAvailabilityType type)
        {
            _types.Add(type);
        }

        /// <summary>
        /// Unregister the static object
        /// </summary>
        /// <param name="type"></param>
        public static void Unregister(CalculateArticleAvailabilityType type)
        {
            // List.Remove drops only the first occurrence, so a type that was registered twice
            // stays listed once.
            _types.Remove(type);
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
        /// <returns>the value</returns>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
