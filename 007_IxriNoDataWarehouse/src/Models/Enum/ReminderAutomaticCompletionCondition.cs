/*
 * Declares seven shared TranslatableEnum instances, Undefined and six named conditions, numbered 0
 * to 6 in declaration order. Each sets only NumericValue and a TranslationKey formed from the
 * class name followed by the member name.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    using System;

    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Config;

    public class ReminderAutomaticCompletionCondition : TranslatableEnum
    {
        /// <summary>
        /// Undefined takes 0, so the named conditions start at 1.
        /// </summary>
        public static ReminderAutomaticCompletionCondition Undefined = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 0,
            TranslationKey = "ReminderAutomaticCompletionConditionUndefined",
        };

        /// <summary>
        /// OrderHasConfirmation at 1 through PositionArticleChanged at 5 follow in declaration
        /// order without gaps.
        /// </summary>
        public static ReminderAutomaticCompletionCondition OrderHasConfirmation = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 1,
            TranslationKey = "ReminderAutomaticCompletionConditionOrderHasConfirmation",
        };

        public static ReminderAutomaticCompletionCondition ArticleIsChecked = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 2,
            TranslationKey = "ReminderAutomaticCompletionConditionArticleIsChecked",
        };

        public static ReminderAutomaticCompletionCondition ReleaseStatusChanged = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 3,
            TranslationKey = "ReminderAutomaticCompletionConditionReleaseStatusChanged",
        };

        public static ReminderAutomaticCompletionCondition GrantProcessAccess = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 4,
            TranslationKey = "ReminderAutomaticCompletionConditionGrantProcessAccess",
        };

        public static ReminderAutomaticCompletionCondition PositionArticleChanged = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 5,
            TranslationKey = "ReminderAutomaticCompletionConditionPositionArticleChanged",
        };
        /// <summary>
        /// InquiryAccessoryAdded holds the highest value, 6, and follows the same key pattern,
        /// ReminderAutomaticCompletionConditionInquiryAccessoryAdded.
        /// </summary>
        public static ReminderAutomaticCompletionCondition InquiryAccessoryAdded = new ReminderAutomaticCompletionCondition
        {
            NumericValue = 6,
            TranslationKey = "ReminderAutomaticCompletionConditionInquiryAccessoryAdded",
        };
    }
}
