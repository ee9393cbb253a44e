/*
 * Provides a yes/no choice as two objects, NO with number 0 and YES with number 1. Both are built
 * on the first GetYesNoStatus call and cached in a static list. Both lookup overloads scan that
 * list and return null when nothing matches.
 */
using IxriNo.DataWarehouse.Models.Config;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class YesNoStatus
    {

        public const string YES = "YES";
        public const string NO = "NO";

        /// <summary>
        /// Created with the translations of the configuration passed on the first call. Later calls
        /// return the same objects whatever configuration they pass.
        /// </summary>
        private static List<YesNoStatus> _YesNoStatus;
        private string _value;
        private int _numericValue;
        private string _displayName;

        public string Value { get { return _value; } }
        public int NumericValue { get { return _numericValue; } }
        /// <summary>
        /// Settable on cached, shared objects, so every caller sees a change.
        /// </summary>
        public string DisplayName { get { return _displayName; } set { _displayName = value; } }

        public static List<YesNoStatus> GetYesNoStatus(Configuration configuration)
        {
            if (_YesNoStatus == null)
            {
                _YesNoStatus = new List<YesNoStatus>();
                _YesNoStatus.Add(new YesNoStatus() { _value = YesNoStatus.NO, _numericValue = 0, _displayName = configuration.TranslationCollection.GetTranslation("No") });
                _YesNoStatus.Add(new YesNoStatus() { _value = YesNoStatus.YES, _numericValue = 1, _displayName = configuration.TranslationCollection.GetTranslation("Yes") });
            }
            return _YesNoStatus;
        }

        /// <summary>
        /// For example, numericValue 1 skips NO at index 0 and returns YES, while 2 returns null.
        /// </summary>
        public static YesNoStatus GetYesNoStatus(Configuration configuration, int numericValue)
        {
            YesNoStatus status = null;
            List<YesNoStatus> types = GetYesNoStatus(configuration);

            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].NumericValue == numericValue)
                {
                    status = types[i];
                    break;
                }
            }

            return status;
        }

        /// <summary>
        /// Ordinal, case-sensitive match, so "yes" returns null.
        /// </summary>
        public static YesNoStatus GetYesNoStatus(Configuration configuration, string value)
        {
            YesNoStatus status = null;
            List<YesNoStatus> types = GetYesNoStatus(configuration);

            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].Value == value)
                {
                    status = types[i];
                    break;
                }
            }

            return status;
        }

        /// <summary>
        /// Private, so only the two cached objects ever exist.
        /// </summary>
        private YesNoStatus()
        {
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
