using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// BusinessObject for BorderStyle
    /// </summary>
    public class BorderStyle
    {
        /// <summary>
        /// Lists the available border styles
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <returns>The list of border styles</returns>
        public static List<BorderStyle> GetBorderStyles(Config.Configuration configuration)
        {
            // The configuration argument is not used, because display names are fixed when the
            // static instances are initialized from Config.Configuration.Instance. The list is
            // built once and then shared, and the null check is not synchronized.
            if (_borderStyles == null)
            {
                _borderStyles = new List<BorderStyle>();
                // This insertion order is the order returned to callers.
                _borderStyles.Add(None);
                _borderStyles.Add(Single);
                _borderStyles.Add(Double);
                _borderStyles.Add(Dashed);
                _borderStyles.Add(Dotted);
            }

            // Returns the shared cached list, so any change a caller makes to it is seen by all
            // callers.
            return _borderStyles;
        }

        /// <summary>
        /// Gets the BorderStyle specified by the numeric value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="numericValue">THe numeric value</param>
        /// <returns>The BorderStyle or null</returns>
        public static BorderStyle GetBorderStyle(Config.Configuration configuration, int numericValue)
        {
            BorderStyle result = null;

            List<BorderStyle> internalBorderStyles = GetBorderStyles(configuration);

            // This scan returns the first match. Numbers run from 1 to 5, so 0 or anything above 5
            // returns null.
            for (int i = 0; i < internalBorderStyles.Count; i++)
            {
                if (internalBorderStyles[i].NumericValue == numericValue)
                {
                    result = internalBorderStyles[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the BorderStyle specified by the string value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="value">The string value</param>
        /// <returns>The BorderStyle or null</returns>
        public static BorderStyle GetBorderStyle(Config.Configuration configuration, string value)
        {
            BorderStyle result = null;

            List<BorderStyle> internalBorderStyles = GetBorderStyles(configuration);

            for (int i = 0; i < internalBorderStyles.Count; i++)
            {
                // The comparison is exact and case-sensitive against the constants NONE through
                // DOTTED.
                if (internalBorderStyles[i].Value == value)
                {
                    result = internalBorderStyles[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// This function is only meant for the standard factory; extends the private border style with the public interface for access        
        /// </summary>
        private BorderStyle()
        {

        }

        /// <summary>
        /// The border style list
        /// </summary>
        private static List<BorderStyle> _borderStyles;

        /// <summary>
        /// The string value
        /// </summary>
        private string _value;

        /// <summary>
        /// The int value
        /// </summary>
        private int _numericValue;

        /// <summary>
        /// The display name
        /// </summary>
        private string _displayName;

        /// <summary>
        /// The string value
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// The int value
        /// </summary>
        public int NumericValue
        {
            get
            {
                return _numericValue;
            }
        }

        /// <summary>
        /// The display name
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// ToString returns the translated name, so a UI list bound to these shows the display
        /// text.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #region Konstanten

        /// <summary>
        /// The string value 'NONE'
        /// </summary>
        public const string NONE = "NONE";

        /// <summary>
        /// The string value 'SINGLE'
        /// </summary>
        public const string SINGLE = "SINGLE";

        /// <summary>
        /// The string value 'DOUBLE'
        /// </summary>
        public const string DOUBLE = "DOUBLE";

        /// <summary>
        /// The string value 'DASHED'
        /// </summary>
        public const string DASHED = "DASHED";

        /// <summary>
        /// The string value 'DOTTED'
        /// </summary>
        public const string DOTTED = "DOTTED";
        
        #endregion // Konstanten

        /// <summary>
        /// BorderStyle: NONE
        /// </summary>
        public static BorderStyle None = new BorderStyle()
        {
            _value = NONE,
            _numericValue = 1,
            _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("BorderStyleNone")
        };

        /// <summary>
        /// BorderStyle: Single
        /// </summary>
        public static BorderStyle Single = new BorderStyle()
        {
            _value = Models.Enum.BorderStyle.SINGLE,
            _numericValue = 2,
            _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("BorderStyleSingle")
        };

        /// <summary>
        /// BorderStyle: Double
        /// </summary>
        public static BorderStyle Double = new BorderStyle()
        {
            _value = Models.Enum.BorderStyle.DOUBLE,
            _numericValue = 3,
            _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("BorderStyleDouble")
        };

        /// <summary>
        /// BorderStyle: Dashed
        /// </summary>
        public static BorderStyle Dashed = new BorderStyle()
        {
            _value = Models.Enum.BorderStyle.DASHED,
            _numericValue = 4,
            _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("BorderStyleDashed")
        };

        /// <summary>
        /// BorderStyle: Dotted
        /// </summary>
        public static BorderStyle Dotted = new BorderStyle()
        {
            _value = Models.Enum.BorderStyle.DOTTED,
            _numericValue = 5,
            _displayName = Config.Configuration.Instance.TranslationCollection.GetTranslation("BorderStyleDotted")
        };
    }
}
