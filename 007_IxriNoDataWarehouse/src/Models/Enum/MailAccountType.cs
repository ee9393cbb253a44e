/*
 * Declares one mail account type, POP3, with numeric code 0.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class MailAccountType : TranslatableEnum
    {
        public static MailAccountType POP3 = new MailAccountType { NumericValue = 0, TranslationKey = "POP3" };
    }
}
