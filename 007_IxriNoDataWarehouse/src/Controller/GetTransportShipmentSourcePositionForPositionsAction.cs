/*
 * Wraps each input Position in a new TransportShipmentSourcePosition, one result per position in
 * input order. Each wrapper copies the position's charged amount, serials and articles, and gets a
 * subgroup label of the form "process identifier->subgroup path".
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// The serials and articles are contained in the position itself.
    /// </summary>
    public class GetTransportShipmentSourcePositionForPositionsAction : BasicExtractControllerAction<
        Position, TransportShipmentSourcePosition>
    {

        public override void Execute()
        {
            ResultSet = new List<TransportShipmentSourcePosition>();
            ControllerActionExecuter.Execute(this, ExecutionBehaviour, ErrorLevel,
                delegate (Position data)
                {
                    TransportShipmentSourcePosition shippingSource = new TransportShipmentSourcePosition();
                    shippingSource.Content = data;
                    // The label is built from the owning process identifier and the position's
                    // subgroup path, joined by "->".
                    shippingSource.SubGroup = string.Format("{0}->{1}", data.Process.Identifier, data.PositionSubGroupPath);
                    shippingSource.ChargedAmount = data.ChargedAmount;
                    // Serials are copied into a new list, so later changes to this list do not
                    // alter the position's own collection.
                    shippingSource.Serials = data.Serials.ToList();
                    // Article links without an Article are skipped, so the list holds only the
                    // linked articles.
                    shippingSource.Articles = data.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList();

                    ResultSet.Add(shippingSource);
                });
        }

        /// <summary>
        /// The per-item delegate is empty, so validation adds no errors of its own.
        /// </summary>
        public override void Validate()
        {
            ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel,
                delegate (Position data)
                {


                });
        }
    }
}
