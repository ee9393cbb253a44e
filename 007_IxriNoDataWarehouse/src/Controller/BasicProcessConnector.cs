/*
 * Fixes BulkConnector's type parameters for Process nodes joined by ProcessNodeConnection and
 * saved by ProcessNodeNetworkStorer.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.NodeNetwork;

namespace IxriNo.DataWarehouse.Controller
{
    public class BasicProcessConnector : BulkConnector<Process, ProcessNodeConnection, BasicNodeNetwork<Process, ProcessNodeConnection>, BasicNodeNetworkController<Process, ProcessNodeConnection>, ProcessNodeNetworkStorer> { }
}
