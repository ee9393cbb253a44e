/*
 * Renders a flag-valued progress column as text: the stored integer is cast to ProcessProgress,
 * and the translation of each member whose bits are all set is appended, followed by a space.
 * Translations come from DataCollection.CurrentInstance rather than a constructor argument.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Reporting;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Reporting
{
    public class ProcessProgressResultConverter : IReportResultConverter
    {
        public object ConvertDatabaseReader(System.Data.IDataReader reader, int columnIndex)
        {
            StringBuilder builder = new StringBuilder();
            ProcessProgress progress = (ProcessProgress)reader.GetInt32(columnIndex);
            foreach (ProcessProgress pp in Enum.GetValues(typeof(ProcessProgress)).Cast<ProcessProgress>())
            {
                // A stored 5 matches each defined member valued 1, 4 or 5, so composite members
                // and single flags can both appear; when nothing matches, the result is an empty
                // string.
                if (pp != ProcessProgress.None && ((progress & pp) == pp))
                {
                    builder.Append(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ProcessProgress" + pp.ToString()) + " ");
                }
            }
            return builder.ToString();
        }
    }
}
