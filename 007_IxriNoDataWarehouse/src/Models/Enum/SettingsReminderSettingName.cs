/*
 * Defines the named reminder and notification settings as shared instances. Each pairs a string
 * code from the class's constants with a numeric value from 0 to 31 and a display name. Unlike the
 * other TranslatableEnum types here, members set DisplayName directly through
 * Configuration.Instance.TranslationCollection.GetTranslation as the static fields initialize. All
 * 32 translations are therefore resolved together the first time the type is touched, and they
 * stay fixed afterwards. Sorting through IComparable orders members by those display names.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    using DataWarehouse.Models.Config;

    public class SettingsReminderSettingName : TranslatableEnum, IComparable
    {
        /// <summary>
        /// Holds a member's string code. It is private and set only in the initializers below, so
        /// Value is read-only to callers.
        /// </summary>
        private string _value;
        public string Value { get { return _value; } }

        /// <summary>
        /// Each of these 32 codes is assigned to the _value of exactly one member below, and no two
        /// members share a code.
        /// </summary>
        public const string UNDEFINED = "UNDEFINED";
        public const string ORDER_WITHOUT_ORDER_CONFIRMATION = "ORDER_WITHOUT_ORDER_CONFIRMATION";
        public const string ARTICLE_TRANSLATION = "ARTICLE_TRANSLATION";
        public const string RELEASESTATUS_CHANGED = "RELEASESTATUS_CHANGED";
        public const string ORDER_CHANGED = "ORDER_CHANGED";
        public const string TRANSPORTPACKAGESTATUS_CHANGED = "TRANSPORTPACKAGESTATUS_CHANGED";
        public const string TRANSPORT_TIMELINE_CHANGED = "TRANSPORT_TIMELINE_CHANGED";
        public const string DELIVERYDATESUPPLYPOSITION_CHANGED = "DELIVERYDATESUPPLYPOSITION_CHANGED";
        public const string SUGGESTEDPLANNEDINSTALLATIONDATE_CHANGED = "SUGGESTEDPLANNEDINSTALLATIONDATE_CHANGED";
        public const string CHANGEOFFER_SELECTED = "CHANGEOFFER_SELECTED";
        public const string POSITION_IS_REQUESTABLE = "POSITION_IS_REQUESTABLE";
        public const string POSITION_TECHNICAL_CHECKED = "POSITION_TECHNICAL_CHECKED";
        public const string AMOUNT_CHANGE_REQUESTED_POSITION = "AMOUNT_CHANGE_REQUESTED_POSITION";
        public const string OFFER_DOCUMENT_ADDED_TO_INQUIRY = "OFFER_DOCUMENT_ADDED_TO_INQUIRY";
        public const string OPEN_REMINDER_TIME_TRACKING = "OPEN_REMINDER_TIME_TRACKING";
        public const string CREW_POSITION_CREATED_UPDATED = "CREW_POSITION_CREATED_UPDATED";
        public const string TRANSPORT_POSITION_CREATED_UPDATED = "TRANSPORT_POSITION_CREATED_UPDATED";
        public const string DISPOSITION_ERROR = "DISPOSITION_ERROR";
        public const string EXAMINATION_DATE = "EXAMINATION_DATE";
        public const string CREW_TRANSPORT_REQUEST_ANSWER = "CREW_TRANSPORT_REQUEST_ANSWER";
        public const string ARTICLE_USED_AS_POSITION = "ARTICLE_USED_AS_POSITION";
        public const string CHECK_MINIMUM_STOCKS = "CHECK_MINIMUM_STOCKS";
        public const string PERSON_ARCHIVE_PROPOSAL = "PERSON_ARCHIVE_PROPOSAL";
        public const string RESTRICTED_ARTICLE_DISPOSED = "RESTRICTED_ARTICLE_DISPOSED";
        public const string OFFER_TO_CONFIRMATION_CONVERSION = "OFFER_TO_CONFIRMATION_CONVERSION";
        public const string CONFIRMATION_CANCELLATION = "CONFIRMATION_CANCELLATION";
        public const string PROCESS_ACCESS_REQUEST = "PROCESS_ACCESS_REQUEST";
        public const string PROCESS_RETURN_DELIVERY_OVERDUE = "PROCESS_RETURN_DELIVERY_OVERDUE";
        public const string POSITION_ARTICLE_CHANGED = "POSITION_ARTICLE_CHANGED";
        public const string PAUSED_PARTIAL_RUNTIME_INVOICE = "PAUSED_PARTIAL_RUNTIME_INVOICE";
        public const string PROCESS_ORDER_EXPIRING = "PROCESS_ORDER_EXPORING";
        public const string PROCESS_ORDER_NEEDS_RELEASE = "PROCESS_ORDER_NEEDS_RELEASE";

        /// <summary>
        /// The private constructor means no code outside the class can create further instances, so
        /// the static fields below are the full set.
        /// </summary>
        private SettingsReminderSettingName() { }

        /// <summary>
        /// Static fields initialize in textual order on first use of the type, and each one reads
        /// Configuration.Instance. If Configuration.Instance or its TranslationCollection is not
        /// ready at that moment, the type initializer fails. Every later access to the type then
        /// throws TypeInitializationException.
        /// </summary>
        public static SettingsReminderSettingName Undefined = new SettingsReminderSettingName
        {
            _value = UNDEFINED,
            NumericValue = 0,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("Undefined")
        };

        /// <summary>
        /// NumericValue rises by one with each field, from 0 on Undefined to 31 on the last member,
        /// with no gaps.
        /// </summary>
        public static SettingsReminderSettingName OrderWithoutOrderConfirmation = new SettingsReminderSettingName
        {
            _value = ORDER_WITHOUT_ORDER_CONFIRMATION,
            NumericValue = 1,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderOrderWithoutOrderConfiguration.Instance")
        };

        public static SettingsReminderSettingName ArticleTranslation = new SettingsReminderSettingName()
        {
            _value = ARTICLE_TRANSLATION,
            NumericValue = 2,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderArticleTranslation")
        };

        public static SettingsReminderSettingName ReleaseStatusChanged = new SettingsReminderSettingName()
        {
            _value = RELEASESTATUS_CHANGED,
            NumericValue = 3,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderReleaseStatusChanged")
        };

        public static SettingsReminderSettingName OrderChanged = new SettingsReminderSettingName()
        {
            _value = ORDER_CHANGED,
            NumericValue = 4,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderOrderChanged")
        };

        public static SettingsReminderSettingName TransportPackageStatusChanged = new SettingsReminderSettingName()
        {
            _value = TRANSPORTPACKAGESTATUS_CHANGED,
            NumericValue = 5,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderTransportPackageStatusChanged")
        };

        public static SettingsReminderSettingName TransportTimelineChanged = new SettingsReminderSettingName()
        {
            _value = TRANSPORT_TIMELINE_CHANGED,
            NumericValue = 6,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderTransportTimelineChanged")
        };

        public static SettingsReminderSettingName DeliveryDateSupplyPositionChanged = new SettingsReminderSettingName()
        {
            _value = DELIVERYDATESUPPLYPOSITION_CHANGED,
            NumericValue = 7,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderDeliveryDateSupplyPositionChanged")
        };

        /// <summary>
        /// This member's translation key omits "Planned", so search translations for
        /// ReminderSuggestedInstallationDateChanged.
        /// </summary>
        public static SettingsReminderSettingName SuggestedPlannedInstallationDateChanged = new SettingsReminderSettingName()
        {
            _value = SUGGESTEDPLANNEDINSTALLATIONDATE_CHANGED,
            NumericValue = 8,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderSuggestedInstallationDateChanged")
        };

        public static SettingsReminderSettingName PositionIsRequestable = new SettingsReminderSettingName()
        {
            _value = POSITION_IS_REQUESTABLE,
            NumericValue = 9,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderPositionIsRequestable")
        };

        public static SettingsReminderSettingName PositionTechnicallyChecked = new SettingsReminderSettingName()
        {
            _value = POSITION_TECHNICAL_CHECKED,
            NumericValue = 10,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderPositionTechnicalChecked")
        };

        /// <summary>
        /// The label is looked up under a Quantity key, ReminderQuantityChangeRequestedPosition,
        /// not an Amount key.
        /// </summary>
        public static SettingsReminderSettingName AmountChangeRequestedPosition = new SettingsReminderSettingName()
        {
            _value = AMOUNT_CHANGE_REQUESTED_POSITION,
            NumericValue = 11,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderQuantityChangeRequestedPosition")
        };

        /// <summary>
        /// This key begins with NotificationFor instead of the Reminder prefix used by most members
        /// above.
        /// </summary>
        public static SettingsReminderSettingName OfferDocumentAddedToInquiry = new SettingsReminderSettingName()
        {
            _value = OFFER_DOCUMENT_ADDED_TO_INQUIRY,
            NumericValue = 12,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NotificationForOfferDocumentAddedToInquiry")
        };

        /// <summary>
        /// This member and the next two use their member names as translation keys, with no
        /// Reminder prefix.
        /// </summary>
        public static SettingsReminderSettingName OpenReminderTimeTracking = new SettingsReminderSettingName()
        {
            _value = OPEN_REMINDER_TIME_TRACKING,
            NumericValue = 13,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("OpenReminderTimeTracking")
        };

        public static SettingsReminderSettingName CrewPositionCreatedUpdated = new SettingsReminderSettingName()
        {
            _value = CREW_POSITION_CREATED_UPDATED,
            NumericValue = 14,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CrewPositionCreatedUpdated")
        };

        public static SettingsReminderSettingName TransportPositionCreatedUpdated = new SettingsReminderSettingName()
        {
            _value = TRANSPORT_POSITION_CREATED_UPDATED,
            NumericValue = 15,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("TransportPositionCreatedUpdated")
        };

        /// <summary>
        /// The label is looked up under DispositionStatusUpdated, not under a key named after
        /// DispositionError.
        /// </summary>
        public static SettingsReminderSettingName DispositionError = new SettingsReminderSettingName()
        {
            _value = DISPOSITION_ERROR,
            NumericValue = 16,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("DispositionStatusUpdated")
        };

        public static SettingsReminderSettingName ExaminationDate = new SettingsReminderSettingName()
        {
            _value = EXAMINATION_DATE,
            NumericValue = 17,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderExaminationDate")
        };

        /// <summary>
        /// CrewTransportRequestAnswer also uses its member name as the key, with no prefix.
        /// </summary>
        public static SettingsReminderSettingName CrewTransportRequestAnswer = new SettingsReminderSettingName()
        {
            _value = CREW_TRANSPORT_REQUEST_ANSWER,
            NumericValue = 18,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("CrewTransportRequestAnswer")
        };

        /// <summary>
        /// ChangeOfferSelected gets 19, after CrewTransportRequestAnswer, even though its constant
        /// is declared among the first ten. Numbers follow the order of these fields, not the order
        /// of the constants.
        /// </summary>
        public static SettingsReminderSettingName ChangeOfferSelected = new SettingsReminderSettingName()
        {
            _value = CHANGEOFFER_SELECTED,
            NumericValue = 19,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderChangeOfferSelected")
        };

        public static SettingsReminderSettingName ArticleUsedAsPosition = new SettingsReminderSettingName()
        {
            _value = ARTICLE_USED_AS_POSITION,
            NumericValue = 20,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderArticleUsedAsPosition")
        };

        public static SettingsReminderSettingName CheckMinimumStocks = new SettingsReminderSettingName()
        {
            _value = CHECK_MINIMUM_STOCKS,
            NumericValue = 21,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderCheckMinimumStocks")
        };

        public static SettingsReminderSettingName PersonArchiveProposal = new SettingsReminderSettingName()
        {
            _value = PERSON_ARCHIVE_PROPOSAL,
            NumericValue = 22,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderPersonArchiveProposal")
        };

        public static SettingsReminderSettingName RestrictedArticleDisposed = new SettingsReminderSettingName()
        {
            _value = RESTRICTED_ARTICLE_DISPOSED,
            NumericValue = 23,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderRestrictedArticleDisposed")
        };

        public static SettingsReminderSettingName OfferToConfirmationConversion = new SettingsReminderSettingName
        {
            _value = OFFER_TO_CONFIRMATION_CONVERSION,
            NumericValue = 24,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderOfferToConfirmationConversion")
        };

        public static SettingsReminderSettingName ConfirmationCancellation = new SettingsReminderSettingName
        {
            _value = CONFIRMATION_CANCELLATION,
            NumericValue = 25,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("ReminderConfirmationCancellation")
        };

        /// <summary>
        /// From here on, every key except PausedPartialRuntimeInvoice starts with Notification.
        /// </summary>
        public static SettingsReminderSettingName ProcessAccessRequest = new SettingsReminderSettingName
        {
            _value = PROCESS_ACCESS_REQUEST,
            NumericValue = 26,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NotificationProcessAccessRequest")
        };

        /// <summary>
        /// The key adds Automation to the name and spells it
        /// NotificationProcessReturnDeliveryOverDueAutomation, with a capital D in OverDue.
        /// </summary>
        public static SettingsReminderSettingName ProcessReturnDeliveryOverdue = new SettingsReminderSettingName
        {
            _value = PROCESS_RETURN_DELIVERY_OVERDUE,
            NumericValue = 27,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NotificationProcessReturnDeliveryOverDueAutomation")
        };

        /// <summary>
        /// The key is the bare member name, unlike the Notification-prefixed keys around it.
        /// </summary>
        public static SettingsReminderSettingName PausedPartialRuntimeInvoice = new SettingsReminderSettingName
        {
            _value = PAUSED_PARTIAL_RUNTIME_INVOICE,
            NumericValue = 28,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("PausedPartialRuntimeInvoice")
        };

        /// <summary>
        /// Like ProcessReturnDeliveryOverdue, this key ends in Automation.
        /// </summary>
        public static SettingsReminderSettingName ProcessOrderExpiring = new SettingsReminderSettingName
        {
            _value = PROCESS_ORDER_EXPIRING,
            NumericValue = 29,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NotificationProcessOrderExpiringAutomation")
        };

        /// <summary>
        /// PositionArticleChanged takes 30 and ProcessOrderNeedsRelease takes 31, although
        /// POSITION_ARTICLE_CHANGED is declared before PAUSED_PARTIAL_RUNTIME_INVOICE among the
        /// constants.
        /// </summary>
        public static SettingsReminderSettingName PositionArticleChanged = new SettingsReminderSettingName
        {
            _value = POSITION_ARTICLE_CHANGED,
            NumericValue = 30,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NotificationPositionArticleChanged")
        };


        public static SettingsReminderSettingName ProcessOrderNeedsRelease = new SettingsReminderSettingName
        {
            _value = PROCESS_ORDER_NEEDS_RELEASE,
            NumericValue = 31,
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation("NotificationProcessOrderNeedsRelease")
        };
        

        /// <summary>
        /// Compares by DisplayName with current-culture ordering, so sorted lists follow the labels
        /// translated at type initialization. A null argument throws NullReferenceException, and an
        /// object of another type throws InvalidCastException. This method is reachable only
        /// through IComparable, for example via List.Sort with the default comparer.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            var other = (SettingsReminderSettingName)obj;
            return string.Compare(DisplayName, other.DisplayName);
        }
    }
}
