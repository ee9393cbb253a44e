/*
 * Prepares ProcessStatus for use through the storable controller and the translatable enum
 * collection. Setup installs a delegate that maps a stored number to a collection object. It then
 * registers twenty-seven statuses, covering confirmation, packing, loading, delivery, retrieval,
 * invoicing, payment and option states.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultProcessStatusCollection : StaticTranslatableEnumCollection<ProcessStatus>
    {
        public static void Setup()
        {
            // Setup must run after DataCollection.CurrentInstance is available, because the
            // controller is reached through it before any status is registered.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ProcessStatus), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ProcessStatus>.GetObject((int)numericValue);
            });

            #region [Setup Enum For ProcessStatus]


            // Registration starts with Open; unlike ProcessProjectStatus, this list registers no
            // Undefined member.
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Open);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Confirmed);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.PartialPacked);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Packed);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Laded);
            // Partial and full states are separate members, for example PartialDelivered and
            // Delivered, and each is registered by its own call.
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.PartialDelivered);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Delivered);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.PartialRetrieved);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Retrieved);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Waiting);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Unclear);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Blocked);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Sent);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Reminded);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Paid);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Finished);
            // DirectDelivery, FromWarehouse and DirectDeliveryAndFromWarehouse are three distinct
            // registrations. The combined member is its own entry and is not derived here from the
            // other two.
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.DirectDelivery);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.FromWarehouse);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.DirectDeliveryAndFromWarehouse);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Invoiced);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.PartialInvoiced);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Checked);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Planned);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Cancelled);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.Rejected);
            // FirstOption and SecondOption close the list. A status added to the enum is only
            // registered by Setup once a matching call is added.
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.FirstOption);
            StaticTranslatableEnumCollection<ProcessStatus>.RegisterObject(ProcessStatus.SecondOption);


            #endregion
        }
    }
}
