using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// BusinessObject for InventoryArticleStatus
    /// </summary>
    public class InventoryArticleStatus
    {
        #region Konstanten

        /// <summary>
        /// No status instance uses UNDEFINED, so GetStatus with this value returns null.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";

        public const string DETECTED = "DETECTED";

        public const string UNDETECTED = "UNDETECTED";
        
        #endregion // Konstanten

        #region Statische Methoden

        /// <summary>
        /// Lists the possible InventoryArticleStatus
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <returns>The list of InventoryArticleStatus</returns>
        public static List<InventoryArticleStatus> GetStatuses(Config.Configuration configuration)
        {
            // The list is built once from the configuration passed on the first call. Later calls
            // ignore their configuration argument, so the display names stay in the first
            // language. The null check is not synchronized.
            if (_statuses == null)
            {
                _statuses = new List<InventoryArticleStatus>();
                // The numbers start at 1, so GetStatus(configuration, 0) returns null.
                _statuses.Add(new InventoryArticleStatus() { _value = DETECTED, _numericValue = 1, _displayName = configuration.TranslationCollection.GetTranslation("Detected") });
                _statuses.Add(new InventoryArticleStatus() { _value = UNDETECTED, _numericValue = 2, _displayName = configuration.TranslationCollection.GetTranslation("Undetected") });
            }

            // Returns the cached list itself, so a caller that changes it changes it for everyone.
            return _statuses;
        }

        /// <summary>
        /// Gets the InventoryArticleStatus specified by the numeric value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="numericValue">THe numeric value</param>
        /// <returns>The InventoryArticleStatus or null</returns>
        public static InventoryArticleStatus GetStatus(Config.Configuration configuration, int numericValue)
        {
            InventoryArticleStatus result = null;

            List<InventoryArticleStatus> statuses = GetStatuses(configuration);

            // This is a linear scan that returns the first match, or null if nothing matches.
            for (int i = 0; i < statuses.Count; i++)
            {
                if(statuses[i].NumericValue == numericValue)
                {
                    result = statuses[i];
                    break;
                }
            }

            return result;
        }       

        /// <summary>
        /// Gets the InventoryArticleStatus specified by the string value
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="value">The string value</param>
        /// <returns>The InventoryArticleStatus or null</returns>
        public static InventoryArticleStatus GetStatus(Config.Configuration configuration, string value)
        {
            InventoryArticleStatus result = null;

            List<InventoryArticleStatus> statuses = GetStatuses(configuration);

            for (int i = 0; i < statuses.Count; i++)
            {
                // The comparison is an exact, case-sensitive string match.
                if (statuses[i].Value == value)
                {
                    result = statuses[i];
                    break;
                }
            }

            return result;
        }        

        #endregion // Statische Methoden

        private static List<InventoryArticleStatus> _statuses;

        /// <summary>
        /// This function is only meant for the standard factory; extends the private prop for value with the public one for access        
        /// </summary>
        private InventoryArticleStatus()
        {

        }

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
        /// ToString returns the translated name, so binding a list of these shows the display text.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
