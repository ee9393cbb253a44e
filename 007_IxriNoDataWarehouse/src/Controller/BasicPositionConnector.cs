/*
 * Fixes BulkConnector's type parameters for Position nodes joined by PositionNodeConnection and
 * saved by PositionNodeNetworkStorer.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.NodeNetwork;

namespace IxriNo.DataWarehouse.Controller
{
    public class BasicPositionConnector : BulkConnector<Position, PositionNodeConnection, BasicNodeNetwork<Position, PositionNodeConnection>, BasicNodeNetworkController<Position, PositionNodeConnection>, PositionNodeNetworkStorer> { }
}
