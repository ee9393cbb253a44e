/*
 * Defines subtotal kinds for positions as four shared translatable enum instances, each with a
 * code string, a number and long and short translated names. GetTypes caches a static list on its
 * first call, and both GetType overloads scan that list linearly, returning null when nothing
 * matches. The cached list holds only Full, FirstDay and Residual, so a lookup never returns
 * Undefined. Instances sort by display name through IComparable.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PositionSubtotalType : TranslatableEnum, System.IComparable
    {
        public const string UNDEFINED = "UNDEFINED";
        public const string FULL = "FULL";
        public const string FIRSTDAY = "FIRSTDAY";
        public const string RESIDUAL = "RESIDUAL";

        /// <summary>
        /// Null until GetTypes first runs, then shared by all callers.
        /// </summary>
        private static List<PositionSubtotalType> _types;
        private string _value;

        /// <summary>
        /// Only Undefined has a short name that differs from its long one. The other three use the
        /// same translation key for both names.
        /// </summary>
        public static PositionSubtotalType Undefined = new PositionSubtotalType()
        {
            _value = PositionSubtotalType.UNDEFINED,
            NumericValue = 0,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("UndefinedShort"),
        };

        public static PositionSubtotalType Full = new PositionSubtotalType()
        {
            _value = PositionSubtotalType.FULL,
            NumericValue = 1,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Full"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Full"),
        };

        public static PositionSubtotalType FirstDay = new PositionSubtotalType()
        {
            _value = PositionSubtotalType.FIRSTDAY,
            NumericValue = 2,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("FirstDay"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("FirstDay"),
        };

        public static PositionSubtotalType Residual = new PositionSubtotalType()
        {
            _value = PositionSubtotalType.RESIDUAL,
            NumericValue = 3,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Residual"),
            ShortDisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Residual"),
        };

        /// <summary>
        /// Undefined is left out of the list, so GetType(configuration, 0) and
        /// GetType(configuration, "UNDEFINED") both return null.
        /// </summary>
        public static List<PositionSubtotalType> GetTypes(Configuration configuration)
        {
            if (_types == null)
            {
                _types = new List<PositionSubtotalType>();
                _types.Add(PositionSubtotalType.Full);
                _types.Add(PositionSubtotalType.FirstDay);
                _types.Add(PositionSubtotalType.Residual);
            }
            return _types;
        }

        /// <summary>
        /// For example, numericValue 2 stops at the second list entry and returns FirstDay;
        /// numericValue 4 returns null.
        /// </summary>
        public static PositionSubtotalType GetType(Configuration configuration, int numericValue)
        {
            PositionSubtotalType type = null;
            List<PositionSubtotalType> types = GetTypes(configuration);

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
        /// The == comparison is an ordinal, case-sensitive match on the code string.
        /// </summary>
        public static PositionSubtotalType GetType(Configuration configuration, string value)
        {
            PositionSubtotalType type = null;
            List<PositionSubtotalType> types = GetTypes(configuration);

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

        /// <summary>
        /// Private, so these four instances are the only ones and comparing them by reference
        /// holds.
        /// </summary>
        private PositionSubtotalType()
        {
        }

        public string Value { get { return _value; } }
        public string ShortDisplayName { get; private set; }


        /// <summary>
        /// Orders by DisplayName with the culture-sensitive string.Compare, and a null DisplayName
        /// sorts before any text. An argument of another type throws InvalidCastException at the
        /// cast, and a null argument throws when its DisplayName is read.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            PositionSubtotalType toCompare = (PositionSubtotalType)obj;
            return string.Compare(DisplayName, toCompare.DisplayName);
        }
    }
}
