/*
 * Maps attribute types to the user-control types that edit them, in a static table shared across
 * the process. RegisterUIs fills the table, RegisterUI and UnRegisterUI change single entries, and
 * GetUITypeForType looks up an editor for a given attribute type. The lookup also accepts derived
 * types, so which entry answers depends on the table's enumeration order.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Resources.STM;

namespace IxriNo.Visuals.Controller
{
  public class STMUIController
    {
        /// <summary>
        /// The key is an attribute type and the value the user-control type that edits it. Entries
        /// are static and live for the whole process.
        /// </summary>
        private static readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();

        public static void RegisterUI(Type forType, Type uIType)
        {
            // The first registration for a type wins; registering again does not replace it.
            if (!_types.ContainsKey(forType))
            {
                _types.Add(forType, uIType);
            }
        }

        /// <summary>
        /// Registers the editor of each marshaller attribute the task and scheduler settings declare;
        /// a derived attribute comes before its base (TextProperty before StringProperty).
        /// </summary>
        public static void RegisterUIs()
        {
            RegisterUI(typeof(TextPropertyAttribute), typeof(TextPropertyUserControl));
            RegisterUI(typeof(StringPropertyAttribute), typeof(StringPropertyUserControl));
            RegisterUI(typeof(StringArrayPropertyAttribute), typeof(StringArrayPropertyUserControl));
            RegisterUI(typeof(PasswordPropertyAttribute), typeof(PasswordPropertyUserControl));
            RegisterUI(typeof(PathPropertyAttribute), typeof(PathPropertyUserControl));
            RegisterUI(typeof(IntPropertyAttribute), typeof(IntPropertyUserControl));
            RegisterUI(typeof(IntervalShiftPropertyAttribute), typeof(IntervalShiftPropertyUserControl));
            RegisterUI(typeof(BooleanPropertyAttribute), typeof(BooleanPropertyUserControl));
            // The two keys share one editor, BooleanPropertyUserControl.
            RegisterUI(typeof(SkipOnHolidaysPropertyAttribute), typeof(BooleanPropertyUserControl));
            RegisterUI(typeof(DatePropertyAttribute), typeof(DatePropertyUserControl));
            RegisterUI(typeof(SpecialDateAttribute), typeof(SpecialDateTimeSpanUserControl));
            RegisterUI(typeof(TimeSpanPropertyAttribute), typeof(TimeSpanPropertyUserControl));
            RegisterUI(typeof(WeekdayArrayPropertyAttribute), typeof(WeekdayArrayPropertyUserControl));
            RegisterUI(typeof(DayOfMonthArrayPropertyAttribute), typeof(DayOfMonthArrayPropertyUserControl));
            RegisterUI(typeof(EMailAddressesPropertyAttribute), typeof(EMailAddressesPropertyUserControl));
            RegisterUI(typeof(EmailAutomationSentDelayPropertyAttribute), typeof(EmailAutomationSentDelayPropertyUserControl));
            RegisterUI(typeof(CSVDelimiterPropertyAttribute), typeof(CSVDelimiterPropertyUserControl));
            RegisterUI(typeof(MsSqlConnectionStringPropertyAttribute), typeof(MsSqlConnectionStringPropertyUserControl));
            RegisterUI(typeof(ExportMappingArrayAttribute), typeof(ExportMappingArrayPropertyUserControl));
            RegisterUI(typeof(ComboBoxPropertyAttribute), typeof(ComboBoxPropertyUserControl));
            RegisterUI(typeof(ArticleTypePropertyAttribute), typeof(ArticleTypePropertyUserControl));
            RegisterUI(typeof(ProcessTypePropertyAttribute), typeof(ProcessTypePropertyUserControl));
            RegisterUI(typeof(ProcessVariationPropertyAttribute), typeof(ProcessVariationPropertyUserControl));
            RegisterUI(typeof(CycleProcessHashcodePropertyAttribute), typeof(CycleProcessHashcodePropertyUserControl));
            RegisterUI(typeof(PersonGroupHashcodePropertyAttribute), typeof(PersonGroupHashcodePropertyUserControl));
            RegisterUI(typeof(PropertyHashcodePropertyAttribute), typeof(PropertyHashcodePropertyUserControl));
            RegisterUI(typeof(MultiPropertyHashcodePropertyAttribute), typeof(MultiPropertyHashcodePropertyUserControl));
            RegisterUI(typeof(TemplateHashcodePropertyAttribute), typeof(TemplateHashcodePropertyUserControl));
            RegisterUI(typeof(ReportHashcodePropertyAttribute), typeof(ReportHashcodePropertyUserControl));
            RegisterUI(typeof(ArticleSummaryPropertyAttribute), typeof(ArticleSummaryPropertyUserControl));
        }

        public static void UnRegisterUI(Type forType)
        {
            // Removing a type that is not registered does nothing.
            if (_types.ContainsKey(forType))
            {
                _types.Remove(forType);
            }
        }

        public static Type GetUITypeForType(Type forType)
        {
            Type uiType = null;

            // Takes the first entry in enumeration order whose key is forType itself or a base
            // type or interface of it. So a registered base attribute can answer for an
            // unregistered derived one. Returns null when no entry matches.
            foreach (KeyValuePair<Type, Type> current in _types)
            {
                if (current.Key.IsAssignableFrom(forType))
                {
                    uiType = current.Value;
                    break;
                }
            }
            return uiType;
        }
    }
}
