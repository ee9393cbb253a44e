/*
 * Lists where on a page a carry-over table is printed: PageStart, PageEnd or PageStartAndEnd.
 * These are singletons with a code, a number from 0 to 2 and a display name translated from
 * Configuration.Instance when the type initializes. GetTypes lazily fills and caches a static list
 * of the three, which AllTypes and both GetType lookups share.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessCarryOverTablePrintPosition
    {
        /// <summary>
        /// Null until the first GetTypes call. After that every caller receives this same list
        /// instance, so changes made to it are seen everywhere.
        /// </summary>
        private static List<ProcessCarryOverTablePrintPosition> _types;

        public const string PAGESTART = "PAGESTART";
        public static ProcessCarryOverTablePrintPosition PageStart = new ProcessCarryOverTablePrintPosition { _value = ProcessCarryOverTablePrintPosition.PAGESTART, _numericValue = 0, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTablePageStart") };
        public const string PAGEEND = "PAGEEND";
        public static ProcessCarryOverTablePrintPosition PageEnd = new ProcessCarryOverTablePrintPosition { _value = ProcessCarryOverTablePrintPosition.PAGEEND, _numericValue = 1, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTablePageEnd") };
        public const string PAGESTARTANDEND = "PAGESTARTANDEND";
        public static ProcessCarryOverTablePrintPosition PageStartAndEnd = new ProcessCarryOverTablePrintPosition { _value = ProcessCarryOverTablePrintPosition.PAGESTARTANDEND, _numericValue = 2, _displayName = Configuration.Instance.TranslationCollection.GetTranslation("CarryOverTablePageStartAndEnd") };

        private string _value;
        private int _numericValue;
        private string _displayName;

        public static List<ProcessCarryOverTablePrintPosition> AllTypes
        {
            get
            {
                // Reads the cache directly once it is filled and otherwise lets GetTypes build it.
                return _types != null ? _types : GetTypes();
            }
        }

        public static List<ProcessCarryOverTablePrintPosition> GetTypes()
        {
            if (_types == null)
            {
                // Entries go in NumericValue order 0, 1, 2, so an entry's place in the list equals
                // its number.
                _types = new List<ProcessCarryOverTablePrintPosition>();
                _types.Add(ProcessCarryOverTablePrintPosition.PageStart);
                _types.Add(ProcessCarryOverTablePrintPosition.PageEnd);
                _types.Add(ProcessCarryOverTablePrintPosition.PageStartAndEnd);                
            }
            return _types;
        }

        /// <summary>
        /// Scans for the first equal NumericValue; 2 yields PageStartAndEnd, and anything other
        /// than 0 to 2 yields null.
        /// </summary>
        public static ProcessCarryOverTablePrintPosition GetType(int numericValue)
        {
            ProcessCarryOverTablePrintPosition result = null;
            List<ProcessCarryOverTablePrintPosition> list = AllTypes;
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
        /// Uses an ordinal, case-sensitive comparison through ==, so "PAGEEND" finds PageEnd while
        /// "PageEnd" or null returns null.
        /// </summary>
        public static ProcessCarryOverTablePrintPosition GetType(string value)
        {
            ProcessCarryOverTablePrintPosition result = null;
            List<ProcessCarryOverTablePrintPosition> list = AllTypes;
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

        private ProcessCarryOverTablePrintPosition()
        {
        }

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
        /// Returns the translated name so that text rendering of an instance shows it instead of
        /// the code.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
