/*
 * Holds a position's identifying strings, an integer amount and optional first and last days as
 * nullable DateTimeOffset values, with no logic.
 */
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class JsonPosition
    {
        public string Hashcode { get; set; }
        public string Name { get; set; }
        public string PositionType { get; set; }
        public string ArticleType { get; set; }

        public int Amount { get; set; }    
        public DateTimeOffset? FirstDay { get; set; }
        public DateTimeOffset? LastDay { get; set; }
    }
}
