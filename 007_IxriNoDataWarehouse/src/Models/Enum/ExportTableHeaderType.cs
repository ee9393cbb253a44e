/*
 * Models the table header border styles offered for RTF export as a closed set of six shared
 * instances. Each instance ties together a code string, a number from 0 to 5, a translated display
 * name and an ITableBorderStyle object. The private constructor keeps the set closed outside the
 * class, so comparing values by reference works. GetTypes builds the ordered list once and caches
 * it in a static field, and AllTypes and both GetType overloads read through that cache. Display
 * names are translated when the class is first touched, so they keep the language active at that
 * moment.
 */
using IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes;
using IxriNo.DataWarehouse.Models.Config;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExportTableHeaderType
    {
        /// <summary>
        /// These constants are the stored code strings, and GetType(string) matches against them
        /// exactly.
        /// </summary>
        public const string NONE = "NONE";
        public const string HORIZONTALLINETOP = "HORIZONTALLINETOP";
        public const string HORIZONTALLINEBOTTOM = "HORIZONTALLINEBOTTOM";
        public const string HORIZONTALLINES = "HORIZONTALLINES";
        public const string VERTICALLINES = "VERTICALLINES";
        public const string GRID = "GRID";

        /// <summary>
        /// Null until GetTypes first runs. After that every caller shares this list instance, so
        /// adding or removing entries changes the result of all later lookups.
        /// </summary>
        private static List<ExportTableHeaderType> _types;
        private string _value;
        private int _numericValue;
        private string _displayName;

        public static ExportTableHeaderType None = new ExportTableHeaderType()
        {
            _value = ExportTableHeaderType.NONE,
            _numericValue = 0,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableHeaderTypeNone"),
            Converter = new TableHeaderStyleNone()
        };

        public static ExportTableHeaderType HorizontalLineTop = new ExportTableHeaderType()
        {
            _value = ExportTableHeaderType.HORIZONTALLINETOP,
            _numericValue = 1,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableHeaderTypeHorizontalLineTop"),
            Converter = new TableHeaderStyleHorizontalLineTop()
        };

        public static ExportTableHeaderType HorizontalLineBottom = new ExportTableHeaderType()
        {
            _value = ExportTableHeaderType.HORIZONTALLINEBOTTOM,
            _numericValue = 2,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableHeaderTypeHorizontalLineBottom"),
            Converter = new TableHeaderStyleHorizontalLineBottom()
        };

        public static ExportTableHeaderType HorizontalLines = new ExportTableHeaderType()
        {
            _value = ExportTableHeaderType.HORIZONTALLINES,
            _numericValue = 3,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableHeaderTypeHorizontalLines"),
            Converter = new TableHeaderStyleHorizontalLines()
        };

        public static ExportTableHeaderType VerticalLines = new ExportTableHeaderType()
        {
            _value = ExportTableHeaderType.VERTICALLINES,
            _numericValue = 4,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableHeaderTypeVerticalLines"),
            Converter = new TableHeaderStyleVerticalLines()
        };

        public static ExportTableHeaderType Grid = new ExportTableHeaderType()
        {
            _value = ExportTableHeaderType.GRID,
            _numericValue = 5,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableHeaderTypeGrid"),
            Converter = new TableHeaderStyleGrid()
        };

        /// <summary>
        /// Calls GetTypes only while the cache is empty; after that it returns the cached list
        /// directly.
        /// </summary>
        public static List<ExportTableHeaderType> AllTypes
        {
            get
            {
                return _types ?? GetTypes();
            }
        }

        public static List<ExportTableHeaderType> GetTypes()
        {
            // Filled in ascending numeric order, from None (0) to Grid (5).
            if (_types == null)
            {
                _types = new List<ExportTableHeaderType>();
                _types.Add(ExportTableHeaderType.None);
                _types.Add(ExportTableHeaderType.HorizontalLineTop);
                _types.Add(ExportTableHeaderType.HorizontalLineBottom);
                _types.Add(ExportTableHeaderType.HorizontalLines);
                _types.Add(ExportTableHeaderType.VerticalLines);
                _types.Add(ExportTableHeaderType.Grid);
            }
            return _types;
        }

        /// <summary>
        /// Returns null when no value matches, for example GetType(6), so callers must handle null.
        /// </summary>
        public static ExportTableHeaderType GetType(int numericValue)
        {
            return ExportTableHeaderType.AllTypes.FirstOrDefault(t => t.NumericValue.Equals(numericValue));
        }

        /// <summary>
        /// Equals is ordinal and case-sensitive, so "grid" does not find Grid. A null argument also
        /// gives null.
        /// </summary>
        public static ExportTableHeaderType GetType(string value)
        {
            return ExportTableHeaderType.AllTypes.FirstOrDefault(t => t.Value.Equals(value));
        }

        private ExportTableHeaderType()
        {
        }

        /// <summary>
        /// This setter works on shared static instances, so assigning a new style changes it for
        /// every user of that value.
        /// </summary>
        public ITableBorderStyle Converter { get; set; }
        public string Value { get { return _value; } }
        public int NumericValue { get { return _numericValue; } }
        public string DisplayName { get { return _displayName; } }

        /// <summary>
        /// Returns the translated name, so string conversion shows the display text rather than the
        /// code.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
