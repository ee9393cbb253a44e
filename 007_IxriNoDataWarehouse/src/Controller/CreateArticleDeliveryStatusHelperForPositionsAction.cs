/*
 * Declares a controller action whose items are Position objects, built on the generic
 * BasicControllerAction base.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public class CreateArticleDeliveryStatusHelperForPositionsAction : BasicControllerAction<Position>
    {
        public override void Execute()
        {
        }

        public override void Validate()
        {
        }
    }
}
