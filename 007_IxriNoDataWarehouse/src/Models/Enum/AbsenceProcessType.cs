/*
 * Defines the fixed set of absence process types as shared static instances of a TranslatableEnum
 * subclass, each pairing one of the string constants with a NumericValue, a TranslationKey and an
 * Order. Display names and short display names are fetched once through
 * Configuration.Instance.TranslationCollection while the static fields are initialized, so the
 * configuration and its translations must be available before this type is first touched.
 * ShortDisplayName is only set there, so it keeps the text of the language loaded at that moment.
 * NumericValue and Order are independent: NumericValue tells the types apart, while Order only
 * ranks them for presentation.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Models.Config;

    /// <summary>
    /// Absence process type
    /// </summary>
    public class AbsenceProcessType : TranslatableEnum
    {
        #region Fields and Properties
        /// <summary>
        /// String codes stored in each instance's Value; each static instance below uses exactly
        /// one of them, and each code's text equals the constant's own name.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        public const string OFFICE = "OFFICE";
        public const string WAREHOUSE = "WAREHOUSE";
        public const string APPOINTMENT = "APPOINTMENT";
        public const string EDUCATION = "EDUCATION";
        public const string VACATION = "VACATION";
        public const string BALANCING = "BALANCING";
        public const string DISEASE = "DISEASE";
        public const string SHORT_TIME_WORK = "SHORT_TIME_WORK";
        public const string WORKSHOP = "WORKSHOP";
        public const string DELIVERY = "DELIVERY";
        public const string COLLECTION = "COLLECTION";
        public const string BLOCKED = "BLOCKED";

        /// <summary>
        /// Backing field for Value; only object initializers inside this class can set it, so Value
        /// is fixed once a static instance is built, and an instance made through the public
        /// constructor keeps it null.
        /// </summary>
        private string _value;
        public string Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Translated from the TranslationKey plus the suffix Short; the private setter means only
        /// the static instances here receive a value.
        /// </summary>
        public string ShortDisplayName { get; private set; }

        /// <summary>
        /// Presentation rank, running 0 to 12 across the static instances; unlike the other members
        /// it has a public setter, and because the instances are shared statics, changing it
        /// changes the order seen by every user of the type.
        /// </summary>
        public int Order { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Public so object initializers can build instances; an instance created elsewhere has no
        /// Value and no ShortDisplayName and is none of the known types below.
        /// </summary>
        public AbsenceProcessType() { }
        #endregion

        #region Statics
        /// <summary>
        /// NumericValue and Order agree only for Undefined, at 0, and for Delivery, Collection and
        /// Blocked.
        /// </summary>
        public static AbsenceProcessType Undefined = new AbsenceProcessType
        {
            _value = UNDEFINED,
            NumericValue = 0,
            TranslationKey = "AbsenceProcessTypeUndefined",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeUndefined"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeUndefinedShort"),
            Order = 0
        };

        /// <summary>
        /// Office comes first after Undefined by Order 1, yet its NumericValue is 8; sorting by
        /// NumericValue would put Vacation, at 1, first instead.
        /// </summary>
        public static AbsenceProcessType Office = new AbsenceProcessType
        {
            _value = OFFICE,
            NumericValue = 8,
            TranslationKey = "AbsenceProcessTypeOffice",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeOffice"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeOfficeShort"),
            Order = 1
        };

        public static AbsenceProcessType Warehouse = new AbsenceProcessType
        {
            _value = WAREHOUSE,
            NumericValue = 7,
            TranslationKey = "AbsenceProcessTypeWarehouse",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeWarehouse"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeWarehouseShort"),
            Order = 2
        };

        public static AbsenceProcessType Appointment = new AbsenceProcessType
        {
            _value = APPOINTMENT,
            NumericValue = 4,
            TranslationKey = "AbsenceProcessTypeAppointment",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeAppointment"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeAppointmentShort"),
            Order = 3
        };

        public static AbsenceProcessType Education = new AbsenceProcessType
        {
            _value = EDUCATION,
            NumericValue = 5,
            TranslationKey = "AbsenceProcessTypeEducation",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeEducation"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeEducationShort"),
            Order = 4
        };

        /// <summary>
        /// Vacation carries NumericValue 1, the lowest after Undefined, though its Order is 5.
        /// </summary>
        public static AbsenceProcessType Vacation = new AbsenceProcessType
        {
            _value = VACATION,
            NumericValue = 1,
            TranslationKey = "AbsenceProcessTypeVacation",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeVacation"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeVacationShort"),
            Order = 5
        };

        public static AbsenceProcessType Balancing = new AbsenceProcessType
        {
            _value = BALANCING,
            NumericValue = 3,
            TranslationKey = "AbsenceProcessTypeBalancing",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeBalancing"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeBalancingShort"),
            Order = 6
        };

        public static AbsenceProcessType Disease = new AbsenceProcessType
        {
            _value = DISEASE,
            NumericValue = 2,
            TranslationKey = "AbsenceProcessTypeDisease",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeDisease"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeDiseaseShort"),
            Order = 7
        };

        /// <summary>
        /// ShortTimeWork keeps NumericValue 9 but Order 8, which places it between Disease and
        /// Workshop in presentation.
        /// </summary>
        public static AbsenceProcessType ShortTimeWork = new AbsenceProcessType
        {
            _value = SHORT_TIME_WORK,
            NumericValue = 9,
            TranslationKey = "AbsenceProcessTypeShortTimeWork",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeShortTimeWork"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeShortTimeWorkShort"),
            Order = 8
        };
        public static AbsenceProcessType Workshop = new AbsenceProcessType
        {
            _value = WORKSHOP,
            NumericValue = 6,
            TranslationKey = "AbsenceProcessTypeWorkshop",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeWorkshop"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeWorkshopShort"),
            Order = 9
        };
        /// <summary>
        /// From Delivery onward NumericValue and Order grow together as 10, 11 and 12.
        /// </summary>
        public static AbsenceProcessType Delivery = new AbsenceProcessType
        {
            _value = DELIVERY,
            NumericValue = 10,
            TranslationKey = "AbsenceProcessTypeDelivery",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeDelivery"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeDeliveryShort"),
            Order = 10
        };
        public static AbsenceProcessType Collection = new AbsenceProcessType
        {
            _value = COLLECTION,
            NumericValue = 11,
            TranslationKey = "AbsenceProcessTypeCollection",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeCollection"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeCollectionShort"),
            Order = 11
        };
        public static AbsenceProcessType Blocked = new AbsenceProcessType
        {
            _value = BLOCKED,
            NumericValue = 12,
            TranslationKey = "AbsenceProcessTypeBlocked",
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeBlocked"),
            ShortDisplayName = Configuration.Instance.TranslationCollection.GetTranslation("AbsenceProcessTypeBlockedShort"),
            Order = 12
        };
        #endregion
    }
}
