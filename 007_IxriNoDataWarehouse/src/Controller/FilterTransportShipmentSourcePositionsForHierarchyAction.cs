/*
 * Keeps only the source positions whose content belongs to the given position subgroup. If no
 * subgroup is set, every input position is passed through to ResultSet.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public class FilterTransportShipmentSourcePositionsForHierarchyAction : BasicExtractControllerAction<
        TransportShipmentSourcePosition, TransportShipmentSourcePosition>
    {
        public PositionSubGroup PositionSubGroup { get; set; }

        public override void Execute()
        {
            ResultSet = new List<TransportShipmentSourcePosition>();
            ControllerActionExecuter.Execute(this, ExecutionBehaviour, ErrorLevel,
                delegate (TransportShipmentSourcePosition data)
                {
                    // A null PositionSubGroup turns the filter off; otherwise the content's
                    // SubGroupHashcode must match exactly.
                    if (PositionSubGroup == null || data.Content.SubGroupHashcode == PositionSubGroup.Hashcode)
                    {
                        ResultSet.Add(data);
                    }
                });
        }

        /// <summary>
        /// The per-item delegate is empty, so validation adds no errors of its own.
        /// </summary>
        public override void Validate()
        {
            ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel,
                delegate (TransportShipmentSourcePosition data)
                {

                });
        }
    }
}
