/*
 * Sets up the translatable enum collection for OwnerType from code rather than from the database.
 * Setup first gives the current DataCollection's generic storable controller a lookup delegate for
 * OwnerType, then passes each listed OwnerType member to the inherited RegisterObject. The class
 * holds no state of its own: the registered values and the lookup live in the base collection and
 * the controller. Setup needs DataCollection.CurrentInstance and its GenericStorableController to
 * exist when it runs. Nothing in the class calls Setup, so its caller decides when that happens.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Adds nothing beyond Setup. GetObject and RegisterObject are called unqualified from a static
    /// method, so they are static members inherited from
    /// StaticTranslatableEnumCollection&lt;OwnerType&gt;. The collection they work on is therefore
    /// the one bound to the OwnerType type argument.
    /// </summary>
    public class DefaultOwnerTypeCollection : StaticTranslatableEnumCollection<OwnerType>
    {
        // Method for initializing collection of OwnerTypes directly from code without using the database
        public static void Setup()
        {
            // The anonymous delegate captures no local state, and GetObject runs only when the
            // delegate is invoked, not while it is being registered. If CurrentInstance or
            // GenericStorableController is null, this member access throws NullReferenceException
            // and none of the RegisterObject calls below run.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(OwnerType), delegate (object numericValue)
            {
                // The (int) cast unboxes numericValue, so it must hold a boxed int. A boxed long,
                // short or decimal throws InvalidCastException, and null throws
                // NullReferenceException, both before GetObject is reached. For example, a stored
                // value of int 5 reaches GetObject as 5.
                return GetObject((int)numericValue);
            });

            // Undefined is the first RegisterObject call. The list is written out by hand instead
            // of looping over the enum, so a newly added OwnerType member gets no entry here until
            // a call for it is added.
            RegisterObject(OwnerType.Undefined);
            RegisterObject(OwnerType.ArticleInstance);
            RegisterObject(OwnerType.Supply);
            RegisterObject(OwnerType.Process);
            RegisterObject(OwnerType.Person);
            RegisterObject(OwnerType.Customer);
            RegisterObject(OwnerType.EmploymentWeek);
            RegisterObject(OwnerType.Letter);
            RegisterObject(OwnerType.Supplier);
            RegisterObject(OwnerType.Crew);
            RegisterObject(OwnerType.User);
            RegisterObject(OwnerType.Position);
            RegisterObject(OwnerType.StatisticGraph);
            RegisterObject(OwnerType.StatisticTable);
            RegisterObject(OwnerType.Transport);
            RegisterObject(OwnerType.WarehouseStoragePlace);
            RegisterObject(OwnerType.InventoryArticle);
            RegisterObject(OwnerType.Inventory);
            RegisterObject(OwnerType.PacklistArticle);
            RegisterObject(OwnerType.ComparisonArticleCount);
            RegisterObject(OwnerType.Serial);
            RegisterObject(OwnerType.Template);
            RegisterObject(OwnerType.Settings);
            RegisterObject(OwnerType.Report);
            RegisterObject(OwnerType.Expenditure);
            RegisterObject(OwnerType.Assignment);
            RegisterObject(OwnerType.ZipCode);
            RegisterObject(OwnerType.PackList);
            RegisterObject(OwnerType.ArticleCondition);
            RegisterObject(OwnerType.WarehouseArticle);
            RegisterObject(OwnerType.Notice);
            RegisterObject(OwnerType.Document);
            RegisterObject(OwnerType.CrewSkill);
            RegisterObject(OwnerType.PersonGroup);
            RegisterObject(OwnerType.Salutation);
            RegisterObject(OwnerType.Tax);
            RegisterObject(OwnerType.HireStatus);
            RegisterObject(OwnerType.ProcessPayment);
            RegisterObject(OwnerType.BulkPrice);
            RegisterObject(OwnerType.TimetableEntry);
            RegisterObject(OwnerType.Reminder);
            RegisterObject(OwnerType.BankAccount);
            RegisterObject(OwnerType.DriverLicence);
            RegisterObject(OwnerType.TransportType);
            RegisterObject(OwnerType.Shipping);
            RegisterObject(OwnerType.Payment);
            RegisterObject(OwnerType.Terms);
            RegisterObject(OwnerType.Title);
            RegisterObject(OwnerType.TextBlock);
            RegisterObject(OwnerType.ArticleGroup);
            RegisterObject(OwnerType.ProductionType);
            RegisterObject(OwnerType.Depreciation);
            RegisterObject(OwnerType.Account);
            RegisterObject(OwnerType.DayFactor);
            RegisterObject(OwnerType.Project);
            RegisterObject(OwnerType.Warehouse);
            RegisterObject(OwnerType.ArticleConditionProperty);
            RegisterObject(OwnerType.PersonAddressRelation);
            RegisterObject(OwnerType.PersonContactRelation);
            RegisterObject(OwnerType.PersonDefaultAddress);
            RegisterObject(OwnerType.RentalScale);
            RegisterObject(OwnerType.Property);
            RegisterObject(OwnerType.DeviceCheckTemplate);
            RegisterObject(OwnerType.DeviceCheckTemplateProperty);
            RegisterObject(OwnerType.DeviceCheckProtocol);
            RegisterObject(OwnerType.SpecialPrice);
            RegisterObject(OwnerType.BarcodeArticle);
            RegisterObject(OwnerType.Rapport);
            RegisterObject(OwnerType.ArticleReference);
            RegisterObject(OwnerType.Dashboard);
            RegisterObject(OwnerType.Language);
            RegisterObject(OwnerType.ProcessExport);
            RegisterObject(OwnerType.TransportProcess);
            RegisterObject(OwnerType.TransportShipment);
            RegisterObject(OwnerType.TransportPackage);
            RegisterObject(OwnerType.TransportExportSettingsTemplate);
            RegisterObject(OwnerType.PositionWorkUnit);
            RegisterObject(OwnerType.ArticleRibbon);
            RegisterObject(OwnerType.ProcessRibbon);
            RegisterObject(OwnerType.SupplierRibbon);
            RegisterObject(OwnerType.CustomerRibbon);
            RegisterObject(OwnerType.WarehouseUserControlEntry);
            RegisterObject(OwnerType.TransportPosition);
            RegisterObject(OwnerType.TimeRequest);
            RegisterObject(OwnerType.SharepointExport);
            RegisterObject(OwnerType.SharepointImport);
            RegisterObject(OwnerType.PositionHandler);
            RegisterObject(OwnerType.BookEntry);
            RegisterObject(OwnerType.ProcessPositionCollisionHelper);
            RegisterObject(OwnerType.DisposalHandler);
            RegisterObject(OwnerType.PositionSubGroup);
            RegisterObject(OwnerType.TimeTracking);
            RegisterObject(OwnerType.Contract);
            RegisterObject(OwnerType.ControllingLiquidityViewModel);
            RegisterObject(OwnerType.AvailabilityGroup);
            RegisterObject(OwnerType.ArticleAlternative);
            RegisterObject(OwnerType.ArticleSummary);
            RegisterObject(OwnerType.Resources);
            RegisterObject(OwnerType.DeviceMovement);
            RegisterObject(OwnerType.OpenPayment);
            RegisterObject(OwnerType.Mail);
            RegisterObject(OwnerType.ServiceModelErrorSolution);
            RegisterObject(OwnerType.Client);
            RegisterObject(OwnerType.PersonClient);
            RegisterObject(OwnerType.Tour);
            RegisterObject(OwnerType.TourDestination);
            RegisterObject(OwnerType.ProcessConvertToDeliveryNoteHandler);
            RegisterObject(OwnerType.WebShopImage);
            RegisterObject(OwnerType.WebShopGroup);
            RegisterObject(OwnerType.DocumentReference);
            RegisterObject(OwnerType.Department);
            RegisterObject(OwnerType.ProcessProject);
            RegisterObject(OwnerType.ProcessProjectRibbon);
            RegisterObject(OwnerType.ProcessProjectProcessesGroup);
            RegisterObject(OwnerType.ArticleSummaryClientOverride);
            RegisterObject(OwnerType.SqlStatement);
            RegisterObject(OwnerType.ScheduledTaskRibbon);
            RegisterObject(OwnerType.InventoryHandler);
            RegisterObject(OwnerType.PersonStatus);
            RegisterObject(OwnerType.DownPayment);
            RegisterObject(OwnerType.CockpitArticle);
            RegisterObject(OwnerType.GenericTextVariable);
            RegisterObject(OwnerType.MenuItem);
            RegisterObject(OwnerType.ArticleLocationProtocol);
            RegisterObject(OwnerType.ArticleLocationProtocolEntry);
            RegisterObject(OwnerType.BelvidorConnection);
            // DunningSetting is the last call, which gives 127 RegisterObject calls counting from
            // Undefined. Each call passes exactly one member and nothing else, so the calls differ
            // only in which value they register and in their position in the sequence.
            RegisterObject(OwnerType.DunningSetting);
        }
    }


}
