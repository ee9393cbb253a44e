/*
 * Keeps only the positions that belong to one position sub-group, matched by hashcode, or all of
 * them when no sub-group is set.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public class FilterPositionsForHierarchyAction : BasicExtractControllerAction<Position, Position>
    {
        public PositionSubGroup PositionSubGroup { get; set; }

        public override void Execute()
        {
            ResultSet = new List<Position>();
            ControllerActionExecuter.Execute<Position>(this, ExecutionBehaviour, ErrorLevel, (data) =>
            {
                // A null PositionSubGroup disables the filter, so every item passed in is kept;
                // otherwise SubGroupHashcode must equal the sub-group's Hashcode exactly.
                if (PositionSubGroup == null || data.SubGroupHashcode == PositionSubGroup.Hashcode)
                    ResultSet.Add(data);
            });
        }

        public override void Validate()
        {
            ControllerActionExecuter.Execute<Position>(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
            {
                // no relevant data
            });
        }

    }
}
