/*
 * Works out what is still left to plan of each shipment source position after the given transport
 * packages. The items are changed in place, and only those with a positive amount remain in
 * ResultSet.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxriNo.DataWarehouse.Controller
{
	public class FilterTransportShipmentSourcePositionsForPlannedAction : BasicExtractControllerAction<TransportShipmentSourcePosition, TransportShipmentSourcePosition>
	{
		public List<TransportPackage> TransportPackages { get; set; }

		public override void Execute()
		{
			ResultSet = new List<TransportShipmentSourcePosition>();

			ControllerActionExecuter.Execute(this, this.ExecutionBehaviour, this.ErrorLevel, (data) =>
			{
				// Example: a source amount of 10, with non-deleted package positions of 4 and 3
				// pointing at its hash code, leaves 3.
				data.ChargedAmount = data.ChargedAmount - TransportPackages.SelectMany(tp => tp.Positions).Where(pos => !pos.IsDeleted && pos.SourcePositionHashcode == data.Content.Hashcode).Sum(pos => pos.ChargedAmount);
				// Serials and article instances from every package position, deleted or not and
				// whatever their source, are removed from this item's lists.
				foreach (Serial item in TransportPackages.SelectMany(tp => tp.Positions).SelectMany(tp => tp.Serials))
				{
					data.Serials.Remove(item);
				}
				foreach (ArticleInstance item in TransportPackages.SelectMany(tp => tp.Positions).SelectMany(tp => tp.Articles))
				{
					data.Articles.Remove(item);
				}
				if (data.ChargedAmount > 0)
				{
					ResultSet.Add(data);
				}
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
