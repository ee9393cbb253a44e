/*
 * Plain data holder pairing a timestamp with subject and details text, without logic.
 */
using System;

namespace CyraRex.Controller
{
    public class ReminderNoticeHistoryHelper
    {
        public DateTime DateTime { get; set; }
        public string Subject { get; set; }
        public string Details { get; set; }
    }
}
