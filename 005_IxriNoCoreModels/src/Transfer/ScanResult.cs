/*
 * Answers a scan request by its hashcode; Success starts true, so only failures need setting.
 */
using IxriNo.Core.Models.Enum;

namespace IxriNo.Core.Models.Transfer
{
    public class ScanResult
    {
        public string RequestHashcode { get; set; }
        public bool Success { get; set; } = true;
        public ScanResultFailReason FailReason { get; set; }
    }
}
