/*
 * Defines a fixed set of three connection kinds, each pairing a string key with a numeric code and
 * a translated display name. GetTypes builds one shared list on first use, and both GetType
 * overloads search it in order, returning null when nothing matches.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ConnectionType
    {
        public const string MYSQL = "MYSQL";
        public const string SQLITE = "SQLITE";
        public const string CLOUD = "CLOUD";

        /// <summary>
        /// Cache shared by all callers; stays null until the first GetTypes call fills it.
        /// </summary>
        private static List<ConnectionType> _types = null;

        /// <summary>
        /// Display names come from the collection passed on the first call only; later calls return
        /// the cached list and never read their argument, so names translated into another language
        /// afterwards are not picked up.
        /// </summary>
        public static List<ConnectionType> GetTypes(TranslationCollection translationCollection)
        {

            if (_types == null)
            {
                _types = new List<ConnectionType>();
                // Numeric codes follow list order 0, 1, 2, so GetType(collection, 1) finds the
                // SQLITE entry.
                _types.Add(new ConnectionType() { _value = ConnectionType.MYSQL, _numericValue = 0, _displayName = translationCollection.GetTranslation("MySql") });
                _types.Add(new ConnectionType() { _value = ConnectionType.SQLITE, _numericValue = 1, _displayName = translationCollection.GetTranslation("IxrinoDatabase") });
                _types.Add(new ConnectionType() { _value = ConnectionType.CLOUD, _numericValue = 2, _displayName = translationCollection.GetTranslation("Cloud") });
            }
            return _types;
        }

        public static ConnectionType GetType(TranslationCollection translationCollection, int numericValue)
        {
            ConnectionType type = null;
            List<ConnectionType> types = GetTypes(translationCollection);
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
        /// Matches only the exact, case-sensitive key, so "CLOUD" is found and "cloud" returns
        /// null.
        /// </summary>
        public static ConnectionType GetType(TranslationCollection translationCollection, string value)
        {
            ConnectionType type = null;
            List<ConnectionType> types = GetTypes(translationCollection);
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

        private string _value;
        private int _numericValue;
        private string _displayName;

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
