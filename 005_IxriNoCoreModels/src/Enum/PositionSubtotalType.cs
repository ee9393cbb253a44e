/*
 * Defines four subtotal kinds as static instances, each with a string key, a numeric key from 0 to
 * 3, and a long and a short translated name. No registry or lookup method exists here.
 */
using NJsonSchema.Annotations;
using System;

namespace IxriNo.Core.Models.Enum
{
    /// <summary>
    /// JsonSchemaFlatten makes NJsonSchema merge the inherited properties into this type's schema.
    /// </summary>
    [JsonSchemaFlatten]
    public class PositionSubtotalType : TranslatableEnum, IComparable
    {
        public const string UNDEFINED = "UNDEFINED";
        public const string FULL = "FULL";
        public const string FIRSTDAY = "FIRSTDAY";
        public const string RESIDUAL = "RESIDUAL";

        private string _value;

        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Only Undefined uses a separate short key, "UndefinedShort". The other three reuse their
        /// DisplayName key, so their long and short names match.
        /// </summary>
        public string ShortDisplayName { get; private set; }

        public static PositionSubtotalType Undefined = new PositionSubtotalType { _value = UNDEFINED, NumericValue = 0, DisplayName = CurrentTranslator.GetTranslation("Undefined"), ShortDisplayName = CurrentTranslator.GetTranslation("UndefinedShort") };
        public static PositionSubtotalType Full = new PositionSubtotalType { _value = FULL, NumericValue = 1, DisplayName = CurrentTranslator.GetTranslation("Full"), ShortDisplayName = CurrentTranslator.GetTranslation("Full") };
        public static PositionSubtotalType FirstDay = new PositionSubtotalType { _value = FIRSTDAY, NumericValue = 2, DisplayName = CurrentTranslator.GetTranslation("FirstDay"), ShortDisplayName = CurrentTranslator.GetTranslation("FirstDay")};
        public static PositionSubtotalType Residual = new PositionSubtotalType { _value = RESIDUAL, NumericValue = 3, DisplayName = CurrentTranslator.GetTranslation("Residual"), ShortDisplayName = CurrentTranslator.GetTranslation("Residual")};

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// The constructor is public, so other code can create instances, but their Value stays
        /// null because _value is set only inside this class.
        /// </summary>
        public PositionSubtotalType()
        {
        }
    }
}
