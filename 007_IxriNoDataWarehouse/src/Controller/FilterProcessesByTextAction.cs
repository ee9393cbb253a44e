/*
 * Searches processes case-insensitively for SearchText in the identifier, both event names, the
 * event street and the person's CompanyFirstnameLastname, keeping any process where at least one
 * of these contains it.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class FilterProcessesByTextAction : BasicExtractControllerAction<Process, Process>
    {
        public string SearchText { get; set; }

        public override void Execute()
        {
            // With a null or empty search text no filtering happens, and ResultSet becomes a new
            // list holding every item of ItemsSource without going through
            // ControllerActionExecuter.
            if (String.IsNullOrEmpty(SearchText))
            {
                ResultSet = new List<Process>(ItemsSource);
                return;
            }
            ResultSet = new List<Process>();
            ControllerActionExecuter.Execute<Process>(this, ExecutionBehaviour, ErrorLevel, (data) =>
            {
                // Both sides are lowered with ToLower, so a search for "MAIN" matches an
                // EventStreet of "Main Road"; each field is checked only when it is not null.
                var lowerSearchText = SearchText.ToLower();
                if (data.Identifier != null && data.Identifier.ToLower().Contains(lowerSearchText))
                {
                    // Each check returns after its match, so a process reaches AddUnique at most
                    // once per callback even if several fields contain the text.
                    ResultSet.AddUnique(data);
                    return;
                }
                if (data.EventName != null && data.EventName.ToLower().Contains(lowerSearchText))
                {
                    ResultSet.AddUnique(data);
                    return;
                }
                if (data.EventName2 != null && data.EventName2.ToLower().Contains(lowerSearchText))
                {
                    ResultSet.AddUnique(data);
                    return;
                }
                if (data.EventStreet != null && data.EventStreet.ToLower().Contains(lowerSearchText))
                {
                    ResultSet.AddUnique(data);
                    return;
                }
                if (data.Person?.CompanyFirstnameLastname != null && data.Person.CompanyFirstnameLastname.ToLower().Contains(lowerSearchText))
                {
                    ResultSet.AddUnique(data);
                    return;
                }
            });
        }

        public override void Validate()
        {
            ControllerActionExecuter.Execute<Process>(this, ExecutionBehaviour.ExecuteAll, ErrorLevel, (data) =>
            {
                // no relevant data
            });
        }

    }
}
