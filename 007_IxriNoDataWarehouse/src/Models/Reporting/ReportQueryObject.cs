/*
 * Common base for report queries, fields and filters. It holds an enable flag, query and
 * user-variable fragments, and a translation code. ToString shows the translated code from the
 * current data collection's configuration, or the raw code when no configuration is loaded.
 */
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public abstract class ReportQueryObject
    {
        public bool IsEnabled { get; set; }
        public string TranslationCode { get; set; }
        public string Query { get; set; }
        public string UserVariables { get; set; }
        public bool ShowRawData { get; set; } // used for data-export 

        public static Configuration Configuration => DataCollection.CurrentInstance?.Configuration;

        public override string ToString()
        {
            if (Configuration != null)
                return Configuration.TranslationCollection.GetTranslation(TranslationCode);
            return TranslationCode;
        }
    }
}
