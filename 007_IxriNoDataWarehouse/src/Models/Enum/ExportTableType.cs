/*
 * Models the body border styles for RTF table export as five shared instances numbered 0 to 4.
 * Each instance has a code string, a translated display name and an ITableBorderStyle object. A
 * private constructor keeps the set closed. GetTypes fills a static list once, in numeric order,
 * and AllTypes and the two GetType lookups all read that cached list. Display names are fixed when
 * the class is first used.
 */
using IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes;
using IxriNo.DataWarehouse.Models.Config;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExportTableType
    {
        public const string NONE = "NONE";
        public const string HORIZONTALLINES = "HORIZONTALLINES";
        public const string VERTICALLINES = "VERTICALLINES";
        public const string GRID = "GRID";
        public const string VERTICALLINELEFT = "VERTICALLINELEFT";

        /// <summary>
        /// Stays null until the first GetTypes call. The list is shared, so changing it affects
        /// every later lookup.
        /// </summary>
        private static List<ExportTableType> _types;
        private string _value;
        private int _numericValue;
        private string _displayName;


        public static ExportTableType None = new ExportTableType()
        {
            _value = ExportTableType.NONE,
            _numericValue = 0,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableStyleNone"),
            Converter = new TableStyleNone()
        };

        public static ExportTableType HorizontalLines = new ExportTableType()
        {
            _value = ExportTableType.HORIZONTALLINES,
            _numericValue = 1,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableStyleHorizontalLines"),
            Converter = new TableStyleHorizontalLines()
        };

        public static ExportTableType VerticalLines = new ExportTableType()
        {
            _value = ExportTableType.VERTICALLINES,
            _numericValue = 2,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableStyleVerticalLines"),
            Converter = new TableStyleVerticalLines()
        };

        public static ExportTableType Grid = new ExportTableType()
        {
            _value = ExportTableType.GRID,
            _numericValue = 3,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableStyleGrid"),
            Converter = new TableStyleGrid()
        };

        public static ExportTableType VerticalLineLeft = new ExportTableType()
        {
            _value = ExportTableType.VERTICALLINELEFT,
            _numericValue = 4,
            _displayName = Configuration.Instance.TranslationCollection.GetTranslation("TableStyleVerticalLineLeft"),
            Converter = new TableStyleVerticalLineLeft()
        };

        /// <summary>
        /// Calls GetTypes only while the cache is null; afterwards it returns the cached list
        /// itself.
        /// </summary>
        public static List<ExportTableType> AllTypes 
        {
            get
            {
                return _types ?? GetTypes();
            }
        }

        public static List<ExportTableType> GetTypes()
        {
            // Built in numeric order: None 0, HorizontalLines 1, VerticalLines 2, Grid 3,
            // VerticalLineLeft 4.
            if (_types == null)
            {
                _types = new List<ExportTableType>();
                _types.Add(ExportTableType.None);
                _types.Add(ExportTableType.HorizontalLines);
                _types.Add(ExportTableType.VerticalLines);
                _types.Add(ExportTableType.Grid);
                _types.Add(ExportTableType.VerticalLineLeft);
            }
            return _types;
        }

        /// <summary>
        /// Gives null when no number matches, for example 5.
        /// </summary>
        public static ExportTableType GetType(int numericValue)
        {
            return ExportTableType.AllTypes.FirstOrDefault(t => t.NumericValue.Equals(numericValue));
        }

        /// <summary>
        /// Ordinal, case-sensitive match on the code string: "NONE" finds None, but "none" gives
        /// null.
        /// </summary>
        public static ExportTableType GetType(string value)
        {
            return ExportTableType.AllTypes.FirstOrDefault(t => t.Value.Equals(value));
        }

        private ExportTableType()
        {
        }

        /// <summary>
        /// A public setter on a shared instance, so reassigning it changes the style for all users.
        /// </summary>
        public ITableBorderStyle Converter { get; set; }
        public string Value { get { return _value; } }
        public int NumericValue { get { return _numericValue; } }
        public string DisplayName { get { return _displayName; } }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
