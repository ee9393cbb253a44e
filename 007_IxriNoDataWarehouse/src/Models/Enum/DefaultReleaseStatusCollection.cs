/*
 * Registers ReleaseStatus for numeric lookup through the storable controller, then adds four
 * members, Undefined, NoApproval, Approval and ChangeOffer, to the translatable enum collection.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultReleaseStatusCollection : StaticTranslatableEnumCollection<ReleaseStatus>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ReleaseStatus), delegate (object numericValue)
            {
                return StaticTranslatableEnumCollection<ReleaseStatus>.GetObject((int)numericValue);
            });

            #region [Setup Enum For ReleaseStatus]

            // The surrounding region is only an editor grouping and changes nothing about the
            // order or effect of these four calls.
            StaticTranslatableEnumCollection<ReleaseStatus>.RegisterObject(ReleaseStatus.Undefined);
            StaticTranslatableEnumCollection<ReleaseStatus>.RegisterObject(ReleaseStatus.NoApproval);
            StaticTranslatableEnumCollection<ReleaseStatus>.RegisterObject(ReleaseStatus.Approval);
            StaticTranslatableEnumCollection<ReleaseStatus>.RegisterObject(ReleaseStatus.ChangeOffer);


            #endregion
        }
    }
}
