
/*
 * Registers the three TechnicianDeploymentReportType members, Undefined, ReportI and ReportII, and
 * gives the storable controller a GetObject-based delegate that maps a stored number back to one
 * of them.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTechnicianDeploymentReportTypeCollection: StaticTranslatableEnumCollection<TechnicianDeploymentReportType>
    {
        public static void Setup()
        {
            // Runs only when the controller invokes it; the value is cast to int and passed to
            // GetObject unchanged.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TechnicianDeploymentReportType),
                (numericValue) => GetObject((int)numericValue));
            
            StaticTranslatableEnumCollection<TechnicianDeploymentReportType>.RegisterObject(TechnicianDeploymentReportType.Undefined);
            StaticTranslatableEnumCollection<TechnicianDeploymentReportType>.RegisterObject(TechnicianDeploymentReportType.ReportI);
            StaticTranslatableEnumCollection<TechnicianDeploymentReportType>.RegisterObject(TechnicianDeploymentReportType.ReportII);
        }
    }
}
