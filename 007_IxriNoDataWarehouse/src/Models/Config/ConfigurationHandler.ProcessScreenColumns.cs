/*
 * Builds the column definitions for the process grids of several screens as lists of
 * GridColumnRepresentative, with one private static factory method per grid in the partial
 * ConfigurationHandler. Most grids rely on the set returned by GetProcessColumns. The order,
 * connected-process, pre-planning, planning, installation and transport grids return that set
 * unchanged. The rental, selling and service grids add a leading status template column and four
 * volume and weight totals around it, then delete a fixed set of columns by binding path. The
 * selection and child-process grids spell out their columns here, the device-check grid reuses the
 * article columns and passes them to AddBindingPrefix, and the article-return grid has no columns;
 * the methods read and write no fields, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        #region Columns

        #region Select Process
        /// <summary>
        /// Enthält eine Liste mit den wählbaren Spalten einer Auswahlübersicht
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The data columns reach the process through paths that start with Content, while
            // IsSelected, IsSelectable and Content2 are paths read directly on the row. The
            // checkbox column takes its per-row enabled state from IsSelectable and is marked
            // Version 2. The person columns all carry FolderTranslationCode GridPerson and the
            // progress column carries GridStatus. The account number is the one person column
            // built through the constructor that takes an explicit column type, here TextColumn.
            // This list does not use GetProcessColumns, so changes to the shared set never reach
            // the selection grid.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected","GridExport") {IsEnabledBinding = "IsSelectable", Version = 2 },
                new GridColumnRepresentative("Content2", "GridExportInfo"),

                new GridColumnRepresentative("Content.DateColumn", "GridDate", false, true, 1, "Date"),
                new GridColumnRepresentative("Content.ProcessType", "GridProcessType"),
                new GridColumnRepresentative("Content.ProcessVariation", "GridProcessVariation"),
                new GridColumnRepresentative("Content.ProgressPrecalculatedString", "GridProgress") { FolderTranslationCode = "GridStatus" },
                new GridColumnRepresentative("Content.Identifier", "GridIdentifier"),
                new GridColumnRepresentative("Content.ProjectColumn", "GridProject"),
                new GridColumnRepresentative("Content.Assignment", "GridAssignment", false),

                new GridColumnRepresentative("Content.Person.CustomerNumber", "GridPersonNumber", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Company", "GridPersonCompany") { FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Name2", "GridPersonName2", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Street", "GridPersonStreet", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Zipcode", "GridPersonZipcode", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.City", "GridPersonCity", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Country", "GridPersonCountry", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.AddressAddition", "GridPersonAddressAddition", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.AddressAddition2", "GridPersonAddressAddition2", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.AddressAddition3", "GridPersonAddressAddition3", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Gender", "GridPersonGender", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Title", "GridPersonTitle", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Firstname", "GridPersonFirstname") { FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Lastname", "GridPersonLastname") { FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Tel", "GridPersonTel", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Tel2", "GridPersonTel2", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Mobile", "GridPersonMobile", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Fax", "GridPersonFax", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.Email", "GridPersonEmail", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.WebAddress", "GridPersonWebAddress", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative("Content.Person.VAT", "GridPersonVAT", false){ FolderTranslationCode = "GridPerson"},
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.Person.AccountNumber", "GridAccountNumber"){FolderTranslationCode = "GridPerson"},
            };
        }
        #endregion

        #region OrderUserControl (explicitly defined)

        /// <summary>
        /// The order screen grid returns exactly what GetProcessColumns returns for the same three
        /// formats, so any edit to GetProcessColumns changes this grid as well. To give this screen
        /// its own columns, adjust the list here rather than the shared method.
        /// </summary>
        private static List<GridColumnRepresentative> GetOrderUserControlProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The format strings are forwarded unchanged and in the same order. Swapping
            // shortDateFormat and longDateFormat here would swap what the shared method receives.
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }

        #endregion

        #region TransportUserControl/TransportProcessScreen (explicitly defined)

        /// <summary>
        /// The transport screen grid uses the same delegation as the order grid. Because it is a
        /// separate method, this screen can diverge without touching the others.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportUserControlProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The result is not changed afterwards, unlike in the rental, selling and service
            // methods below, which filter the shared set.
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }

        #endregion

        #region TransportProcessUserControl/TransportUserControlOrderProcessColumns (explicitly defined)

        /// <summary>
        /// The order columns shown inside the transport screen take the shared set with no columns
        /// added or removed.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportUserControlOrderProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }

        #endregion

        #region OrderUserControlConnectedProcesses

        /// <summary>
        /// The grid for processes connected to an order uses the shared set. By contrast, the
        /// child-process grid below lists its own columns and is not affected by GetProcessColumns.
        /// </summary>
        private static List<GridColumnRepresentative> GetOrderUserControlConnectedProcessesColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }
        #endregion
        #region PrePlanningUserControl

        /// <summary>
        /// The pre-planning grid is another plain delegation to the shared set.
        /// </summary>
        private static List<GridColumnRepresentative> GetPrePlanningProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }
        #endregion
        #region PlanningUserControl

        /// <summary>
        /// The planning grid shows the same columns as pre-planning, because both forward to
        /// GetProcessColumns with identical arguments.
        /// </summary>
        private static List<GridColumnRepresentative> GetPlanningProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }
        #endregion
        #region TransportUserControlConnectedProcesses

        /// <summary>
        /// The grid for processes connected to a transport uses the shared set.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportProcessConnectedProcessesColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }
        #endregion
        #region InstallationUserControl

        /// <summary>
        /// The installation grid uses the shared set. It is the last of the eight methods in this
        /// file that return GetProcessColumns unchanged.
        /// </summary>
        private static List<GridColumnRepresentative> GetInstallationProcessColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            return GetProcessColumns(shortDateFormat, longDateFormat, numberFormat);
        }
        #endregion

        #region ProcessChildrenColumns
        /// <summary>
        /// Enthält eine Liste mit Kind-Prozessen
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessChildrenColumns(string shortDateFormat, string numberFormat)
        {
            // The paths here bind straight to the child process with no Content prefix, and the
            // list is built independently of GetProcessColumns. It opens with three
            // BoundTemplateColumns whose header translation code is empty; their context-menu and
            // tooltip translation codes carry the name instead. Only these three columns set
            // Version 2. The third template column binds the path "." and names Status as its sort
            // path. So the Binding == "Status" removal used by the rental, selling and service
            // grids would not match it if it were ever run over this list.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsArchived", "")
                {
                    // The sort path is set explicitly and equals the binding path here, so sorting
                    // the column orders rows by IsArchived.
                    TemplateName = "DataGridTemplateColumnArchived",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsArchived",
                    SortMemberPath = "IsArchived",
                    ToolTipTranslationCode = "GridIsArchived",
                    Version = 2
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCancelled", "")
                {
                    TemplateName = "DataGridTemplateColumnCancelled",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIsCancelled",
                    SortMemberPath = "IsCancelled",
                    ToolTipTranslationCode = "GridIsCancelled",
                    Version = 2
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
                {
                    TemplateName = "DataGridTemplateColumnProcessStatus",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridStatus",
                    SortMemberPath = "Status",
                    ToolTipTranslationCode = "GridStatus",
                    Version = 2
                },
                new GridColumnRepresentative("DateColumn", "GridDate", false, true, 1, "Date"),
                new GridColumnRepresentative("ProcessType", "GridProcessType", false),
                new GridColumnRepresentative("ProcessVariation", "GridProcessVariation", true),
                new GridColumnRepresentative("ProgressPrecalculatedString", "GridProgress", false),
                new GridColumnRepresentative("Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("ProjectColumn", "GridProject", false),
                new GridColumnRepresentative("WorkingDaysColumn", "GridWorkingDays", false, true, 2, "FirstWorkingDay"),

                new GridColumnRepresentative("Person.CustomerNumber", "GridPersonNumber", false),
                new GridColumnRepresentative("Person.Company", "GridPersonCompany"),
                new GridColumnRepresentative("Person.Name2", "GridPersonName2", false),
                new GridColumnRepresentative("Person.Street", "GridPersonStreet", false),
                new GridColumnRepresentative("Person.Zipcode", "GridPersonZipcode", false),
                new GridColumnRepresentative("Person.City", "GridPersonCity", false),
                new GridColumnRepresentative("Person.Country", "GridPersonCountry", false),
                new GridColumnRepresentative("Person.AddressAddition", "GridPersonAddressAddition", false),
                new GridColumnRepresentative("Person.AddressAddition2", "GridPersonAddressAddition2", false),
                new GridColumnRepresentative("Person.AddressAddition3", "GridPersonAddressAddition3", false),
                new GridColumnRepresentative("Person.Gender", "GridPersonGender", false),
                new GridColumnRepresentative("Person.Title", "GridPersonTitle", false),
                new GridColumnRepresentative("Person.Firstname", "GridPersonFirstname"),
                new GridColumnRepresentative("Person.Lastname", "GridPersonLastname"),
                new GridColumnRepresentative("Person.Tel", "GridPersonTel", false),
                new GridColumnRepresentative("Person.Tel2", "GridPersonTel2", false),
                new GridColumnRepresentative("Person.Mobile", "GridPersonMobile", false),
                new GridColumnRepresentative("Person.Fax", "GridPersonFax", false),
                new GridColumnRepresentative("Person.Email", "GridPersonEmail", false),
                new GridColumnRepresentative("Person.WebAddress", "GridPersonWebAddress", false),
                new GridColumnRepresentative("Person.VAT", "GridPersonVAT", false),

                new GridColumnRepresentative("Agent.Firstname", "GridAgentFirstname", false),
                new GridColumnRepresentative("Agent.Lastname", "GridAgentLastname", false),
                new GridColumnRepresentative("Agent.Tel", "GridAgentTel", false),
                new GridColumnRepresentative("Agent.Tel2", "GridAgentTel2", false),
                new GridColumnRepresentative("Agent.Mobile", "GridAgentMobile", false),
                new GridColumnRepresentative("Agent.Fax", "GridAgentFax", false),
                new GridColumnRepresentative("Agent.Email", "GridAgentEmail", false),

                new GridColumnRepresentative("ProjectManager.Firstname", "GridProjectManagerFirstname", false),
                new GridColumnRepresentative("ProjectManager.Lastname", "GridProjectManagerLastname", false),
                new GridColumnRepresentative("ProjectManager.Tel", "GridProjectManagerTel", false),
                new GridColumnRepresentative("ProjectManager.Tel2", "GridProjectManagerTel2", false),
                new GridColumnRepresentative("ProjectManager.Mobile", "GridProjectManagerMobile", false),
                new GridColumnRepresentative("ProjectManager.Fax", "GridProjectManagerFax", false),
                new GridColumnRepresentative("ProjectManager.Email", "GridProjectManagerEmail", false),

                new GridColumnRepresentative("PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Tax", "GridTax", false),
                new GridColumnRepresentative("Shipping", "GridShipping"),
                new GridColumnRepresentative("ShippingReturn", "GridShippingReturn", false),
                new GridColumnRepresentative("Payment", "GridPayment"),
                new GridColumnRepresentative("Terms", "GridTerms"),
                new GridColumnRepresentative("IsGrossPriceColumn", "GridIsGrossPrice", true, false, 1, null),
                new GridColumnRepresentative("Currency", "GridCurrency", false),
                new GridColumnRepresentative("CurrencyExchangeFactor", "GridCurrencyExchangeFactor", false),

                new GridColumnRepresentative("ProcessStatus", "GridProcessStatus"),
                new GridColumnRepresentative("Comment", "GridComment", false),
                new GridColumnRepresentative("Comment2", "GridComment2", false),
                new GridColumnRepresentative("Comment3", "GridComment3", false),
                new GridColumnRepresentative("EventProductionTypeColumn", "GridProductionType", false),
                new GridColumnRepresentative("EventName", "GridCommission", false, true, 2, null),
                new GridColumnRepresentative("EventName2", "GridCommission2", false, false, 2, null),
                new GridColumnRepresentative("EventStreet", "GridEventStreet", false),
                new GridColumnRepresentative("EventZipcode", "GridEventZipcode", false),
                new GridColumnRepresentative("EventCity", "GridEventCity", false),
                new GridColumnRepresentative("EventCountry", "GridEventCountry", false),
                new GridColumnRepresentative("EventAddressAddition", "GridEventAddressAddition", false),
                new GridColumnRepresentative("EventAddressAddition2", "GridEventAddressAddition2", false),
                new GridColumnRepresentative("EventAddressAddition3", "GridEventAddressAddition3", false),
                new GridColumnRepresentative("EventDetails", "GridEventDetails", false),
                new GridColumnRepresentative("EventDetails2", "GridEventDetails2", false),
                new GridColumnRepresentative("EventDetails3", "GridEventDetails3", false),
                new GridColumnRepresentative("TotalNetWeightPrecalculated", "GridTotalNetWeight", false),
                new GridColumnRepresentative("TotalNetVolumePrecalculated", "GridTotalNetVolume", false),
                new GridColumnRepresentative("TotalGrossWeightPrecalculated", "GridTotalGrossWeight", false),
                new GridColumnRepresentative("TotalGrossVolumePrecalculated", "GridTotalGrossVolume", false),
                new GridColumnRepresentative("AmountChargedDaysPrecalculated", "GridAmountChargedDays", false),
                new GridColumnRepresentative("AmountRollDaysPrecalculated", "GridAmountRollDays", false),
                new GridColumnRepresentative("SubtotalDiscountedColumn", "GridSubtotalDiscounted", false, true, 3, "SubtotalDiscountedPrecalculated"),
                new GridColumnRepresentative("SubtotalDiscountedPrecalculatedNormalizedColumn", "GridSubtotalDiscountedPrecalculatedNormalized", false, false, 1, "SubtotalDiscountedPrecalculatedNormalized"),
                new GridColumnRepresentative("TaxValueColumn", "GridTaxValue", false, true, 3, "TaxValuePrecalculated"),
                new GridColumnRepresentative("TaxValuePrecalculatedNormalizedColumn", "GridTaxValueNormalized", false, false, 1, "TaxValuePrecalculatedNormalized"),
                new GridColumnRepresentative("TotalColumn", "GridTotal", false, true, 3, "TotalPrecalculated"),
                new GridColumnRepresentative("TotalPrecalculatedNormalizedColumn", "GridTotalPrecalculatedNormalized", false, false, 1, "TotalPrecalculatedNormalized"),
                new GridColumnRepresentative("IsExported", "GridIsExported", true, true, 1, null),
                new GridColumnRepresentative("InvoiceDueDateColumn", "GridInvoiceDueDate", false, true, 1, "InvoiceDueDate"),
                new GridColumnRepresentative("PaidClaimsColumn", "GridPaidClaims", false, true, 2, "PaidClaims"),
                new GridColumnRepresentative("OpenClaimsColumn", "GridOpenClaims", false, true, 2, "OpenClaims"),
                new GridColumnRepresentative("OpenCreditsColumn", "GridOpenCredits", false),
                new GridColumnRepresentative("CrossChargedCreditsColumn", "GridCrossChargedCredits", false),
                new GridColumnRepresentative("OfferAvailabilityDateTimeColumn", "GridAvailabilityWeeks",false,false,1,"OfferAvailabilityDateTime"),
                new GridColumnRepresentative("OfferReminderDateColumn", "GridOfferReminderDate", false, false, 1, null),
                new GridColumnRepresentative("DeliveryDateColumn", "GridDeliveryDate", false, true, 1, "DeliveryDate"),
                new GridColumnRepresentative("DeliveryDateConfirmed", "GridDeliveryDateConfirmed", true, true, 1, null),
                new GridColumnRepresentative("ExpectedInvoiceDateColumn", "GridExpectedInvoiceDate", false, false, 1, "ExpectedInvoiceDate"),
                new GridColumnRepresentative("ReceiptDeliveryNoteNumberColumn", "GridReceiptDeliveryNoteNumber", false, false, 1, null),
                new GridColumnRepresentative("ReceiptCommentColumn", "GridReceiptComment", false, false, 1, null),
                new GridColumnRepresentative("ReceiptNumber","GridReceiptNumber", false, false, 1, null),
                new GridColumnRepresentative("ReceiptDate","GridReceiptDate", false, false, 1, null),
                new GridColumnRepresentative("Priority","GridPriority", false, false, 1, null),
                new GridColumnRepresentative("Probability","GridProbability", false, false, 1, null),
                new GridColumnRepresentative("CashBook","GridCashBook", false, false, 1, null),
                new GridColumnRepresentative("ReleasedForFAExport","GridReleasedForFAExport", true, false, 1, null),
                new GridColumnRepresentative("ReleasedForStorageMonitors","ReleasedForStorageMonitors", true, false, 1, null),
                new GridColumnRepresentative("ReleasedForInvoice","GridReleasedForInvoice", true, false, 1, null)
            };
        }
        #endregion

        #region ProcessScreenRentalColumns
        /// <summary>
        /// Enthält den TreeView aller ProcessScreenColumns im Screen Vermietung
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenRentalColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The rental grid is assembled in three stages: two leading template columns, the
            // shared process columns, and four volume and weight totals at the end. A removal pass
            // then runs over the finished list. The leading status column binds HighlightingColor
            // and sorts by ProcessScreenStatus. The status columns of the selling and service
            // grids set no SortMemberPath.
            var processRows = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HighlightingColor", "")
                {
                    // The same template name is used for the status column of the rental, selling
                    // and service grids, so all three draw their status cell from one template.
                    TemplateName = "DataGridTemplateColumnProcessScreenStatus",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridStatus",
                    SortMemberPath = "ProcessScreenStatus",
                    ToolTipTranslationCode = "GridStatus",
                    Version = 2
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsTourProcess", "")
                {
                    TemplateName = "DataGridTemplateColumnTourProcessWhite",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridTourProcess",
                    ToolTipTranslationCode = "GridTourProcess",
                    Version = 2
                }
            };
            // The shared columns go between the two leading columns and the totals. The selling
            // grid instead places its totals before the shared set.
            processRows.AddRange(GetProcessColumns(shortDateFormat, dateFormat, numberFormat));
            // Each total passes the same path as first and last argument, with false, false, 1
            // between them. The same four entries, with identical values, are repeated in the
            // selling and service methods, so changing one copy leaves the other two as they are.
            processRows.Add(new GridColumnRepresentative("TotalNetVolumePrecalculated", "GridTotalNetVolume", false, false, 1, "TotalNetVolumePrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalGrossVolumePrecalculated", "GridTotalGrossVolume", false, false, 1, "TotalGrossVolumePrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalNetWeightPrecalculated", "GridTotalNetWeight", false, false, 1, "TotalNetWeightPrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalGrossWeightPrecalculated", "GridTotalGrossWeight", false, false, 1, "TotalGrossWeightPrecalculated"));
            // Each lookup below takes the first column whose Binding equals the literal, using
            // ordinal, case-sensitive string equality, and removes it. A second column with the
            // same binding would stay in the list. The null check skips paths the list does not
            // contain, so the shared set may lack any of them. The pass runs after all additions
            // and so also scans the leading and trailing columns, but none of those was built with
            // one of these paths.
            var isArchived = processRows.FirstOrDefault(c => c.Binding == "IsArchived");
            if (isArchived != null)
                processRows.Remove(isArchived);
            // Each removal targets a different path, so the order of these steps does not change
            // the result.
            var isCancelled = processRows.FirstOrDefault(c => c.Binding == "IsCancelled");
            if (isCancelled != null)
                processRows.Remove(isCancelled);
            // Only a column whose Binding is exactly Status matches; a column bound to "." that
            // merely sorts by Status is not removed.
            var status = processRows.FirstOrDefault(c => c.Binding == "Status");
            if (status != null)
                processRows.Remove(status);
            // The match is on the binding path RentalArticlesAssigned; the local names of this and
            // the next two lookups describe the columns as incompleteness flags.
            var isPositionsIncomplete = processRows.FirstOrDefault(c => c.Binding == "RentalArticlesAssigned");
            if (isPositionsIncomplete != null)
                processRows.Remove(isPositionsIncomplete);
            // This removes the column bound to CrewAssigned, if the shared set has one.
            var isCrewIncomplete = processRows.FirstOrDefault(c => c.Binding == "CrewAssigned");
            if (isCrewIncomplete != null)
                processRows.Remove(isCrewIncomplete);
            // This removes the column bound to TransportAssigned, if present.
            var isTransportIncomplete = processRows.FirstOrDefault(c => c.Binding == "TransportAssigned");
            if (isTransportIncomplete != null)
                processRows.Remove(isTransportIncomplete);
            // This matches the literal GridTourprocess. The tour column added at the top of this
            // method was built with IsTourProcess, so it does not match and stays in the grid.
            var isTourProcess = processRows.FirstOrDefault(c => c.Binding == "GridTourprocess");
            if (isTourProcess != null)
                processRows.Remove(isTourProcess);

            // processRows was created in this method, so the caller gets a list it can change
            // freely. The column objects taken from GetProcessColumns are the ones that method
            // returned.
            return processRows;
        }
        #endregion

        #region ProcessScreenSelling
        /// <summary>
        /// Enthält den TreeView aller ProcessScreenColumns im Screen Verkauf
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenSellingColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The selling grid runs the same removal pass as the rental grid. It has only the
            // status column leading and no tour column, and it places the four totals before the
            // shared columns instead of after them. Its status column sets no SortMemberPath.
            var processRows = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HighlightingColor", "")
                {
                    // The status cell template is shared with the rental and service grids; only
                    // the sort path differs between the three.
                    TemplateName = "DataGridTemplateColumnProcessScreenStatus",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridStatus",
                    ToolTipTranslationCode = "GridStatus",
                    Version = 2
                }
            };
            // The totals are added before AddRange, so they follow directly after the status
            // column. Moving these lines changes the default column order of the selling screen
            // only.
            processRows.Add(new GridColumnRepresentative("TotalNetVolumePrecalculated", "GridTotalNetVolume", false, false, 1, "TotalNetVolumePrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalGrossVolumePrecalculated", "GridTotalGrossVolume", false, false, 1, "TotalGrossVolumePrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalNetWeightPrecalculated", "GridTotalNetWeight", false, false, 1, "TotalNetWeightPrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalGrossWeightPrecalculated", "GridTotalGrossWeight", false, false, 1, "TotalGrossWeightPrecalculated"));
            // Whatever GetProcessColumns returns lands after the totals, and the removal pass
            // below deletes the listed bindings from it.
            processRows.AddRange(GetProcessColumns(shortDateFormat, dateFormat, numberFormat));

            // This removal pass is identical to the rental one. Adding or dropping a removed path
            // has to be done separately in each of the three screen methods.
            var isArchived = processRows.FirstOrDefault(c => c.Binding == "IsArchived");
            if (isArchived != null)
                processRows.Remove(isArchived);
            var isCancelled = processRows.FirstOrDefault(c => c.Binding == "IsCancelled");
            if (isCancelled != null)
                processRows.Remove(isCancelled);
            var status = processRows.FirstOrDefault(c => c.Binding == "Status");
            if (status != null)
                processRows.Remove(status);
            var isPositionsIncomplete = processRows.FirstOrDefault(c => c.Binding == "RentalArticlesAssigned");
            if (isPositionsIncomplete != null)
                processRows.Remove(isPositionsIncomplete);
            var isCrewIncomplete = processRows.FirstOrDefault(c => c.Binding == "CrewAssigned");
            if (isCrewIncomplete != null)
                processRows.Remove(isCrewIncomplete);
            var isTransportIncomplete = processRows.FirstOrDefault(c => c.Binding == "TransportAssigned");
            if (isTransportIncomplete != null)
                processRows.Remove(isTransportIncomplete);
            // Only a column bound to GridTourprocess is removed, and this grid adds no tour column
            // of its own.
            var isTourProcess = processRows.FirstOrDefault(c => c.Binding == "GridTourprocess");
            if (isTourProcess != null)
                processRows.Remove(isTourProcess);

            // The filtered list is returned with the status column and the totals at the front.
            return processRows;
        }
        #endregion

        #region ProcessScreenService
        /// <summary>
        /// Enthält den TreeView aller ProcessScreenColumns im Screen Produktion und Dienstleistungen
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenServiceColumns(string shortDateFormat, string dateFormat, string numberFormat)
        {
            // The service grid has the same layout as the rental grid without the tour column:
            // status column, shared set, then totals. The status tooltip uses translation code
            // GridIsStatus while the context menu uses GridStatus.
            var processRows = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "HighlightingColor", "")
                    {
                        TemplateName = "DataGridTemplateColumnProcessScreenStatus",
                        IsVisible = true,
                        ContextMenuTranslationCode = "GridStatus",
                        ToolTipTranslationCode = "GridIsStatus",
                        Version = 2
                    }
            };

            // The shared set is appended directly after the status column, so the totals below end
            // up last, as in the rental grid.
            processRows.AddRange(GetProcessColumns(shortDateFormat, dateFormat, numberFormat));
            // These four totals match the rental and selling entries value for value.
            processRows.Add(new GridColumnRepresentative("TotalNetVolumePrecalculated", "GridTotalNetVolume", false, false, 1, "TotalNetVolumePrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalGrossVolumePrecalculated", "GridTotalGrossVolume", false, false, 1, "TotalGrossVolumePrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalNetWeightPrecalculated", "GridTotalNetWeight", false, false, 1, "TotalNetWeightPrecalculated"));
            processRows.Add(new GridColumnRepresentative("TotalGrossWeightPrecalculated", "GridTotalGrossWeight", false, false, 1, "TotalGrossWeightPrecalculated"));

            // The removal pass is the same as in the rental and selling grids and runs after every
            // addition.
            var isArchived = processRows.FirstOrDefault(c => c.Binding == "IsArchived");
            if (isArchived != null)
                processRows.Remove(isArchived);
            var isCancelled = processRows.FirstOrDefault(c => c.Binding == "IsCancelled");
            if (isCancelled != null)
                processRows.Remove(isCancelled);
            var status = processRows.FirstOrDefault(c => c.Binding == "Status");
            if (status != null)
                processRows.Remove(status);
            var isPositionsIncomplete = processRows.FirstOrDefault(c => c.Binding == "RentalArticlesAssigned");
            if (isPositionsIncomplete != null)
                processRows.Remove(isPositionsIncomplete);
            var isCrewIncomplete = processRows.FirstOrDefault(c => c.Binding == "CrewAssigned");
            if (isCrewIncomplete != null)
                processRows.Remove(isCrewIncomplete);
            var isTransportIncomplete = processRows.FirstOrDefault(c => c.Binding == "TransportAssigned");
            if (isTransportIncomplete != null)
                processRows.Remove(isTransportIncomplete);
            // The lookup for GridTourprocess matches nothing added in this method; it only affects
            // a shared-set column with that exact binding.
            var isTourProcess = processRows.FirstOrDefault(c => c.Binding == "GridTourprocess");
            if (isTourProcess != null)
                processRows.Remove(isTourProcess);

            // The caller receives the filtered list built in this method.
            return processRows;
        }
        #endregion

        #region ProcessScreenRentalArticleReturn

        /// <summary>
        /// The article-return grid has no column definitions. Each call returns a new, empty list,
        /// so a grid configured from it starts without any predefined columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenRentalArticleReturnColumns(string shortDateFormat, string numberFormat)
        {
            var rows = new List<GridColumnRepresentative>
            {
            };

            return rows;
        }
        #endregion

        #region ProcessScreenDeviceCheck
        /// <summary>
        /// Enthält den TreeView aller ProcessScreenColumns im Screen Geräte-Check
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenDeviceCheckColumns(string shortDateFormat, string longDateFormat,
            string numberFormat)
        {
            // A new list is created here, so the article columns sit in a list owned by this
            // method. The column objects themselves are the ones GetArticleColumns created.
            var rows = new List<GridColumnRepresentative>();
            // The article column set is reused as a whole for the device-check screen instead of
            // being listed here.
            rows.AddRange(GetArticleColumns(shortDateFormat, longDateFormat, numberFormat));
            // AddBindingPrefix receives the list after every article column is in it; a column
            // added after this call would not be passed through it.
            AddBindingPrefix(rows, "ArticleInstance");

            // The list returned is the one that went through AddBindingPrefix.
            return rows;
        }
        #endregion

        #region ProcessScreenProductionHallProcessScreenProductionColumns
        /// <summary>
        /// Enthält den TreeView aller ProcessScreenColumns im Screen Übersicht (PH)
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessScreenProductionColumns(string shortDateFormat, string longDateFormat, string numberFormat)
        {
            // The production overview grid holds a single column, bound to Name with translation
            // code GridName.
            return new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative("Name", "GridName"),
            };
        }
        #endregion
        #endregion
    }
}
