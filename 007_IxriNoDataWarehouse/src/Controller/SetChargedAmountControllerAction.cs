/*
 * Bulk action over selected positions that writes each selection's quantity into its position's
 * charged amount, with validation that runs over every item.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public class SetChargedAmountControllerAction : BasicControllerAction<SelectionHelper<Position>>
    {
        public override void Execute()
        {
            ControllerActionExecuter.Execute(this, ExecutionBehaviour, ErrorLevel, data =>
            {
                data.Content.ChargedAmount = data.SelectedQuantity;
            });
        }

        public override void Validate()
        {
            // ExecuteAll makes every item be checked; a null position is reported only when it has
            // a positive quantity, and a negative quantity is reported to the user.
            ControllerActionExecuter.Execute(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, data =>
            {
                if (data.SelectedQuantity > 0.0m && data.Content == null)
                {
                    this.ValidationErrors.Add(new ControllerActionError(ErrorLevel.Error, LogTarget.Log, data, $"Position is selected, but null"));
                }

                if (data.SelectedQuantity < 0.0m)
                {
                    this.ValidationErrors.Add(new ControllerActionError(ErrorLevel.Error, LogTarget.User, data, $"You can't select less than 0 things"));
                }
            });
        }

    }
}
