/*
 * Plain data holders: SearchResult carries a process's charged amount, summary hashcode,
 * working-day range and variation, and SearchEntry pairs an article with a working-day text.
 */
using System;
using System.Linq.Expressions;

namespace IxriNo.DataWarehouse.Controller
{
    public class SearchResult
    {
        public decimal ChargedAmount;
        public string SummaryHashcode;
        public DateTime FirstWorkingDay;
        public DateTime LastWorkingDay;
        public Models.Enum.ProcessVariation ProcessVariation;
    }

    public class SearchEntry
    {
        public string Article;
        public string WorkingDay;
    }
}
