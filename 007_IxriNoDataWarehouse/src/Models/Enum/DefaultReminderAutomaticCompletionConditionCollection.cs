/*
 * Registers ReminderAutomaticCompletionCondition with the storable controller so that stored
 * numbers map back to collection objects. It then adds seven conditions, from Undefined through
 * InquiryAccessoryAdded, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultReminderAutomaticCompletionConditionCollection : StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>
    {
        public static void Setup()
        {

            // DataCollection.CurrentInstance is dereferenced here before any condition is
            // registered; if it is null, Setup throws NullReferenceException and registers
            // nothing.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ReminderAutomaticCompletionCondition), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.GetObject((int)numericValue);
            });


            // Each condition is a separate member with its own call, so a condition added to the
            // enum is not registered by Setup until a line is added here.
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.Undefined);
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.OrderHasConfirmation);
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.ArticleIsChecked);
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.ReleaseStatusChanged);
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.GrantProcessAccess);
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.PositionArticleChanged);
            StaticTranslatableEnumCollection<ReminderAutomaticCompletionCondition>.RegisterObject(ReminderAutomaticCompletionCondition.InquiryAccessoryAdded);
        }
    }
}
