/*
 * Holds the fixed set of reminder setting names as TranslatableEnum instances, each joining a
 * string code, a NumericValue from 0 to 29 and a DisplayName. The string constants repeat the
 * codes as compile-time values, usable in switch cases and attribute arguments where the static
 * instances cannot go, and Value returns the same code from an instance. DisplayName is looked up
 * through CurrentTranslator only once, when the type's static fields are first initialized, so the
 * translator has to be set before any member of this class is first used. TranslationKey is never
 * set here.
 */
using System;


namespace IxriNo.Core.Models.Enum
{
    /// <summary>
    /// Defines the setting names
    /// </summary>
    public class SettingsReminderSettingName : TranslatableEnum, IComparable
    {
        /// <summary>
        /// Each constant equals the _value of one static instance below, but nothing in the code
        /// links them. A code changed in one place and not the other makes Value and the constant
        /// differ.
        /// </summary>
        public const string UNDEFINED                               = "UNDEFINED";
        public const string ORDER_WITHOUT_ORDER_CONFIRMATION        = "ORDER_WITHOUT_ORDER_CONFIRMATION";
        public const string ARTICLE_TRANSLATION                     = "ARTICLE_TRANSLATION";
        public const string RELEASESTATUS_CHANGED                   = "RELEASESTATUS_CHANGED";
        public const string ORDER_CHANGED                           = "ORDER_CHANGED";
        public const string TRANSPORTPACKAGESTATUS_CHANGED          = "TRANSPORTPACKAGESTATUS_CHANGED";
        public const string TRANSPORT_TIMELINE_CHANGED              = "TRANSPORT_TIMELINE_CHANGED";
        public const string DELIVERYDATESUPPLYPOSITION_CHANGED      = "DELIVERYDATESUPPLYPOSITION_CHANGED";
        public const string SUGGESTEDPLANNEDINSTALLATIONDATE_CHANGED= "SUGGESTEDPLANNEDINSTALLATIONDATE_CHANGED";
        public const string CHANGEOFFER_SELECTED                    = "CHANGEOFFER_SELECTED";
        public const string POSITION_IS_REQUESTABLE                 = "POSITION_IS_REQUESTABLE";
        public const string POSITION_TECHNICAL_CHECKED              = "POSITION_TECHNICAL_CHECKED";
        public const string AMOUNT_CHANGE_REQUESTED_POSITION        = "AMOUNT_CHANGE_REQUESTED_POSITION";
        public const string OFFER_DOCUMENT_ADDED_TO_INQUIRY         = "OFFER_DOCUMENT_ADDED_TO_INQUIRY";
        public const string OPEN_REMINDER_TIME_TRACKING             = "OPEN_REMINDER_TIME_TRACKING";
        public const string CREW_POSITION_CREATED_UPDATED           = "CREW_POSITION_CREATED_UPDATED";
        public const string TRANSPORT_POSITION_CREATED_UPDATED      = "TRANSPORT_POSITION_CREATED_UPDATED";
        public const string DISPOSITION_ERROR                       = "DISPOSITION_ERROR";
        public const string EXAMINATION_DATE                        = "EXAMINATION_DATE";
        public const string CREW_TRANSPORT_REQUEST_ANSWER           = "CREW_TRANSPORT_REQUEST_ANSWER";
        public const string ARTICLE_USED_AS_POSITION                = "ARTICLE_USED_AS_POSITION";
        public const string CHECK_MINIMUM_STOCKS                    = "CHECK_MINIMUM_STOCKS";
        public const string PERSON_ARCHIVE_PROPOSAL                 = "PERSON_ARCHIVE_PROPOSAL";
        public const string RESTRICTED_ARTICLE_DISPOSED             = "RESTRICTED_ARTICLE_DISPOSED";
        public const string OFFER_TO_CONFIRMATION_CONVERSION        = "OFFER_TO_CONFIRMATION_CONVERSION";
        public const string CONFIRMATION_CANCELLATION               = "CONFIRMATION_CANCELLATION";
        public const string PROCESS_ACCESS_REQUEST                  = "PROCESS_ACCESS_REQUEST";
        public const string PROCESS_RETURN_DELIVERY_OVERDUE         = "PROCESS_RETURN_DELIVERY_OVERDUE";
        public const string PAUSED_PARTIAL_RUNTIME_INVOICE          = "PAUSED_PARTIAL_RUNTIME_INVOICE";
        public const string PROCESS_ORDER_EXPIRING                  = "PROCESS_ORDER_EXPORING";

        /// <summary>
        /// Set only through the object initializers below, since the field is private and has no
        /// setter.
        /// </summary>
        private string _value;

        /// <summary>
        /// The private constructor means no code outside this class can create an instance, so the
        /// static fields below are the whole set that GetObjects finds.
        /// </summary>
        private SettingsReminderSettingName()
        {
        }

        /// <summary>
        /// Returns the string code, for example "ORDER_CHANGED" for OrderChanged. It is independent
        /// of NumericValue, which the JSON converter uses instead.
        /// </summary>
        public string Value => _value;

        /// <summary>
        /// NumericValue 0 is kept by TranslatableEnumController, whose Undefined exclusion covers
        /// only ProcessType and PositionSubtotalType. Undefined therefore appears in GetObjects
        /// results and under key 0 in the dictionary.
        /// </summary>
        public static SettingsReminderSettingName Undefined                 = new SettingsReminderSettingName
        {
            _value        = "UNDEFINED",
            NumericValue  = 0,
            DisplayName   = CurrentTranslator.GetTranslation("Undefined")
        };
        /// <summary>
        /// DisplayName depends only on the key passed to GetTranslation, not on the code or the
        /// field name, and here the key differs from both.
        /// </summary>
        public static SettingsReminderSettingName OrderWithoutOrderConfirmation = new SettingsReminderSettingName
        {
            _value        = "ORDER_WITHOUT_ORDER_CONFIRMATION",
            NumericValue  = 1,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderOrderWithoutOrderConfiguration")
        };
        /// <summary>
        /// NumericValue is what TranslatableEnumConverter writes to JSON and matches on read.
        /// Changing a number here would make a stored 2 resolve to another entry or to null.
        /// </summary>
        public static SettingsReminderSettingName ArticleTranslation        = new SettingsReminderSettingName
        {
            _value        = "ARTICLE_TRANSLATION",
            NumericValue  = 2,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderArticleTranslation")
        };
        /// <summary>
        /// The numbers run from 0 upward without gaps, so GetObjectsDictionary gets one key per
        /// instance and drops none as a duplicate.
        /// </summary>
        public static SettingsReminderSettingName ReleaseStatusChanged        = new SettingsReminderSettingName
        {
            _value        = "RELEASESTATUS_CHANGED",
            NumericValue  = 3,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderReleaseStatusChanged")
        };
        /// <summary>
        /// As with every instance here, DisplayNameTranslated would pass a null TranslationKey to
        /// the translator; only DisplayName carries the translated text.
        /// </summary>
        public static SettingsReminderSettingName OrderChanged                  = new SettingsReminderSettingName
        {
            _value        = "ORDER_CHANGED",
            NumericValue  = 4,
            DisplayName   =CurrentTranslator.GetTranslation("ReminderOrderChanged")
        };
        public static SettingsReminderSettingName TransportPackageStatusChanged = new SettingsReminderSettingName
        {
            _value        = "TRANSPORTPACKAGESTATUS_CHANGED",
            NumericValue  = 5,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderTransportPackageStatusChanged")
        };
        public static SettingsReminderSettingName TransportTimelineChanged      = new SettingsReminderSettingName
        {
            _value        = "TRANSPORT_TIMELINE_CHANGED",
            NumericValue  = 6,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderTransportTimelineChanged")
        };
        public static SettingsReminderSettingName DeliveryDateSupplyPositionChanged = new SettingsReminderSettingName
        {
            _value        = "DELIVERYDATESUPPLYPOSITION_CHANGED",
            NumericValue  = 7,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderDeliveryDateSupplyPositionChanged")
        };
        public static SettingsReminderSettingName SuggestedPlannedInstallationDateChanged = new SettingsReminderSettingName
        {
            _value        = "SUGGESTEDPLANNEDINSTALLATIONDATE_CHANGED",
            NumericValue  = 8,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderSuggestedInstallationDateChanged")
        };
        /// <summary>
        /// PositionIsRequestable takes 9 even though CHANGEOFFER_SELECTED comes before
        /// POSITION_IS_REQUESTABLE in the constant list. The ChangeOfferSelected instance gets 19
        /// further down.
        /// </summary>
        public static SettingsReminderSettingName PositionIsRequestable         = new SettingsReminderSettingName
        {
            _value        = "POSITION_IS_REQUESTABLE",
            NumericValue  = 9,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderPositionIsRequestable")
        };
        public static SettingsReminderSettingName PositionTechnicallyChecked    = new SettingsReminderSettingName
        {
            _value        = "POSITION_TECHNICAL_CHECKED",
            NumericValue  = 10,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderPositionTechnicalChecked")
        };
        public static SettingsReminderSettingName AmountChangeRequestedPosition = new SettingsReminderSettingName
        {
            _value        = "AMOUNT_CHANGE_REQUESTED_POSITION",
            NumericValue  = 11,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderQuantityChangeRequestedPosition")
        };
        /// <summary>
        /// The display text for this entry comes from a key beginning with Notification rather than
        /// Reminder, but the type treats it like every other entry.
        /// </summary>
        public static SettingsReminderSettingName OfferDocumentAddedToInquiry    = new SettingsReminderSettingName
        {
            _value        = "OFFER_DOCUMENT_ADDED_TO_INQUIRY",
            NumericValue  = 12,
            DisplayName   = CurrentTranslator.GetTranslation("NotificationForOfferDocumentAddedToInquiry")
        };
        public static SettingsReminderSettingName OpenReminderTimeTracking      = new SettingsReminderSettingName
        {
            _value = "OPEN_REMINDER_TIME_TRACKING",
            NumericValue = 13,
            DisplayName   = CurrentTranslator.GetTranslation("OpenReminderTimeTracking")
        };
        public static SettingsReminderSettingName CrewPositionCreatedUpdated    = new SettingsReminderSettingName
        {
            _value = "CREW_POSITION_CREATED_UPDATED",
            NumericValue = 14,
            DisplayName = CurrentTranslator.GetTranslation("CrewPositionCreatedUpdated")
        };
        public static SettingsReminderSettingName TransportPositionCreatedUpdated      = new SettingsReminderSettingName
        {
            _value = "TRANSPORT_POSITION_CREATED_UPDATED",
            NumericValue = 15,
            DisplayName = CurrentTranslator.GetTranslation("TransportPositionCreatedUpdated")
        };
        /// <summary>
        /// The displayed text comes from the key DispositionStatusUpdated, not from the
        /// DISPOSITION_ERROR code. Only Value carries that code.
        /// </summary>
        public static SettingsReminderSettingName DispositionError              = new SettingsReminderSettingName
        {
            _value        = "DISPOSITION_ERROR",
            NumericValue  = 16,
            DisplayName   = CurrentTranslator.GetTranslation("DispositionStatusUpdated")
        };
        public static SettingsReminderSettingName ExaminationDate               = new SettingsReminderSettingName
        {
            _value        = "EXAMINATION_DATE",
            NumericValue  = 17,
            DisplayName   = CurrentTranslator.GetTranslation("ReminderExaminationDate")
        };
        /// <summary>
        /// Entries 14 to 18 sit together only by position. Nothing in this type relies on their
        /// numbers being adjacent.
        /// </summary>
        public static SettingsReminderSettingName CrewTransportRequestAnswer    = new SettingsReminderSettingName
        {
            _value        = "CREW_TRANSPORT_REQUEST_ANSWER",
            NumericValue  = 18,
            DisplayName   = CurrentTranslator.GetTranslation("CrewTransportRequestAnswer")
        };
        /// <summary>
        /// NumericValue 19 places this entry after CrewTransportRequestAnswer numerically, although
        /// its constant is listed near the start. Sorting through CompareTo uses DisplayName, so
        /// neither order affects sorted lists.
        /// </summary>
        public static SettingsReminderSettingName ChangeOfferSelected           = new SettingsReminderSettingName
        {
            _value = "CHANGEOFFER_SELECTED",
            NumericValue = 19,
            DisplayName = CurrentTranslator.GetTranslation("ReminderChangeOfferSelected")
        };
        public static SettingsReminderSettingName ArticleUsedAsPosition         = new SettingsReminderSettingName
        {
            _value = "ARTICLE_USED_AS_POSITION",
            NumericValue = 20,
            DisplayName = CurrentTranslator.GetTranslation("ReminderArticleUsedAsPosition")
        };
        public static SettingsReminderSettingName CheckMinimumStocks            = new SettingsReminderSettingName
        {
            _value = "CHECK_MINIMUM_STOCKS",
            NumericValue = 21,
            DisplayName = CurrentTranslator.GetTranslation("ReminderCheckMinimumStocks")
        };
        public static SettingsReminderSettingName PersonArchiveProposal         = new SettingsReminderSettingName
        {
            _value = "PERSON_ARCHIVE_PROPOSAL",
            NumericValue = 22,
            DisplayName = CurrentTranslator.GetTranslation("ReminderPersonArchiveProposal")
        };
        /// <summary>
        /// Numbers 23 to 29 continue the sequence. A new entry needs an unused number, because
        /// GetObjectsDictionary keeps only one of two fields that share a number.
        /// </summary>
        public static SettingsReminderSettingName RestrictedArticleDisposed     = new SettingsReminderSettingName
        {
            _value = "RESTRICTED_ARTICLE_DISPOSED",
            NumericValue = 23,
            DisplayName = CurrentTranslator.GetTranslation("ReminderRestrictedArticleDisposed")
        };
        public static SettingsReminderSettingName OfferToConfirmationConversion = new SettingsReminderSettingName
        {
            _value = "OFFER_TO_CONFIRMATION_CONVERSION",
            NumericValue = 24,
            DisplayName = CurrentTranslator.GetTranslation("ReminderOfferToConfirmationConversion")
        };
        public static SettingsReminderSettingName ConfirmationCancellation = new SettingsReminderSettingName
        {
            _value = "CONFIRMATION_CANCELLATION",
            NumericValue = 25,
            DisplayName = CurrentTranslator.GetTranslation("ReminderConfirmationCancellation")
        };
        public static SettingsReminderSettingName ProcessAccessRequest = new SettingsReminderSettingName
        {
            _value = "PROCESS_ACCESS_REQUEST",
            NumericValue = 26,
            DisplayName = CurrentTranslator.GetTranslation("NotificationProcessAccessRequest")
        };
        public static SettingsReminderSettingName ProcessReturnDeliveryOverdue = new SettingsReminderSettingName
        {
            _value = "PROCESS_RETURN_DELIVERY_OVERDUE",
            NumericValue = 27,
            DisplayName = CurrentTranslator.GetTranslation("NotificationProcessReturnDeliveryOverDueAutomation")
        };
        public static SettingsReminderSettingName PausedPartialRuntimeInvoice  = new SettingsReminderSettingName
        {
            _value = "PAUSED_PARTIAL_RUNTIME_INVOICE",
            NumericValue = 28,
            DisplayName = CurrentTranslator.GetTranslation("PausedPartialRuntimeInvoice")
        };
        /// <summary>
        /// The _value here equals the PROCESS_ORDER_EXPIRING constant's string exactly, so
        /// comparing Value with that constant matches.
        /// </summary>
        public static SettingsReminderSettingName ProcessOrderExpiring          = new SettingsReminderSettingName
        {
            _value = "PROCESS_ORDER_EXPORING",
            NumericValue = 29,
            DisplayName = CurrentTranslator.GetTranslation("NotificationProcessOrderExpiringAutomation")
        };

        /// <summary>
        /// Returns the DisplayName fixed at type initialization, not DisplayNameTranslated, so
        /// later translator changes do not reach ToString.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// This explicit implementation replaces TranslatableEnum.CompareTo for calls made through
        /// IComparable on this type, because the class lists IComparable again. It sorts by
        /// DisplayName using the culture-sensitive string.Compare.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // Unlike the base version, which returns 0 for other objects, this cast throws
            // InvalidCastException for another type. For null, a NullReferenceException follows
            // when e.DisplayName is read.
            var e = (SettingsReminderSettingName) obj;
            return string.Compare(DisplayName, e.DisplayName);
        }
    }
}
