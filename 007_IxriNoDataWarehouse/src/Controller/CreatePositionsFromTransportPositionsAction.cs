/*
 * Builds storable positions from transport positions. Each item's source position is looked up by
 * hash code in SourcePositions and cloned. The clone takes the item's charged amount, article
 * instances, serials and override weight, and goes into a fresh ResultSet. Items with no matching
 * source add nothing.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace IxriNo.DataWarehouse.Controller
{
	public class CreatePositionsFromTransportPositionsAction : BasicExtractControllerAction<TransportPosition, IxriNo.DataWarehouse.Models.Storable.Position>
	{
		public DataCollection DataCollection { get; set; }
		public List<IxriNo.DataWarehouse.Models.Storable.Position> SourcePositions { get; set; }

		public override void Execute()
		{
			ResultSet = new List<IxriNo.DataWarehouse.Models.Storable.Position>();

			ControllerActionExecuter.Execute(this, this.ExecutionBehaviour, this.ErrorLevel, (data) =>
			{
				// It is allocated first because Clone fills it through a ref parameter.
				var clonedPosition = new IxriNo.DataWarehouse.Models.Storable.Position();
				var pos = SourcePositions.FirstOrDefault(p => p.Hashcode == data.SourcePositionHashcode);
				if (pos != null)
				{
					pos.Clone(ref clonedPosition);
					clonedPosition.ChargedAmount = data.ChargedAmount;
					// The lists are cleared so the clone holds only the transport position's
					// articles and serials, not the source's.
					clonedPosition.Articles.Clear();
					clonedPosition.Serials.Clear();
					clonedPosition.Articles.AddRange(PositionArticle.GetList(data.Articles));
					clonedPosition.Serials.AddRange(data.Serials);
					clonedPosition.OverrideWeight = data.OverrideWeight;
					ResultSet.Add(clonedPosition);
				}
			});
		}

		public override void Validate()
		{
		}
	}
}
