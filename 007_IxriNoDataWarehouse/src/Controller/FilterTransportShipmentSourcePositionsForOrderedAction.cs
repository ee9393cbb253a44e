/*
 * Reduces each source position's ChargedAmount by the quantities already ordered for its content
 * and keeps only positions with something left.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class FilterTransportShipmentSourcePositionsForOrderedAction : BasicExtractControllerAction<TransportShipmentSourcePosition, TransportShipmentSourcePosition>
    {
        public List<SiteOrderEntry> OrderedBefore { get; set; }

        public override void Execute()
        {
            ResultSet = new List<TransportShipmentSourcePosition>();
            ControllerActionExecuter.Execute<TransportShipmentSourcePosition>(this, ExecutionBehaviour, ErrorLevel, (data) =>
            {
                // This writes into the passed object itself; OrderedBefore must be set, and
                // entries match on Content.Hashcode. Example: ChargedAmount 10 with entries of 4
                // and 6 drops to 0 and is not kept, while 10 with a single entry of 4 leaves 6.
                data.ChargedAmount -= OrderedBefore.Where(soe => soe.PositionHashcode == data.Content.Hashcode).Sum(soe => soe.Quantity);
                if (data.ChargedAmount > 0)
                    ResultSet.Add(data);
            });
        }

        public override void Validate()
        {
            ControllerActionExecuter.Execute<TransportShipmentSourcePosition>(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
            {
                // no relevant data
            });
        }

    }
}
