/*
 * Input for a business data report call. It carries a client ID, user credentials, an action name
 * and a date range filter whose mode, type and two parameters are raw strings, parsed nowhere
 * here.
 */
using System;

namespace IxriNo.Core.Models.Transfer.BusinessDataReport
{
    public class BusinessDataReportRequest
    {
        public int ClientId { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string Action { get; set; }
        public string DateRangeFilterMode { get; set; }
        public string DateRangeFilterType { get; set; }
        public string DateRangeFilterParam1 { get; set; }
        public string DateRangeFilterParam2 { get; set; }
    }
}
