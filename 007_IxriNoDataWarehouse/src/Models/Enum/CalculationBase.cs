/*
 * Defines the two price calculation bases as fixed instances, each with a string code, a numeric
 * value and a translated display name. Lookups go through a list that is built once from those
 * instances. They match either the numeric value or the code and return the first match, or null
 * if nothing matches.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class CalculationBase : TranslatableEnum
    {
        private static List<CalculationBase> _calculationBases;
        private string _value;

        /// <summary>
        /// These initializers run when the type is first used and read the translation from
        /// DataCollection.CurrentInstance. That instance and its configuration must already exist
        /// at that point, and the names are not read again later.
        /// </summary>
        public static CalculationBase General = new CalculationBase { _value = GENERAL, NumericValue = 0, DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("General") };

        public static CalculationBase Dynamic = new CalculationBase { _value = DYNAMIC, NumericValue = 1, DisplayName = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Dynamic") };

        public const string GENERAL = "GENERAL";

        public const string DYNAMIC = "DYNAMIC";

        /// <summary>
        /// Numeric values of the two bases: prices by amount are General, prices by time are
        /// Dynamic.
        /// </summary>
        public static class CalculationBaseIndex
        {
            /// <summary>
            /// Amount equals General's NumericValue and Time equals Dynamic's, so
            /// GetCalculationBase(configuration, CalculationBaseIndex.Time) returns Dynamic.
            /// </summary>
            public const int Amount = 0;
            public const int Time = 1;
        }

        private CalculationBase() { }

        public static List<CalculationBase> GetCalculationBases(Configuration configuration)
        {
            // The list is filled on the first call, and the same shared list is returned
            // afterwards. The configuration argument does not affect its contents.
            if (_calculationBases == null)
            {
                _calculationBases = new List<CalculationBase>();
                _calculationBases.Add(General);
                _calculationBases.Add(Dynamic);
            }
            return _calculationBases;
        }

        public static CalculationBase GetCalculationBase(Configuration configuration, int numericValue)
        {
            CalculationBase calculationBase = null;
            // For example, numeric value 1 finds Dynamic at index 1 and stops, while a value such
            // as 5 matches nothing and returns null.
            List<CalculationBase> calculationBases = GetCalculationBases(configuration);
            for (int i = 0; i < calculationBases.Count; i++)
            {
                if (calculationBases[i].NumericValue == numericValue)
                {
                    calculationBase = calculationBases[i];
                    break;
                }
            }
            return calculationBase;
        }

        public static CalculationBase GetCalculationBase(Configuration configuration, string value)
        {
            CalculationBase calculationBase = null;
            List<CalculationBase> calculationBases = GetCalculationBases(configuration);
            for (int i = 0; i < calculationBases.Count; i++)
            {
                if (calculationBases[i].Value == value)
                {
                    calculationBase = calculationBases[i];
                    break;
                }
            }
            return calculationBase;
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
