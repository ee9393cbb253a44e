/*
 * Prepares processes for use. A process that has not loaded its positions loads them, computes
 * display indexes and, when CalculateOrderedQuantity is set, ordered quantities. Every process is
 * augmented against DataCollection on each run.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxriNo.DataWarehouse.Controller
{
	public class LoadProcessesAction : BasicControllerAction<Process>
	{
		public DataCollection DataCollection { get; set; }
		public bool CalculateOrderedQuantity { get; set; }

		public override void Execute()
		{
			ControllerActionExecuter.Execute(this, this.ExecutionBehaviour, this.ErrorLevel, (data) =>
			{
				// The flag limits loading and index calculation to once per process; the
				// augmentation below runs regardless.
				if (!data.PositionsLoaded)
				{
					data.Load();
					Position.CalculatePositionDisplayIndex(DataCollection.Configuration, data.Positions, data.PositionSubGroups);

					if (CalculateOrderedQuantity)
					{
						OrderConnectionController.CalculatePositionOrderedQuantity(DataCollection, data, data.Positions);
					}
				}
				data.AugmentAll(DataCollection, null);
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
