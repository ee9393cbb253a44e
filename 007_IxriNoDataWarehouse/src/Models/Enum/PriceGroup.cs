/*
 * Provides five price groups as shared static instances whose display names are read from the
 * configuration's translations when the type is first initialised, so Configuration.Instance must
 * be ready before any member is touched. GetGroups builds the list once and caches it in a static
 * field. Both GetGroup overloads search that cached list linearly and return null when nothing
 * matches.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PriceGroup : TranslatableEnum
    {
        /// <summary>
        /// Filled on the first GetGroups call and returned by reference after that, so every caller
        /// shares the same list object.
        /// </summary>
        private static List<PriceGroup> _types;
        private string _value;

        public const string PRICEGROUP1 = "PRICEGROUP1";
        public const string PRICEGROUP2 = "PRICEGROUP2";
        public const string PRICEGROUP3 = "PRICEGROUP3";
        public const string PRICEGROUP4 = "PRICEGROUP4";
        public const string PRICEGROUP5 = "PRICEGROUP5";

        private PriceGroup()
        {
        }

        /// <summary>
        /// Numeric values start at 0 while the names start at 1: PriceGroup1 is 0 and PriceGroup5
        /// is 4.
        /// </summary>
        public static PriceGroup PriceGroup1 = new()
        {
            _value = PRICEGROUP1,
            NumericValue = 0,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PriceGroup1")
        };

        public static PriceGroup PriceGroup2 = new()
        {
            _value = PRICEGROUP2,
            NumericValue = 1,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PriceGroup2")
        };

        public static PriceGroup PriceGroup3 = new()
        {
            _value = PRICEGROUP3,
            NumericValue = 2,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PriceGroup3")
        };

        public static PriceGroup PriceGroup4 = new()
        {
            _value = PRICEGROUP4,
            NumericValue = 3,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PriceGroup4")
        };

        public static PriceGroup PriceGroup5 = new()
        {
            _value = PRICEGROUP5,
            NumericValue = 4,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PriceGroup5")
        };

        /// <summary>
        /// Adds the instances in group order, so index i holds the group whose NumericValue is i.
        /// </summary>
        public static List<PriceGroup> GetGroups()
        {
            if (_types == null)
            {
                _types = new List<PriceGroup>();
                _types.Add(PriceGroup1);
                _types.Add(PriceGroup2);
                _types.Add(PriceGroup3);
                _types.Add(PriceGroup4);
                _types.Add(PriceGroup5);
            }

            return _types;
        }

        /// <summary>
        /// Example: 2 returns PriceGroup3, and 5 returns null because the numbers run from 0 to 4.
        /// </summary>
        public static PriceGroup GetGroup(int numericValue)
        {
            PriceGroup ret = null;

            var groups = GetGroups();

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].NumericValue == numericValue)
                {
                    ret = groups[i];
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Compares against Value exactly, so "PRICEGROUP2" finds PriceGroup2. "PriceGroup2", the
        /// translation key, finds nothing and returns null.
        /// </summary>
        public static PriceGroup GetGroup(string value)
        {
            PriceGroup ret = null;

            var groups = GetGroups();

            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].Value == value)
                {
                    ret = groups[i];
                    break;
                }
            }

            return ret;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
