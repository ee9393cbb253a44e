/*
 * Represents a status color as shared TranslatableEnum instances and converts between colors and
 * boolean results. Green maps to true, Red to false, and the other colors to null or false
 * depending on the conversion used. Aggregate reduces many colors to one by precedence.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxriNo.DataWarehouse.Models.Config;

    /// <summary>
    /// Status color for KPIs
    /// </summary>
    public class StatusColor : TranslatableEnum
    {
        #region Constructors
        public StatusColor() { }
        #endregion

        #region Statics
        public static StatusColor Undefined = new StatusColor
        {
            NumericValue = -1,
            TranslationKey = "StatusColorUndefined",
        };

        public static StatusColor Red = new StatusColor
        {
            NumericValue = 0,
            TranslationKey = "StatusColorRed",
        };

        public static StatusColor Green = new StatusColor
        {
            NumericValue = 1,
            TranslationKey = "StatusColorGreen",
        };

        public static StatusColor Yellow = new StatusColor
        {
            NumericValue = 2,
            TranslationKey = "StatusColorYellow",
        };

        public static StatusColor Gray = new StatusColor
        {
            NumericValue = 3,
            TranslationKey = "StatusColorGray",
        };

        /// <summary>
        /// Shit has NumericValue -4, so ToNullableBool maps it to null, and IsShit is the only
        /// helper that singles it out.
        /// </summary>
        public static StatusColor Shit = new StatusColor
        {
            NumericValue = -4,
            TranslationKey = "StatusColorShit",
        };
        #endregion

        #region Helpers
        public bool IsUndefined
        {
            get
            {
                return this == Undefined;
            }
        }

        public bool IsRed
        {
            get
            {
                return this == Red;
            }
        }

        public bool IsGreen
        {
            get
            {
                return this == Green;
            }
        }

        public bool IsYellow
        {
            get
            {
                return this == Yellow;
            }
        }

        public bool IsGray
        {
            get
            {
                return this == Gray;
            }
        }

        /// <summary>
        /// Decides by NumericValue rather than by instance: 0 gives false, 1 gives true, and any
        /// other value, such as Undefined at -1 or Yellow at 2, gives null.
        /// </summary>
        public bool? ToNullableBool()
        {
            if (NumericValue == 0)
            {
                return false;
            }
            else if (NumericValue == 1)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Declared as an instance method, but the result does not depend on the instance it is
        /// called on; null gives Undefined.
        /// </summary>
        public StatusColor FromNullableBool(bool? input)
        {
            if (input != null && input == false)
            {
                return Red;
            }
            else if (input != null && input == true)
            {
                return Green;
            }
            else
            {
                return Undefined;
            }
        }

        public bool IsShit { get { return this == Shit; } }

        /// <summary>
        /// Red outranks Yellow, which outranks an all-Gray input, and anything else gives Green; an
        /// empty sequence counts as all Gray and yields Gray, and the input may be enumerated up to
        /// three times. For example, Gray and Yellow give Yellow, Green and Gray give Green, and
        /// Undefined alone gives Green.
        /// </summary>
        public static StatusColor Aggregate(IEnumerable<StatusColor> input)
        {
            if (input.Any(s => s == Red))
            {
                return Red;
            }

            if (input.Any(s => s == Yellow))
            {
                return Yellow;
            }

            if (input.All(s => s == Gray))
            {
                return Gray;
            }

            return Green;
        }

        /// <summary>
        /// Only Green and Red map to a value; Yellow, Gray, Undefined and Shit convert to null.
        /// </summary>
        public static implicit operator bool? (StatusColor color)
        {
            if (color == StatusColor.Green)
            {
                return true;
            }
            else if (color == StatusColor.Red)
            {
                return false;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Any color other than Green, including Red and Undefined, converts to false.
        /// </summary>
        public static implicit operator bool(StatusColor color)
        {
            if (color == StatusColor.Green)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A round trip through bool turns Yellow, Gray or Undefined into Red, since every color
        /// except Green converts to false.
        /// </summary>
        public static implicit operator StatusColor(bool input)
        {
            return input ? StatusColor.Green : StatusColor.Red;
        }
        #endregion
    }
}
