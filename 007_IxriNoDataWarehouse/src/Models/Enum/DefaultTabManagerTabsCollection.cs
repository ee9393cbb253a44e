
/*
 * Fills StaticTranslatableEnumCollection<TabManagerTabs> with fifty TabManagerTabs members and
 * lets the storable controller turn a stored number back into one of them. Setup first hands the
 * controller a delegate keyed by typeof(TabManagerTabs) that casts the incoming value to int and
 * calls GetObject. It then registers each member with RegisterObject. Because the delegate's
 * GetObject and the RegisterObject calls go to the same closed generic base type, lookups resolve
 * against the members this method registers. Setup reads DataCollection.CurrentInstance, so that
 * instance and its GenericStorableController must exist before it is called.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultTabManagerTabsCollection: StaticTranslatableEnumCollection<TabManagerTabs>
    {
        /// <summary>
        /// A static method with no parameters, it creates no instance of this class and keeps
        /// nothing in fields of its own, so all of its effect lies in the controller and the base
        /// collection.
        /// </summary>
        public static void Setup()
        {
            // The lambda body runs only when the controller invokes it for TabManagerTabs, not
            // while Setup is executing. Its argument is converted with an explicit int cast, so a
            // stored value of 12 reaches GetObject as 12. Which tab that returns depends on the
            // number the enum assigns to each member.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(TabManagerTabs),
                (numericValue) => GetObject((int)numericValue));            
            // Dashboard is the first of fifty registrations. The members reach the base collection
            // in the order written here, which is not alphabetical.
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Dashboard);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.DashboardCalls);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenRentalShort);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenRental);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenSelling);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenSellingPosition);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenService);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenRentalArticleReturn);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenDeviceCheck);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenTransportShipments);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenInstallation);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.OfficeScreenControlling);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.OfficeScreenBrowser);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.OfficeScreenAvailabilityOverview);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Customer);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Supplier);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Article);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Process);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Timetracking);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Ressources);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.History);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.STM);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.DeviceCheck);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ReportResult);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.BookEntry);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.PersonSelection);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Mail);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.TransportProcess);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Installation);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Planning);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Preplanning);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Warehouse);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Order);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.SiteTransport);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.AdditionalWorkspacePdfPrintPreview);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.AdditionalWorkspaceArticleProcessOverview);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessOverviewsSecondaryProcessOverview);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessOverviewsTertiaryProcessOverview);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.DeviceMovement);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.TransportShipment);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.TransportPlanning);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.TransportProcessTimeline);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessProject);
            // ProcessScreenTimeTable and ProcessScreenProduction are registered well after the
            // other ProcessScreen members, so anything relying on registration order sees them
            // near the end.
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenTimeTable);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.DashboardCustomAll);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Requisition);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.Cockpit);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ProcessScreenProduction);
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.OfficeScreenDelimitationOverview);
            // ArticleLocationProtocols is the fiftieth and last registration. A member added to
            // TabManagerTabs is handed to the collection only once a RegisterObject line for it is
            // added to this method.
            StaticTranslatableEnumCollection<TabManagerTabs>.RegisterObject(TabManagerTabs.ArticleLocationProtocols);
        }
    }
}
