/*
 * Maps a cost center to the variant kept for one warehouse by searching the collection for a cost
 * center with the same parent and that warehouse.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class CostCenterController
    {
		public static CostCenter GetWarehouseSpecificCostCenter(DataCollection dataCollection, CostCenter costCenter, Warehouse warehouse)
		{
			// A child cost center is first replaced by its parent, and one without a parent stays
			// as it is, so the search always starts from the top of a two-level pair.
			CostCenter returnCostCenter = costCenter?.Parent ?? costCenter;

			if (returnCostCenter != null && warehouse != null)
			{
				CostCenter warehouseSpecificCostCenter = dataCollection.CostCenters.Where(c => c.Parent?.Hashcode == returnCostCenter.Hashcode && c.Warehouse?.Hashcode == warehouse.Hashcode).FirstOrDefault();
				returnCostCenter = warehouseSpecificCostCenter ?? returnCostCenter;
			}

			return returnCostCenter;
		}
	}
}
