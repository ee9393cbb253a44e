/*
 * Flat record linking a process, by name and identifier, to one subgroup with its order and
 * summarize flag, and to a function name.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment
{
    public class ProcessSubGroupFunctionHelper
    {
        public string ProcessName { get; set; }
        public string ProcessIdentifier { get; set; }
        public string SubgroupName { get; set; }
        public int SubgroupOrder { get; set; }
        public bool SubgroupSummarize { get; set; }
        public string FunctionName { get; set; }
    }
}
