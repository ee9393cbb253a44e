/*
 * Defines five export states as static instances with translation keys.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ExportStatus : TranslatableEnum
    {
        public ExportStatus()
        {

        }

        /// <summary>
        /// Numbering runs from Pending at 0 through Sending, Send and Canceled to Error at 4; a
        /// stored value maps back through these numbers.
        /// </summary>
        public static ExportStatus Pending = new ExportStatus() { NumericValue = 0, TranslationKey = "ExportStatusPending" };
        public static ExportStatus Sending = new ExportStatus() { NumericValue = 1, TranslationKey = "ExportStatusSending" };
        public static ExportStatus Send = new ExportStatus() { NumericValue = 2, TranslationKey = "ExportStatusSend" };
        public static ExportStatus Canceled = new ExportStatus() { NumericValue = 3, TranslationKey = "ExportStatusCanceled" };
        public static ExportStatus Error = new ExportStatus() { NumericValue = 4, TranslationKey = "ExportStatusError" };
    }
}
