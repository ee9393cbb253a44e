/*
 * Defines the release states as static instances numbered -1 to 2, each named through
 * TranslationKey.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ReleaseStatus : TranslatableEnum
    {
        /// <summary>
        /// -1 is Undefined, so 0 already means a real state, NoApproval.
        /// </summary>
        public static ReleaseStatus Undefined = new ReleaseStatus() { NumericValue = -1, TranslationKey = "ReleaseStatusUndefined" };
        public static ReleaseStatus NoApproval = new ReleaseStatus() { NumericValue = 0, TranslationKey = "ReleaseStatusNoApproval" };
        public static ReleaseStatus Approval = new ReleaseStatus() { NumericValue = 1, TranslationKey = "ReleaseStatusApproval" };
        public static ReleaseStatus ChangeOffer = new ReleaseStatus() { NumericValue = 2, TranslationKey = "ReleaseStatusChangeOffer" };
    }
}
