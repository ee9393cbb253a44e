/*
 * Represents a print override mode as a translatable enum with three static instances, each
 * carrying a string code, a numeric value and a display name translated during static
 * initialization. Setup registers them in a static list, and the getter and both lookups read that
 * list through an optional chain of filter predicates, returning null when nothing matches.
 * ToString and the comparison both use the translated display name, so lists show and sort by that
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class PrintOverrideType : TranslatableEnum, IComparable
    {
        public static void SetupPrintOverrideTypes()
        {
            RegisterPrintOverrideType(Default);
            RegisterPrintOverrideType(Additional);
            RegisterPrintOverrideType(Exclusive);                      
        }

        /// <summary>
        /// Without a filter the registry list itself is returned, so a caller that changes the
        /// returned list also changes the registry. Each delegate of a multicast Filter must pass
        /// in turn.
        /// </summary>
        public static List<PrintOverrideType> GetPrintOverrideTypes()
        {
            List<PrintOverrideType> res = _printOverrideTypes;
            if (Filter != null)
            {
                foreach (Func<PrintOverrideType, bool> filter in Filter.GetInvocationList())
                {
                    res = res.Where(filter).ToList();
                }
            }

            return res;
        }


        /// <summary>
        /// Add predicates with +=; while it is null, every registered type is visible.
        /// </summary>
        public static Func<PrintOverrideType, bool> Filter;

        public static PrintOverrideType Default = new PrintOverrideType
        {
            _value = "DEFAULT",
            NumericValue = 0,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PrintOverrideDefault")
        };

        public static PrintOverrideType Additional = new PrintOverrideType
        {
            _value = "ADDITIONAL",
            NumericValue = 1,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PrintOverrideAdditional")
        };

        public static PrintOverrideType Exclusive = new PrintOverrideType
        {
            _value = "EXCLUSIVE",
            NumericValue = 2,
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PrintOverrideExclusive")
        };

        private static List<PrintOverrideType> _printOverrideTypes = new List<PrintOverrideType>();
        private string _value;

        public PrintOverrideType(){}
        /// <summary>
        /// An instance built here is not visible to the lookups until it is registered.
        /// </summary>
        public PrintOverrideType(string value, int numericValue, string displayName)
        {
            _value = value;
            NumericValue = numericValue;
            DisplayName = displayName;
        }

        public static PrintOverrideType GetPrintOverrideType(int numericValue)
        {
            PrintOverrideType res = null;
            List<PrintOverrideType> printOverrideTypes = GetPrintOverrideTypes();
            for (int i = 0; i < printOverrideTypes.Count; i++)
            {
                if (printOverrideTypes[i].NumericValue == numericValue)
                {
                    res = printOverrideTypes[i];
                    break;
                }
            }
            return res;
        }


        /// <summary>
        /// Looks up by string code using exact, case-sensitive comparison.
        /// </summary>
        public static PrintOverrideType GetType(string value)
        {
            PrintOverrideType res = null;
            List<PrintOverrideType> printOverrideTypes = GetPrintOverrideTypes();
            for (int i = 0; i < printOverrideTypes.Count; i++)
            {
                if (printOverrideTypes[i].Value == value)
                {
                    res = printOverrideTypes[i];
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Duplicates are not checked, so a second Setup call lists each type twice.
        /// </summary>
        public static void RegisterPrintOverrideType(PrintOverrideType PrintOverrideType)
        {
            _printOverrideTypes.Add(PrintOverrideType);
        }

        /// <summary>
        /// List.Remove drops only the first occurrence.
        /// </summary>
        public static void UnregisterPrintOverrideType(PrintOverrideType PrintOverrideType)
        {
            _printOverrideTypes.Remove(PrintOverrideType);
        }

        public string Value
        {
            get { return _value; }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// An argument of any other type throws InvalidCastException.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            PrintOverrideType s = (PrintOverrideType)obj;
            return String.Compare(DisplayName, s.DisplayName);
        }

    }

}
