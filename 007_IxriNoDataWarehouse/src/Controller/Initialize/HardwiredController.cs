/*
 * Offers a static entry point for a hardwired configuration; calling it has no effect.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller.Initialize
{
    public class HardwiredController
    {
        public static void CreateHardwiredConfiguration()
        {
        }
    }
}
