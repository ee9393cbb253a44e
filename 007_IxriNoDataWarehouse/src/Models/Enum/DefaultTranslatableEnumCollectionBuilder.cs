/*
 * Calls the Setup of each listed default translatable-enum collection in one fixed alphabetical
 * sequence. Each enum type thereby gets a getter registered with the generic storable controller
 * and its shared instances registered in its collection. Build keeps no state of its own; it only
 * orders the calls. The Setup methods shown read
 * DataCollection.CurrentInstance.GenericStorableController directly. Build must therefore run
 * after that controller exists, or the first Setup throws and none of the rest run.
 */
namespace IxriNo.DataWarehouse.Models.Enum
{
  public static class DefaultTranslatableEnumCollectionBuilder
  {
    /// <summary>
    /// There is no guard against repeat calls, so a second Build repeats every Setup and every
    /// registration. There is also no catch here. An exception from one Setup leaves Build at once,
    /// so every collection listed after it stays unregistered until Build is run again.
    /// </summary>
    public static void Build()
    {
      // These first eight collections follow one pattern: register a getter that casts the numeric
      // value to int for GetObject, then register each shared instance.
      DefaultAbsenceProcessTypeCollection.Setup();
      DefaultArticleInstanceSummaryManagementTypeCollection.Setup();
      DefaultArticleManagementTypeCollection.Setup();
      DefaultArticleTypeCollection.Setup();
      DefaultArticleVariationCollection.Setup();
      DefaultAuthenticationCollection.Setup();
      DefaultBillingTypeCollection.Setup();
      DefaultBookEntryTypeCollection.Setup();
      DefaultBookingConfirmationStatusCollection.Setup();
      DefaultBookingVariationCollection.Setup();
      DefaultCalculateArticleAvailabilityTypeCollection.Setup();
      DefaultCalculationBaseCollection.Setup();
      DefaultCallDirectionCollection.Setup();
      DefaultCockpitArticleNoteCollection.Setup();
      DefaultCockpitArticleStatusCollection.Setup();
      DefaultConfirmationRevisionStatusCollection.Setup();
      DefaultContactCollection.Setup();
      DefaultCountryCollection.Setup();
      DefaultCurrencyCollection.Setup();
      DefaultCustomerTypeCollection.Setup();
      DefaultCycleProcessTypeCollection.Setup();
      // If these Setups touch DataWarehouseProdType or DataWarehouseUm, those types read
      // Configuration.Instance without a null check during static initialization. In that case the
      // configuration must be loaded before Build runs. DataWarehouseCustClass uses ?. and would
      // only end up with null display names.
      DefaultDataWarehouseCustClassCollection.Setup();
      DefaultDataWarehouseProdTypeCollection.Setup();
      DefaultDataWarehouseUmCollection.Setup();
      DefaultDefaultForTypeCollection.Setup();
      DefaultDeviceAssignmentStatusCollection.Setup();
      DefaultDeviceCheckProtocolImportTypeCollection.Setup();
      DefaultDocumentTypeCollection.Setup();
      DefaultExaminationDateGroupTypeCollection.Setup();
      DefaultExpectedInvoiceDateCollection.Setup();
      DefaultExportHighlightModeCollection.Setup();
      DefaultExportPdfTypeCollection.Setup();
      DefaultExportStatusCollection.Setup();
      DefaultFlagTypeCollection.Setup();
      DefaultForceEInvoiceSettingCollection.Setup();
      DefaultGanttWorkingDaysViewTypeCollection.Setup();
      DefaultGenericNumberOwnerGroupCollection.Setup();
      DefaultGenericNumberTargetTypeCollection.Setup();
      DefaultGenericNumberTypeCollection.Setup();
      DefaultHistoryActionCollection.Setup();
      DefaultHistoryParticipatorTypeCollection.Setup();
      DefaultIncoTermsCollection.Setup();
      DefaultInterfaceRestrictionCollection.Setup();
      DefaultInvoiceReminderTypeCollection.Setup();
      DefaultLoadingTypeCollection.Setup();
      DefaultMailAccountTypeCollection.Setup();
      DefaultOrderScaleCollection.Setup();
      DefaultOwnerTypeCollection.Setup();
      DefaultPaidTypeCollection.Setup();
      DefaultPaymentIntervalCollection.Setup();
      DefaultPaymentPlanStateCollection.Setup();
      DefaultPersonSexCollection.Setup();
      DefaultPersonTypeCollection.Setup();
      DefaultPersonVariationCollection.Setup();
      DefaultPositionDayFactorTypeCollection.Setup();
      DefaultPositionFilterCollection.Setup();
      DefaultPositionNodeConnectionTypeCollection.Setup();
      DefaultPositionSubtotalTypeCollection.Setup();
      DefaultPositionTypeCollection.Setup();
      DefaultPriceGroupCollection.Setup();
      DefaultPricePresentationCollection.Setup();
      DefaultPrintOverrideTypeCollection.Setup();
      DefaultProcessContainsArticleTypeStatusCollection.Setup();
      DefaultProcessExportTypeCollection.Setup();
      DefaultProcessFilterDateSearchModeCollection.Setup();
      DefaultProcessNodeConnectionTypeCollection.Setup();
      DefaultProcessProjectStatusCollection.Setup();
      DefaultProcessProjectTrafficLightStatusCollection.Setup();
      DefaultProcessReportTypeCollection.Setup();
      DefaultProcessShippingStatusCollection.Setup();
      DefaultProcessStatusCollection.Setup();
      DefaultProcessTextBlockTypeCollection.Setup();
      DefaultProcessTypeCollection.Setup();
      DefaultProcessVariationCollection.Setup();
      DefaultProductionMonitorPresentationCollection.Setup();
      DefaultProjectTypeCollection.Setup();
      DefaultReleaseStatusCollection.Setup();
      DefaultReminderAutomaticCompletionConditionCollection.Setup();
      DefaultReminderNodeConnectionTypeCollection.Setup();
      DefaultReminderStatusCollection.Setup();
      DefaultReminderTypeCollection.Setup();
      DefaultSettingsReminderSettingNameCollection.Setup();
      DefaultSpecialDateRelativeDayOfMonthCollection.Setup();
      DefaultSpecialDateRelativeToTodayCollection.Setup();
      DefaultStatusColorCollection.Setup();
      DefaultTabManagerTabsCollection.Setup();
      DefaultTechnicianDeploymentReportTypeCollection.Setup();
      DefaultTemplateDataTypeCollection.Setup();
      DefaultTemplateTypeCollection.Setup();
      DefaultThreeStateBoolCollection.Setup();
      DefaultTrackingProviderCollection.Setup();
      DefaultTransportPackageStatusCollection.Setup();
      DefaultTransportProcessTypeCollection.Setup();
      DefaultTransportShipmentStatusCollection.Setup();
      DefaultTruckApproachTypeCollection.Setup();
      DefaultUnitCollection.Setup();
      DefaultValidateSerialsTypeCollection.Setup();
      DefaultWebShopVariationCollection.Setup();
      DefaultWorkingDaysUsageVariationCollection.Setup();
      DefaultWorkingDayTypeCollection.Setup();
    }

  }
}
