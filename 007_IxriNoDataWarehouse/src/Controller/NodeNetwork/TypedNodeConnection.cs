/*
 * Extends a basic node connection with a settable connection type taken from a translatable enum.
 */
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.NodeNetwork
{
    public class TypedNodeConnection<T1,T2>: BasicNodeConnection<T1> where T2:TranslatableEnum
    {
        public T2 NodeConnectionType { get; set; }
        public TypedNodeConnection()
        {

        }

    }
}
