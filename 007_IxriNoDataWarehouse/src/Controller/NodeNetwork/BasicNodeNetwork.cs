using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    /// <summary>
    /// Nodes and the connections between them; starts with two empty lists.
    /// </summary>
    public class BasicNodeNetwork<T1, T2> : INodeNetwork<T1, T2> where T2 : INodeConnection<T1>
    {
        public ICollection<T1> Nodes { get; set; }

        public ICollection<T2> NodeConnections { get; set; }

        public BasicNodeNetwork()
        {
            Nodes = new List<T1>();
            NodeConnections = new List<T2>();
        }
    }
}
