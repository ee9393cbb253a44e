/*
 * Stores stock thresholds for one article in one warehouse in the "warehousearticles" table: a
 * warehouse reference, an article summary, and minimum, reorder and maximum levels as decimals.
 * Clone copies all five onto an instance the caller supplies, sharing the warehouse and summary
 * references.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass("warehousearticles", "DateCreated", "DateChanged", "Deleted")]
    public class WarehouseArticle : StorableBase
    {
        private Warehouse _warehouse;
        private ArticleSummary _summary;
        private decimal _minimumStockLevel;
        private decimal _reorderLevel;
        private decimal _maximumStockLevel;

        [StorableProperty]
        public Warehouse Warehouse
        {
            get => _warehouse;
            set => SetPropertyField(ref _warehouse, value, nameof(Warehouse));
        }

        /// <summary>
        /// The article summary is written to the ArticleHashcode column rather than one named after
        /// the property.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ArticleHashcode")]
        public ArticleSummary Summary
        {
            get => _summary;
            set => SetPropertyField(ref _summary, value, nameof(Summary));

        }

        /// <summary>
        /// The three levels default to 0. Nothing here requires minimum ≤ reorder ≤ maximum.
        /// </summary>
        [StorableProperty]
        public decimal MinimumStockLevel
        {
            get => _minimumStockLevel;
            set => SetPropertyField(ref _minimumStockLevel, value, nameof(MinimumStockLevel));

        }

        [StorableProperty]
        public decimal ReorderLevel
        {
            get => _reorderLevel;
            set => SetPropertyField(ref _reorderLevel, value, nameof(ReorderLevel));
        }

        [StorableProperty]
        public decimal MaximumStockLevel
        {
            get => _maximumStockLevel;
            set => SetPropertyField(ref _maximumStockLevel, value, nameof(MaximumStockLevel));
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// Clonen
        /// </summary>
        /// <param name="clonedWa"></param>
        public void Clone(ref WarehouseArticle clonedWa)
        {
            // Hashcode and the timestamps are not copied. The target must already exist because
            // the ref parameter is not reassigned.
            clonedWa.Warehouse = Warehouse;
            clonedWa.Summary = Summary;
            clonedWa.MinimumStockLevel = MinimumStockLevel;
            clonedWa.MaximumStockLevel = MaximumStockLevel;
            clonedWa.ReorderLevel = ReorderLevel;

        }

    }
}
