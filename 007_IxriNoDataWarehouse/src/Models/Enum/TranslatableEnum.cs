/*
 * Base class for enum-like types whose values are static instances, identified by NumericValue and
 * shown by a display name. Setting TranslationKey translates the key into DisplayName at that
 * moment, while DisplayNameTranslated looks the key up again on every read in the current UI
 * language. SetTranslatableEnumValue uses reflection to map a raw number or export string back to
 * one of a subclass's static instances.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Core.Storing.Attributes;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
namespace IxriNo.DataWarehouse.Models.Enum
{
    [DebuggerDisplay("{DisplayName} ({NumericValue})")]
    [ReferencableClass(Identifier = "NumericValue")]
    public class TranslatableEnum : IComparable
    {

        private string _translationKey = null;

        /// <summary>
        /// static object value
        /// </summary>
        public int NumericValue
        {
            get;
            set;
        }

        /// <summary>
        /// static object value for Excel Export to compare and save entry to database
        /// </summary>
        public string ExportValue
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string DisplayNameAddition
        {
            get;
            set;
        }

        public string TranslationKey
        {
            get
            {
                return _translationKey;
            }
            set
            {
                _translationKey = value;

                // Setting TranslationKey overwrites DisplayName, so a DisplayName set earlier in
                // the same object initializer is lost. Without a configuration or translation
                // collection, the raw key becomes the name.
                DisplayName = Configuration.Instance != null && Configuration.Instance.TranslationCollection != null ? Configuration.Instance.TranslationCollection.GetTranslation(value) : _translationKey;
            }
        }

        public string DisplayNameTranslated
        {
            get
            {
                if (Configuration.Instance == null)
                    return DisplayName;

                // Only a missing Configuration.Instance falls back to DisplayName. Instances that
                // set DisplayName directly keep a null TranslationKey, and that null key is still
                // passed to the lookup.
                return Configuration.Instance.GetTranslation(Controller.TranslationController.CurrentUILanguage.IsoCode, TranslationKey);
            }
        }


        /// <summary>
        /// for display purposes
        /// </summary>
        /// <returns>the value</returns>
        public override string ToString()
        {
            string value = DisplayName;

            // With DisplayNameAddition "A" and DisplayName "B", the result is "A | B"; an empty or
            // null addition gives just the name.
            if (!string.IsNullOrEmpty(DisplayNameAddition))
                value = string.Format("{0} | {1}", DisplayNameAddition, DisplayName);

            return value;
        }

        public int CompareTo(object obj)
        {
            TranslatableEnum objTranslatableEnum = obj as TranslatableEnum;

            // Null, or any argument that is not a TranslatableEnum, counts as equal instead of
            // throwing.
            if (objTranslatableEnum == null)
                return 0;

            return this.DisplayName.CompareTo(objTranslatableEnum.DisplayName);
        }

        public static void SetTranslatableEnumValue<T>(object instance, PropertyInfo propertyInfo, object value) where T : TranslatableEnum
        {
            // Collects the public static fields of T whose declared type is exactly T, which are
            // the predefined instances, not a registry.
            var values = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(T)).Select(f => (T)f.GetValue(null)).ToList();

            // A numeric string is matched only by NumericValue. If no instance has that number,
            // such as "7" for PaymentPlanState, the property is left as it was and ExportValue is
            // not tried.
            if (int.TryParse(value.ToString(), out int valueInt))
            {
                var newEnumValue = values.FirstOrDefault(e => e.NumericValue == valueInt);

                if (newEnumValue != null)
                {
                    propertyInfo.SetValue(instance, newEnumValue);
                    return;
                }
            }

            else
            {
                // Other strings are compared exactly with ExportValue, so instances without an
                // ExportValue never match.
                var newEnumValue = values.FirstOrDefault(e => e.ExportValue == value.ToString());

                if (newEnumValue != null)
                {
                    propertyInfo.SetValue(instance, newEnumValue);
                }
            }
        }
    }
}
