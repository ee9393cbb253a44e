/*
 * Caps each source position's ChargedAmount at the amount that can be planned from a source
 * warehouse and keeps positions with a positive remainder. The plannable amount is the sum of
 * three parts read from DataCollection.CurrentInstance: stock of the article for the same process
 * in that warehouse's storage places, open order positions delivering the article into the
 * warehouse, and not yet shipped transport packages from the same process heading to the
 * warehouse.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class FilterTransportShipmentSourcePositionsForRestrictedPlanningAction : BasicExtractControllerAction<TransportShipmentSourcePosition, TransportShipmentSourcePosition>
    {
        public List<TransportPackage> TransportPackages { get; set; }
        public Warehouse SourceWarehouse { get; set; }

        public override void Execute()
        {
            ResultSet = new List<TransportShipmentSourcePosition>();
            ControllerActionExecuter.Execute<TransportShipmentSourcePosition>(this, ExecutionBehaviour, ErrorLevel, (data) =>
            {
                decimal plannableAmount = 0m;
                plannableAmount += GetAvailableAmountInWarehouse(data.Content.ArticleSummary, data.Content.Process, SourceWarehouse);
                plannableAmount += GetOrderedAmountForWarehouse(data.Content.ArticleSummary, data.Content.Process, SourceWarehouse);
                plannableAmount += GetPlannedTransportAmountForWarehouse(data.Content.Hashcode, data.Content.Process, SourceWarehouse);
                // Example: ChargedAmount 10 with stock 3, open orders 2 and planned transports 1
                // gives a plannable amount of 6, so ChargedAmount becomes 6 on the passed object;
                // with all three at 0 it becomes 0 and the position is dropped.
                data.ChargedAmount = Math.Min(data.ChargedAmount, plannableAmount);
                if (data.ChargedAmount > 0)
                    ResultSet.Add(data);
            });
        }

        private decimal GetPlannedTransportAmountForWarehouse(string sourcePositionHashcode, Process process, Warehouse sourceWarehouse) =>
            DataCollection.CurrentInstance.TransportPackages
                .Where((tp) => {
                    // A package counts only when its source process is the same and its parent
                    // shipment targets the source warehouse; a missing parent shipment yields
                    // null, which excludes the package unless the source warehouse is also null.
                    if (tp.SourceProcess == process)
                        if (tp.ParentShipment?.TargetWarehouse == sourceWarehouse)
                            return tp.Status != TransportPackageStatus.Shipped;
                    return false;
                })
                .SelectMany((tp) => tp.Positions)
                .Where(p => p.SourcePositionHashcode == sourcePositionHashcode)
                .Sum(p => p.ChargedAmount)
            ;

        private decimal GetOrderedAmountForWarehouse(ArticleSummary articleSummary, Process process, Warehouse sourceWarehouse) =>
            DataCollection.CurrentInstance.Positions.Where(p => p.TargetWarehouse == sourceWarehouse && p.ArticleSummary == articleSummary &&
                p.Process.ProcessVariation == ProcessVariation.Order && !p.OrderCompletelyReceived)
            .Sum(p => p.ChargedAmount);


        private decimal GetAvailableAmountInWarehouse(ArticleSummary articleSummary, Process process, Warehouse sourceWarehouse)
        {
            // With no source warehouse the hashcode list is empty, so no storage place matches and
            // the available stock is 0.
            var targetWarehouseStoragePlaceHashcodes = sourceWarehouse == null ? new List<string>() :
                DataCollection.CurrentInstance.WarehouseStoragePlaces.Where(wsp => wsp.Warehouse == sourceWarehouse).Select(wsp => wsp.Hashcode);
            return articleSummary.WarehouseStoragePlaces.Where(wspa => targetWarehouseStoragePlaceHashcodes.Contains(wspa.WarehouseStoragePlaceHashcode)
                && wspa.ProcessHashcode == process.Hashcode)
            .Sum(wspa => wspa.Amount);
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
