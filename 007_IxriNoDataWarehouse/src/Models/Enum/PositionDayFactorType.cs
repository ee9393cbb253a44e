/*
 * Models how a position's day factor is treated, as Default, IgnoreDayFactor or OverrideDayFactor,
 * each a singleton with a code, a number and a display name translated from Configuration.Instance
 * at type initialization. The GetDayFactorType overloads pass from a Position to its
 * ArticleSummary and then to its ArticleType, where the choice is made, and report an override
 * factor back through the ref parameter. GetType finds an instance by number or by exact,
 * case-sensitive code and returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PositionDayFactorType : TranslatableEnum
    {
        private string _value;

        public const string DEFAULT = "DEFAULT";
        public static PositionDayFactorType Default = new PositionDayFactorType { _value = PositionDayFactorType.DEFAULT, NumericValue = 0, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DayFactorDefault") };

        public const string IGNOREDAYFACTOR = "IGNOREDAYFACTOR";
        public static PositionDayFactorType IgnoreDayFactor = new PositionDayFactorType { _value = PositionDayFactorType.IGNOREDAYFACTOR, NumericValue = 1, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DayFactorIgnore") };

        public const string OVERRIDEDAYFACTOR = "OVERRIDEDAYFACTOR";
        public static PositionDayFactorType OverrideDayFactor = new PositionDayFactorType { _value = PositionDayFactorType.OVERRIDEDAYFACTOR, NumericValue = 2, DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DayFactorOverride") };

        public static List<PositionDayFactorType> GetTypes()
        {
            return StaticTranslatableEnumCollection<PositionDayFactorType>.GetObjects();
        }

        public static PositionDayFactorType GetType(int numericValue)
        {
            return GetTypes().FirstOrDefault(t => t.NumericValue == numericValue);
        }

        public static PositionDayFactorType GetType(string value)
        {
            return GetTypes().FirstOrDefault(t => t.Value == value);
        }

        private PositionDayFactorType() { }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// No initializer above assigns DayFactor, so it stays at the float default of 0 on the
        /// three static instances unless set later.
        /// </summary>
        public float DayFactor { get; set; }

        /// <summary>
        /// A null position or a missing ArticleSummary falls back to Default and leaves
        /// overrideFactor untouched; otherwise the decision goes to the ArticleType overload.
        /// </summary>
        public static PositionDayFactorType GetDayFactorType(Position position, ref decimal overrideFactor)
        {
            if (position == null || position.ArticleSummary==null)
            {
                return PositionDayFactorType.Default;
            }
            return GetDayFactorType(position.ArticleSummary.ArticleType, ref overrideFactor);
        }

        /// <summary>
        /// Applies the same null fallback as the Position overload, one level further down.
        /// </summary>
        public static PositionDayFactorType GetDayFactorType(ArticleSummary summary, ref decimal overrideFactor)
        {
            if (summary==null)
            {
                return PositionDayFactorType.Default;
            }
            return GetDayFactorType(summary.ArticleType, ref overrideFactor);
        }

        /// <summary>
        /// Consumable, Transport and Selling articles get OverrideDayFactor with overrideFactor set
        /// to 1, so a Transport article, for example, is counted with factor 1. Every other type
        /// gets Default, and the caller's overrideFactor keeps whatever value it had.
        /// IgnoreDayFactor is never returned by this method.
        /// </summary>
        public static PositionDayFactorType GetDayFactorType(ArticleType type, ref decimal overrideFactor)
        {
            PositionDayFactorType result = PositionDayFactorType.Default;
            if (type == ArticleType.Consumable || type == ArticleType.Transport || type == ArticleType.Selling)
            {
                result = PositionDayFactorType.OverrideDayFactor;
                overrideFactor = decimal.One;
            }
            else
            {
                result = PositionDayFactorType.Default;
            }
            return result;
        }
    }
}
