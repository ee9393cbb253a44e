/*
 * Declares three shared instances of a translatable enum, pairing the numeric values 0, 1 and 2
 * with translation keys. There is no registry or lookup method, so callers reach the values only
 * through these static fields.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ArticleInstanceSummaryManagementType : TranslatableEnum
    {
        public static ArticleInstanceSummaryManagementType Summary = new ArticleInstanceSummaryManagementType
        {
            NumericValue = 0,
            TranslationKey = "Summary"
        };

        public static ArticleInstanceSummaryManagementType Instance = new ArticleInstanceSummaryManagementType
        {
            NumericValue = 1,
            TranslationKey = "Instance"
        };

        public static ArticleInstanceSummaryManagementType Both = new ArticleInstanceSummaryManagementType
        {
            NumericValue = 2,
            TranslationKey = "Both"
        };
    }
}
