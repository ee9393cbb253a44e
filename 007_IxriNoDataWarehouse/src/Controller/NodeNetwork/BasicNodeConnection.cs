namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    /// <summary>
    /// Plain connection between two nodes; the typed and storable connections build on it.
    /// </summary>
    public class BasicNodeConnection<T> : INodeConnection<T>
    {
        public T Node1 { get; set; }
        public T Node2 { get; set; }

        public BasicNodeConnection()
        {

        }
    }
}
