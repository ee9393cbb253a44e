/*
 * Window contract for editing supplies. Initialize takes the data collection plus an optional
 * supply and supplier list, and afterwards callers read the supplies, the parent summary and
 * Saved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    public interface ISupplyHandler : IWindow
    {
        ArticleSummary ParentArticleSummary { get; }
        List<Supply> Supplies { get; }
        ObservableCollection<Supplier> Supplier { get; set; }
        bool Saved { get; }

        void Initialize(DataCollection dataCollection, Supply supply = null, List<Supplier> suppliers = null);
    }
}
