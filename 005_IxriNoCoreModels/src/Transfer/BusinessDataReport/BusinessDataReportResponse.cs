/*
 * Result of a business data report call: a success flag, a message and a list of entries. Every
 * entry field is a string, including dates, flags, amounts and currency, so callers must parse
 * them, and the formatting depends on whoever fills them.
 */
using IxriNo.Core.Models.Transfer.Storable;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.BusinessDataReport
{
    public class BusinessDataReportResponse
    {
        /// <summary>
        /// The entry list is created up front, so a fresh response can be appended to without a
        /// null check, though assigning null later is still possible.
        /// </summary>
        public BusinessDataReportResponse()
        {
            BusinessDataReportResponseEntries = new List<BusinessDataReportResponseEntry>();
        }

        public bool Result { get; set; }
        public string Message { get; set; }
        public List<BusinessDataReportResponseEntry> BusinessDataReportResponseEntries { get; set; }
    }

    public class BusinessDataReportResponseEntry
    {
        public string TimeStamp { get; set; }
        public string ProjectIdentifier { get; set; }
        public string ProjectTitle { get; set; }
        public string ProcessHashcode { get; set; }
        public string RootProcessHashcode { get; set; }
        public string ProcessType { get; set; }
        public string ProcessVariation { get; set; }
        public string ProcessDate { get; set; }
        public string ProcessIdentifier { get; set; }
        public string ProcessEventName { get; set; }
        public string ProcessFirstWorkingDay { get; set; }
        public string ProcessLastWorkingDay { get; set; }
        public string ProcessFirstPaidWorkingDay { get; set; }
        public string ProcessLastPaidWorkingDay { get; set; }
        /// <summary>
        /// Flags such as cancelled and archived are strings rather than bools, so the producer
        /// decides how true and false are spelled.
        /// </summary>
        public string ProcessIsCancelled { get; set; }
        public string ProcessIsArchived { get; set; }
        public string ProcessCustomerNumber { get; set; }
        public string ProcessCustomerCompany { get; set; }
        public string ProcessProjectManagerName { get; set; }
        public string ProcessProductionType { get; set; }
        public string ProcessSourceWarehouseName { get; set; }
        public string ProcessEventCity { get; set; }
        public string ProcessDeliveryDate { get; set; }
        public string ProcessCurrency { get; set; }
        public string ProcessProbability { get; set; }
        public string ProcessTotalBudget { get; set; }
        public string ProcessTotalNetPrecalculated { get; set; }
        public string ProcessTotalInvoicedNetPrecalculated { get; set; }
        /// <summary>
        /// Invoice identifiers arrive as one string, not a list, and no separator is defined on
        /// this type.
        /// </summary>
        public string ProcessInvoiceIdentifiers { get; set; }

    }
}
