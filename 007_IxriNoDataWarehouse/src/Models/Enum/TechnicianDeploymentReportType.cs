/*
 * Defines the technician deployment report kinds: Undefined at 0 with an empty translation key,
 * then ReportI and ReportII at 1 and 2.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class TechnicianDeploymentReportType : TranslatableEnum
    {
        public TechnicianDeploymentReportType()
        {

        }

        public static TechnicianDeploymentReportType Undefined = new TechnicianDeploymentReportType() { NumericValue = 0, TranslationKey = "" };
        public static TechnicianDeploymentReportType ReportI = new TechnicianDeploymentReportType() { NumericValue = 1, TranslationKey = "TechnicianDeploymentReportTypeI" };
        public static TechnicianDeploymentReportType ReportII = new TechnicianDeploymentReportType() { NumericValue = 2, TranslationKey = "TechnicianDeploymentReportTypeII" };
    }
}
