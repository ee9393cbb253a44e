/*
 * Extract action over shipment source positions with a Warehouse property. Execute replaces
 * ResultSet with a new empty list and runs the executer with a callback that adds nothing, so
 * ResultSet is empty afterwards. Validate likewise runs an empty callback over all items.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxriNo.DataWarehouse.Controller
{
	public class FilterTransportShipmentSourcePositionsForWarehouseAction : BasicExtractControllerAction<TransportShipmentSourcePosition, TransportShipmentSourcePosition>
	{
		public IxriNo.DataWarehouse.Models.Storable.Warehouse Warehouse { get; set; }

		public override void Execute()
		{
			ResultSet = new List<TransportShipmentSourcePosition>();

			ControllerActionExecuter.Execute(this, this.ExecutionBehaviour, this.ErrorLevel, (data) =>
			{
			});
		}

		public override void Validate()
		{
			ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
			{
			});
		}
	}
}
