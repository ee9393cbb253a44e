/*
 * Lists the ways a carry-over table can be printed: None, Horizontal, Vertical, VerticalDetailed
 * and Minimal. Each is a singleton that holds a code, a number from 0 to 4, a translated display
 * name and, for every entry except None, an ICarryOverTable converter from the RTF export types.
 * GetTypes builds a shared static list of the five on its first call and caches it in _types, and
 * AllTypes and both GetType lookups read through that cache. Display names and converter objects
 * are created once at type initialization, so Configuration.Instance must be available by then.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessCarryOverTablePrintType
    {
        #region Static

        /// <summary>
        /// Filled lazily and null until GetTypes runs. After that every caller receives this same
        /// list object, so adding or removing items changes it for all of them.
        /// </summary>
        private static List<ProcessCarryOverTablePrintType> _types;

        public const string NONE = "NONE";
        /// <summary>
        /// None carries no Converter, so Converter is null for this entry and any code that prints
        /// through it has to handle that case.
        /// </summary>
        public static ProcessCarryOverTablePrintType None = new ProcessCarryOverTablePrintType { _value = ProcessCarryOverTablePrintType.NONE, _numericValue = 0, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTableNone") };
        public const string HORIZONTAL = "HORIZONTAL";
        public static ProcessCarryOverTablePrintType Horizontal = new ProcessCarryOverTablePrintType { _value = ProcessCarryOverTablePrintType.HORIZONTAL, _numericValue = 1, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTableTypeHorizontal"), Converter = new Controller.Export.RTF.ExportTypes.CarryOverTableDefault() };
        public const string VERTICAL = "VERTICAL";
        public static ProcessCarryOverTablePrintType Vertical = new ProcessCarryOverTablePrintType { _value = ProcessCarryOverTablePrintType.VERTICAL, _numericValue = 2, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTableTypeVertical"),Converter=new Controller.Export.RTF.ExportTypes.CarryOverTableVertical() };
        public const string VERTICALDETAILED = "VERTICALDETAILED";
        public static ProcessCarryOverTablePrintType VerticalDetailed = new ProcessCarryOverTablePrintType { _value = ProcessCarryOverTablePrintType.VERTICALDETAILED, _numericValue = 3, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTableTypeVerticalDetailed"), Converter = new Controller.Export.RTF.ExportTypes.CarryOverTableVerticalDetailed() };
        public const string MINIMAL = "MINIMAL";
        public static ProcessCarryOverTablePrintType Minimal = new ProcessCarryOverTablePrintType { _value = ProcessCarryOverTablePrintType.MINIMAL, _numericValue = 4, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTableTypeMinimal"), Converter = new Controller.Export.RTF.ExportTypes.CarryOverTableMinimal() };

        private string _value;
        private int _numericValue;
        private string _displayName;

        public static List<ProcessCarryOverTablePrintType> AllTypes
        {
            get
            {
                // Uses the cache once it is filled and otherwise lets GetTypes build it; GetTypes
                // checks again, so both paths end with the same list.
                return _types != null ? _types : GetTypes();
            }
        }

        public static List<ProcessCarryOverTablePrintType> GetTypes()
        {
            if (_types == null)
            {
                // Entries are added in NumericValue order 0 to 4, so a list index equals the
                // entry's number.
                _types = new List<ProcessCarryOverTablePrintType>();
                _types.Add(ProcessCarryOverTablePrintType.None);
                _types.Add(ProcessCarryOverTablePrintType.Horizontal);
                _types.Add(ProcessCarryOverTablePrintType.Vertical);
                _types.Add(ProcessCarryOverTablePrintType.VerticalDetailed);
                _types.Add(ProcessCarryOverTablePrintType.Minimal);
            }
            return _types;
        }

        /// <summary>
        /// Returns the first entry with the given number, for example 3 gives VerticalDetailed; any
        /// number outside 0 to 4 gives null.
        /// </summary>
        public static ProcessCarryOverTablePrintType GetType(int numericValue)
        {
            ProcessCarryOverTablePrintType result = null;
            List<ProcessCarryOverTablePrintType> list = AllTypes;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].NumericValue == numericValue)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Compares codes with ==, which is ordinal and case-sensitive, so "VERTICAL" matches while
        /// "vertical" yields null.
        /// </summary>
        public static ProcessCarryOverTablePrintType GetType(string value)
        {
            ProcessCarryOverTablePrintType result = null;
            List<ProcessCarryOverTablePrintType> list = AllTypes;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Value == value)
                {
                    result = list[i];
                    break;
                }
            }
            return result;
        }

        #endregion

        private ProcessCarryOverTablePrintType()
        {
        }

        public Controller.Export.RTF.ExportTypes.ICarryOverTable Converter { get; set; }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public int NumericValue
        {
            get
            {
                return _numericValue;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// Returns the translated display name, so formatting an instance as text shows that name
        /// instead of the code.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
