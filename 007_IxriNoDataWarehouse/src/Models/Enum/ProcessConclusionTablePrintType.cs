/*
 * Defines three options for printing a conclusion table, none, horizontal or vertical, each
 * pairing a string key with a numeric code and a display name translated through the given
 * configuration's TranslationCollection. GetTypes builds one shared list on first use, and both
 * GetType overloads search it in order, returning null when nothing matches.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessConclusionTablePrintType
    {
        public const string NONE = "NONE";
        public const string HORIZONTAL = "HORIZONTAL";
        public const string VERTICAL = "VERTICAL";

        private static List<ProcessConclusionTablePrintType> _types = null;

        /// <summary>
        /// Only the configuration passed on the first call supplies the display names, and a null
        /// one throws there when its TranslationCollection is read. Afterwards the cached list is
        /// returned and the argument is not read at all.
        /// </summary>
        public static List<ProcessConclusionTablePrintType> GetTypes(Configuration configuration)
        {
            if (_types == null)
            {
                _types = new List<ProcessConclusionTablePrintType>();
                // Codes follow list order, so 0 means no table and GetType(configuration, 2)
                // returns the VERTICAL entry.
                _types.Add(new ProcessConclusionTablePrintType() { _value = ProcessConclusionTablePrintType.NONE, _numericValue = 0, _displayName = configuration.TranslationCollection.GetTranslation("ConclusionTableNone") });
                _types.Add(new ProcessConclusionTablePrintType() { _value = ProcessConclusionTablePrintType.HORIZONTAL, _numericValue = 1, _displayName = configuration.TranslationCollection.GetTranslation("ConclusionTableHorizontal") });
                _types.Add(new ProcessConclusionTablePrintType() { _value = ProcessConclusionTablePrintType.VERTICAL, _numericValue = 2, _displayName = configuration.TranslationCollection.GetTranslation("ConclusionTableVertical") });
            }
            return _types;
        }

        public static ProcessConclusionTablePrintType GetType(Configuration configuration, int numericValue)
        {
            ProcessConclusionTablePrintType type = null;
            List<ProcessConclusionTablePrintType> types = GetTypes(configuration);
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

        public static ProcessConclusionTablePrintType GetType(Configuration configuration, string value)
        {
            ProcessConclusionTablePrintType type = null;
            List<ProcessConclusionTablePrintType> types = GetTypes(configuration);

            for (int i = 0; i < types.Count; i++)
            {
                // Exact, case-sensitive key match: "HORIZONTAL" is found, "Horizontal" returns
                // null.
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
        private string _displayName;

        #region constructor
        /// <summary>
        /// Private, so the three entries built in GetTypes are the only instances and callers can
        /// compare them by reference.
        /// </summary>
        private ProcessConclusionTablePrintType()
        {
        }
        #endregion constructor

        #region public properties
        public string Value { get { return _value; } }
        public int NumericValue { get { return _numericValue; } }
        public string DisplayName { get { return _displayName; } }
        #endregion public properties

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
