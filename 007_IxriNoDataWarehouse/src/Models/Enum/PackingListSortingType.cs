/*
 * Defines the packing list sort options as a closed set of five instances, each with a string
 * code, a NumericValue from 0 to 4, a translation key, and display names read from
 * Configuration.Instance.TranslationCollection during type initialization. GetTypes lazily fills a
 * shared list that both GetType overloads scan, and they return null on no match.
 * DisplayNameTranslated chooses between the stored DisplayName and a fresh lookup for the current
 * UI language, and ToString shows that result, while CompareTo sorts by the stored DisplayName.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;
    using System.Collections.Generic;

    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;

    public class PackingListSortingType : IComparable
    {
        public const string DEFAULT = "DEFAULT";
        public const string TRADE = "TRADE";
        public const string WAREHOUSESTORAGEPLACE = "WAREHOUSESTORAGEPLACE";
        public const string ARTICLEGROUP = "ARTICLEGROUP";
        public const string SUBGROUP = "SUBGROUP";

        /// <summary>
        /// Shared cache filled on the first GetTypes call; it stays null until then, by which time
        /// all static instances are already initialized.
        /// </summary>
        private static List<PackingListSortingType> _types;

        public static List<PackingListSortingType> GetTypes()
        {
            // The list is built once and the same object is returned afterwards, so a caller that
            // adds or removes entries changes what every later GetTypes and GetType call sees.
            if (_types == null)
            {
                _types = new List<PackingListSortingType>();
                _types.Add(Default);
                _types.Add(Trade);
                _types.Add(WarehouseStoragePlace);
                _types.Add(ArticleGroup);
                _types.Add(SubGroup);
            }

            return _types;
        }

        public static PackingListSortingType GetType(int numericValue)
        {
            PackingListSortingType type = null;
            List<PackingListSortingType> types = GetTypes();
            // Linear scan that stops at the first hit; for example, 3 returns ArticleGroup and 7
            // returns null.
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

        public static PackingListSortingType GetType(string value)
        {
            PackingListSortingType type = null;
            List<PackingListSortingType> types = GetTypes();
            // Uses string equality, so matching is case sensitive: TRADE finds Trade, while trade
            // returns null.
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

        private string _value;

        private int _numericValue;

        /// <summary>
        /// Kept so that DisplayNameTranslated can look the text up again in another language; it is
        /// the same key used to fill DisplayName.
        /// </summary>
        private string _displayNameTranslationKey;

        private string _displayName;

        private PackingListSortingType()
        {
        }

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

        public string DisplayNameTranslated
        {
            get
            {
                var translated = string.Empty;

                // Performs a new lookup only when a configuration exists and the UI language
                // differs from the default; otherwise the DisplayName fixed at initialization is
                // returned unchanged.
                if (
                    Configuration.Instance != null &&
                    TranslationController.CurrentUILanguage != TranslationController.DefaultUILanguage
                    )
                {
                    // Passes the language's IsoCode with the stored key; whatever this lookup
                    // returns is passed back unchanged, and ToString turns a null result into an
                    // empty string.
                    translated = Configuration.Instance.GetTranslation(
                        TranslationController.CurrentUILanguage.IsoCode,
                        _displayNameTranslationKey);
                }
                else
                {
                    return DisplayName;
                }

                return translated;
            }
        }

        public string ShortDisplayName { get; private set; }

        int IComparable.CompareTo(object obj)
        {
            // An object of another type throws InvalidCastException, and a null argument fails
            // when its DisplayName is read; the comparison uses the stored DisplayName, not
            // DisplayNameTranslated, so sort order follows the text from initialization.
            var sortingType = (PackingListSortingType)obj;
            return string.Compare(this.DisplayName, sortingType.DisplayName);
        }

        public override string ToString()
        {
            // Reads DisplayNameTranslated twice, so a non-default UI language triggers two
            // lookups.
            string str = "";
            if (DisplayNameTranslated != null)
            {
                str = DisplayNameTranslated;
            }

            return str;
        }

        /// <summary>
        /// Each instance passes the same key to _displayNameTranslationKey and to GetTranslation,
        /// and that key plus Short for ShortDisplayName.
        /// </summary>
        public static PackingListSortingType Default = new PackingListSortingType
        {
            _value = DEFAULT,
            _numericValue = 0,
            _displayNameTranslationKey = "Default",
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("Default"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DefaultShort"),
        };

        public static PackingListSortingType Trade = new PackingListSortingType
        {
            _value = TRADE,
            _numericValue = 1,
            _displayNameTranslationKey = "Trade",
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("Trade"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("TradeShort"),
        };

        public static PackingListSortingType WarehouseStoragePlace = new PackingListSortingType
        {
            _value = WAREHOUSESTORAGEPLACE,
            _numericValue = 2,
            _displayNameTranslationKey = "WarehouseStoragePlace",
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("WarehouseStoragePlace"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("WarehouseStoragePlaceShort"),
        };

        public static PackingListSortingType ArticleGroup = new PackingListSortingType
        {
            _value = ARTICLEGROUP,
            _numericValue = 3,
            _displayNameTranslationKey = "ArticleGroup",
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("ArticleGroup"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ArticleGroupShort"),
        };

        public static PackingListSortingType SubGroup = new PackingListSortingType
        {
            _value = SUBGROUP,
            _numericValue = 4,
            _displayNameTranslationKey = "SubGroup",
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("SubGroup"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("SubGroupShort"),
        };
    }
}
