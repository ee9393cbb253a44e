/*
 * Maps process types and reminder variations onto a fixed set of default-target instances. Each
 * instance records the ProcessType or the ProcessVariations it stands for, plus a display name
 * fetched from the translation collection during static initialization. GetType resolves a process
 * type by matching numeric values against the objects held by
 * StaticTranslatableEnumCollection<DefaultForType>, then lets a reminder variation override that
 * match. GetTypes returns those same objects sorted by numeric value, so both lookups see only
 * what that collection holds.
 */
using IxriNo.DataWarehouse.Controller;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultForType : TranslatableEnum
    {
        /// <summary>
        /// Returns null when processType is null and no reminder variation is given, or when no
        /// held object shares the process type's numeric value. Example: a process type with
        /// NumericValue 6 yields ServiceProcess, but passing Reminder2 as the variation turns the
        /// result into Reminder whatever the process type.
        /// </summary>
        public static DefaultForType GetType(ProcessType processType, ProcessVariation processVariation = null)
        {
            DefaultForType result = null;
            if (processType != null)
            {
                // Matching uses NumericValue alone, so each instance's NumericValue must equal
                // that of the ProcessType it stands for; a process type numbered 5, 8, 9 or 11
                // finds no instance here and gives null.
                result = StaticTranslatableEnumCollection<DefaultForType>.GetObjects().FirstOrDefault(d => d.NumericValue == processType.NumericValue);
            }

            // Runs after the process-type lookup so a reminder variation wins over it; any other
            // variation leaves the process-type result unchanged.
            if (processVariation != null && processVariation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
            {
                result = DefaultForType.Reminder;
            }

            return result;
        }
        /// <summary>
        /// ToList builds a new list on each call, so a caller can reorder or change it without
        /// affecting the collection.
        /// </summary>
        public static List<DefaultForType> GetTypes()
        {
            return StaticTranslatableEnumCollection<DefaultForType>.GetObjects().OrderBy(d => d.NumericValue).ToList();
        }

        /// <summary>
        /// Has no process type and no variations, so GetType reaches it only through a process type
        /// whose NumericValue is 0.
        /// </summary>
        public static DefaultForType Undefined = new DefaultForType()
        {
            NumericValue = 0,
            TranslationKey = "Undefined",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Undefined"),
            _forProcessType = null,
            _forProcessVariations = null
        };
       
        public static DefaultForType RentalProcess = new DefaultForType()
        {
            NumericValue = 1,
            TranslationKey = "RentalProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RentalProcess"),
            _forProcessType = ProcessType.RentalProcess,
            _forProcessVariations = null
        };

        public static DefaultForType SellingProcess = new DefaultForType()
        {
            NumericValue = 2,
            TranslationKey = "SalesProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("SalesProcess"),
            _forProcessType = ProcessType.SellingProcess,
            _forProcessVariations = null
        };
        public static DefaultForType CharterProcess = new DefaultForType()
        {
            NumericValue = 3,
            TranslationKey = "CharterProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("CharterProcess"),
            _forProcessType = ProcessType.CharterProcess,
            _forProcessVariations = null
        };

        public static DefaultForType PurchaseProcess = new DefaultForType()
        {
            NumericValue = 4,
            TranslationKey = "PurchaseProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("PurchaseProcess"),
            _forProcessType = ProcessType.PurchaseProcess,
            _forProcessVariations = null
        };

        public static DefaultForType ServiceProcess = new DefaultForType()
        {
            NumericValue = 6,
            TranslationKey = "ServiceProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ServiceProcess"),
            _forProcessType = ProcessType.ServiceProcess,
            _forProcessVariations = null
        };

        public static DefaultForType InstallationProcess = new DefaultForType()
        {
            NumericValue = 7,
            TranslationKey = "InstallationProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("InstallationProcess"),
            _forProcessType = ProcessType.InstallationProcess,
            _forProcessVariations = null
        };

        public static DefaultForType ManufacturingProcess = new DefaultForType()
        {
            NumericValue = 10,
            TranslationKey = "ManufacturingProcess",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("ManufacturingProcess"),
            _forProcessType = ProcessType.ManufacturingProcess,
            _forProcessVariations = null
        };

        /// <summary>
        /// The only instance with a filled ForProcessVariations list and no process type; GetType
        /// returns it for any of the three reminder variations, and a process type with
        /// NumericValue 12 would also match it in the first lookup.
        /// </summary>
        public static DefaultForType Reminder = new DefaultForType()
        {
            NumericValue = 12,
            TranslationKey = "Reminder2",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Reminder2"),
            _forProcessType = null,
            _forProcessVariations = new List<ProcessVariation>()
            {
                ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3
            }
        };

        /// <summary>
        /// Private, so the static fields above are the only instances this type can have.
        /// </summary>
        private DefaultForType()
        {
        }

        /// <summary>
        /// Null for Undefined and Reminder; the process-specific instances point at the matching
        /// ProcessType static.
        /// </summary>
        private ProcessType _forProcessType;
        public ProcessType ForProcessType
        {
            get
            {
                return _forProcessType;
            }
        }

        /// <summary>
        /// The empty list from this initializer is overwritten with null by every static instance
        /// except Reminder, since their object initializers run afterwards and assign null; readers
        /// of ForProcessVariations must handle null.
        /// </summary>
        private List<ProcessVariation> _forProcessVariations = new List<ProcessVariation>();
        public List<ProcessVariation> ForProcessVariations
        {
            get
            {
                return _forProcessVariations;
            }
        }
    }
}
