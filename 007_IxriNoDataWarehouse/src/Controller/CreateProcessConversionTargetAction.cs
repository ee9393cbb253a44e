/*
 * Converts each incoming Process into a new target Process of the chosen variation and collects
 * the converted results in ResultSet, passing each input item on to ProcessController.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public class CreateProcessConversionTargetAction : BasicExtractControllerAction<Process, Process>
    {
        public DataCollection DataCollection { get; set; }
        public ProcessVariation TargetVariation { get; set; }

        public override void Execute()
        {
            ResultSet = new List<Process>();
            ControllerActionExecuter.Execute<Process>(this, ExecutionBehaviour, ErrorLevel, (data) =>
            {
                // The current DataCollection instance, the item, TargetVariation and the true flag
                // go straight to ProcessController, and each result is appended in the order items
                // reach the callback.
                var convertedProcess = ProcessController.CreateTargetProcessBaseForConversion(DataCollection.CurrentInstance, data, TargetVariation, true);
                ResultSet.Add(convertedProcess);
            });
        }

        /// <summary>
        /// Validate does nothing, so no input check runs for this action.
        /// </summary>
        public override void Validate()
        {

        }

    }
}
