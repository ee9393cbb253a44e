using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    /// <summary>
    /// Typed connection between storables that also keeps the hashcodes of both ends, so a
    /// connection read from the database can exist before its nodes are loaded. A resolved node
    /// wins over the stored hashcode.
    /// </summary>
    public class StorableBaseTypedNodeConnection<T1, T2> : TypedNodeConnection<T1, T2>, IStorableBaseNodeConnection<T1> where T1 : IStorableBase where T2 : TranslatableEnum
    {
        private string _node1Hashcode;
        private string _node2Hashcode;

        public string Node1Hashcode
        {
            get { return Node1 != null ? Node1.Hashcode : _node1Hashcode; }
            set { _node1Hashcode = value; }
        }

        public string Node2Hashcode
        {
            get { return Node2 != null ? Node2.Hashcode : _node2Hashcode; }
            set { _node2Hashcode = value; }
        }

        public StorableBaseTypedNodeConnection()
        {

        }
    }
}
