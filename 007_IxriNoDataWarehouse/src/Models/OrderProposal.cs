/*
 * Represents one stock level record for an article summary in a warehouse: both hashcodes plus the
 * minimum, reorder, maximum and current levels. A static method fills an existing instance from
 * one data reader row. Two flags compare the current level against the reorder and maximum levels
 * so a grid can highlight the row.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;

namespace IxriNo.DataWarehouse.Models
{
    public class OrderProposal
    {
        public string SummaryHashcode { get; set; }
        public ArticleSummary Summary { get; set; }
        public string WarehouseHashcode { get; set; }
        public Warehouse Warehouse { get; set; }
        public decimal MinimumStockLevel { get; set; }
        public decimal ReorderLevel { get; set; }
        public decimal MaximumStockLevel { get; set; }
        public decimal CurrentLevel { get; set; }

        /// <summary>
        /// Fills only the hashcodes and the four numeric levels, leaving the Summary and Warehouse
        /// objects as they were. Does nothing if either the target or the reader is null.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, OrderProposal orderProposal, IDataReader reader)
        {
            if (orderProposal != null && reader != null)
            {
                orderProposal.SummaryHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "SummaryHashcode");
                orderProposal.WarehouseHashcode = IxriNo.Core.Storing.Controller.ReaderConversion.ToString(reader, "WarehouseHashcode");
                orderProposal.MinimumStockLevel = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "MinimumStockLevel");
                orderProposal.ReorderLevel = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "ReorderLevel");
                orderProposal.MaximumStockLevel = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "MaximumStockLevel");
                orderProposal.CurrentLevel = IxriNo.Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "CurrentLevel");
            }
        }

        public bool HighlightRowUnderMin
        {
            get
            {
                // Compares against ReorderLevel, not MinimumStockLevel. Current 4 with reorder 5
                // is highlighted, but equal levels are not.
                return this.CurrentLevel < this.ReorderLevel;
            }
        }
        public bool HighlightRowOverMax
        {
            get
            {
                // Strictly greater: current 10 with maximum 10 is not highlighted, while 11 is.
                return this.CurrentLevel > this.MaximumStockLevel;
            }
        }
    }
}
