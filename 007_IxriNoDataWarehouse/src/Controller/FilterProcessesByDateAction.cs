/*
 * Keeps processes whose Date lies in an optional range, with StartDate inclusive and EndDate
 * exclusive; either bound left null leaves that side open.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public class FilterProcessesByDateAction : BasicExtractControllerAction<Process, Process>
    {
        public DateTime Date
        {
            // Setting Date fills both bounds for one calendar day: a value at 14:30 gives
            // StartDate at midnight of that day and EndDate at 23:59:59 of the same day.
            set
            {
                StartDate = value.Date;
                EndDate = value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }
        }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public override void Execute()
        {
            ResultSet = new List<Process>();
            ControllerActionExecuter.Execute<Process>(this, ExecutionBehaviour, ErrorLevel, (data) =>
            {
                if ((StartDate == null || data.Date >= StartDate) && (EndDate == null || data.Date < EndDate))
                    ResultSet.Add(data);
            });
        }

        public override void Validate()
        {
            ControllerActionExecuter.Execute<Process>(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
            {
              
            });
        }

    }
}
