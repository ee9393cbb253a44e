/*
 * Holds search criteria: a position hashcode, a summary hashcode and optional start and end dates,
 * which may be null. The constructor only copies its arguments.
 */
using System;

namespace IxriNo.DataWarehouse.Controller
{
    public class Search
    {
        public string SummaryHashcode;
        public string PositionHashcode;
        public DateTime? Start;
        public DateTime? End;

        public Search(string positionHashcode, string summaryHashcode, DateTime? start, DateTime? end)
        {
            PositionHashcode = positionHashcode;
            SummaryHashcode = summaryHashcode;
            Start = start;
            End = end;
        }
    }
}
