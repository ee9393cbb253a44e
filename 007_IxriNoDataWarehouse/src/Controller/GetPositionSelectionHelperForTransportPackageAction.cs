/*
 * Declares a controller action for transport packages and position selection helpers whose Execute
 * and Validate overrides have empty bodies.
 */
namespace IxriNo.DataWarehouse.Controller
{

    public class GetPositionSelectionHelperForTransportPackageAction : BasicExtractControllerAction<Models.Storable.TransportPackage, Models.SelectionHelper<Models.Storable.Position>>
    {
        public override void Execute()
        {
        }

        public override void Validate()
        {
        }
    }
}
