/*
 * Builds, fills and updates process records with static helpers, mostly working on settings, the
 * current user and cached data in a DataCollection that is either passed in or read from
 * DataCollection.CurrentInstance. CreateDefaultProcess resolves the variation, client and
 * warehouses and fills defaults from the settings. When asked, it reserves a number using the
 * placeholder list from GetTextReplacementListForIdentifier, then applies
 * GetTextReplacementListForRevision to that base name to form the identifier. Other helpers copy
 * addresses and project data into a process, recompute ordered quantities, prices and mileage
 * surcharges, and set statuses after billing or delivery, several of them persisting through
 * StoringProcessor.HandleStorable. The rest answer queries: reminder counts, locks, yearly
 * turnover, invoice backdating and packlist export.
 */
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using System.Data;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Copies each of the four address persons that is non-null on source onto target as a new
        /// object. The object's class is chosen by its PersonType value: "CUSTOMER" gives Customer,
        /// "SUPPLIER" gives Supplier, and any other value gives a plain Person. Addresses that are
        /// null on source leave target's value unchanged. A non-null address must carry a
        /// PersonType, because its Value is read without a null check.
        /// </summary>
        public static void CopyAlternateShippingAddresses(DataCollection dataCollection, Models.Storable.Process source,
            Models.Storable.Process target)
        {
            if (source.AlternateShippingAddress != null)
            {
                Person personClone;

                if (source.AlternateShippingAddress.PersonType.Value == "CUSTOMER")
                {
                    personClone = new Customer();
                }
                else if (source.AlternateShippingAddress.PersonType.Value == "SUPPLIER")
                {
                    personClone = new Supplier();
                }
                else
                {
                    personClone = new Person();
                }

                // PersonType is assigned to the fresh object before Clone runs, so the clone gets
                // the same type value that chose its class.
                personClone.PersonType = source.AlternateShippingAddress.PersonType;

                source.AlternateShippingAddress.Clone(ref personClone, false, false, false, false, false, false, true);
                target.AlternateShippingAddress = personClone;
            }

            if (source.AlternateReturnShippingAddress != null)
            {
                Person personClone;

                if (source.AlternateReturnShippingAddress.PersonType.Value == "CUSTOMER")
                {
                    personClone = new Customer();
                }
                else if (source.AlternateReturnShippingAddress.PersonType.Value == "SUPPLIER")
                {
                    personClone = new Supplier();
                }
                else
                {
                    personClone = new Person();
                }

                personClone.PersonType = source.AlternateReturnShippingAddress.PersonType;

                source.AlternateReturnShippingAddress.Clone(ref personClone, false, false, false, false, false, false, true);
                target.AlternateReturnShippingAddress = personClone;
            }

            if (source.LoadingAddress != null)
            {
                Person personClone;

                if (source.LoadingAddress.PersonType.Value == "CUSTOMER")
                {
                    personClone = new Customer();
                }
                else if (source.LoadingAddress.PersonType.Value == "SUPPLIER")
                {
                    personClone = new Supplier();
                }
                else
                {
                    personClone = new Person();
                }

                personClone.PersonType = source.LoadingAddress.PersonType;

                source.LoadingAddress.Clone(ref personClone, false, false, false, false, false, false, true);
                target.LoadingAddress = personClone;
            }

            if (source.UnloadingAddress != null)
            {
                Person personClone;

                if (source.UnloadingAddress.PersonType.Value == "CUSTOMER")
                {
                    personClone = new Customer();
                }
                else if (source.UnloadingAddress.PersonType.Value == "SUPPLIER")
                {
                    personClone = new Supplier();
                }
                else
                {
                    personClone = new Person();
                }

                personClone.PersonType = source.UnloadingAddress.PersonType;

                source.UnloadingAddress.Clone(ref personClone, false, false, false, false, false, false, true);
                target.UnloadingAddress = personClone;
            }
        }

        /// <summary>
        /// Returns an unsaved, in-memory process with defaults filled from the settings and the
        /// current user. With createGenericNumber false, no number is reserved, any genericNumber
        /// argument is ignored, and RevisionBaseName and Identifier are left as the new object
        /// holds them.
        /// </summary>
        public static Models.Storable.Process CreateDefaultProcess(DataCollection dataCollection,
            ProcessType type, ProcessVariation variation, Client client = null, GenericNumber genericNumber = null, 
            bool createGenericNumber = true)
        {
            var process = new Models.Storable.Process { IsLoaded = true };

            // An Undefined variation becomes Inquiry for charter or purchase, else the default
            // Offer or Confirmation; any other variation passed in is kept.
            if ((variation == ProcessVariation.Undefined) && (type.In(ProcessType.CharterProcess, ProcessType.PurchaseProcess)))
            {
                // Example: a PurchaseProcess with Undefined becomes Inquiry even when the default
                // setting is Offer, because this branch is checked first.
                variation = ProcessVariation.Inquiry;
            }
            else if ((dataCollection.IxriNoSettings.DefaultProcessVariation == ProcessVariation.Offer) &&
                     (variation == ProcessVariation.Undefined))
            {
                variation = ProcessVariation.Offer;
            }
            else if (variation == ProcessVariation.Undefined)
            {
                variation = ProcessVariation.Confirmation;
            }

            process.ProcessType = type;
            process.ProcessVariation = variation;

            if (client == null)
            {
                // A null client falls back to the current client. Later steps read process.Client
                // (text blocks) and this local (number lookup), so both must be set by this point.
                client = dataCollection.CurrentClient;
            }
            process.Client = client;

            process.SetAgent(dataCollection.CurrentUser);
            process.SetProjectManager(dataCollection.CurrentUser);

            if (createGenericNumber)
            {
                if (genericNumber == null)
                {
                    // The number assignment is looked up from the already resolved variation, so
                    // an Undefined variation never reaches this call.
                    genericNumber = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, client, type, variation);
                }

                // The placeholder list is built from the process as it stands here, before Date,
                // warehouses and texts are set below. Placeholders are therefore filled only from
                // what the new process already holds. The reserved string becomes the base name,
                // and the revision placeholders are applied afterwards. For example, a base name
                // ending in "-$Revision" turns into "-03" when Revision is 3.
                process.RevisionBaseName = genericNumber.ReserveNumber(GetTextReplacementListForIdentifier(process), 0);
                process.Identifier = GetTextReplacementListForRevision(process).Replace(process.RevisionBaseName);
            }

            process.Date = DateTime.Now;
            process.BillingType = dataCollection.IxriNoSettings.DefaultBillingType;
            process.PriceGroup = PriceGroup.GetGroup("PRICEGROUP1");
            process.SetTax(dataCollection.IxriNoSettings.DefaultTax);
            // Shipping and return shipping take the same default, looked up by type and variation.
            process.SetShipping(dataCollection.IxriNoSettings.GetDefaultShipping(type, variation));
            process.SetShippingReturn(dataCollection.IxriNoSettings.GetDefaultShipping(type, variation));
            process.SetPayment(dataCollection.IxriNoSettings.GetDefaultPayment(type, variation));
            process.SetTerms(dataCollection.IxriNoSettings.GetDefaultTerms(type, variation));
            
            // With exactly one warehouse, it is used as both source and target. With zero or
            // several, both come from the current user's storage place, and they stay null if the
            // user has none.
            if (dataCollection.Warehouse.Count == 1)
            {
                process.SourceWarehouse = dataCollection.Warehouse.FirstOrDefault();
                process.TargetWarehouse = dataCollection.Warehouse.FirstOrDefault();
            }
            else
            {
                process.SourceWarehouse = dataCollection.CurrentUser.WarehouseStoragePlace?.Warehouse;
                process.TargetWarehouse = dataCollection.CurrentUser.WarehouseStoragePlace?.Warehouse;
            }
           
            // Text blocks are chosen by type, variation and client, so these calls must come after
            // those three are set.
            Models.Storable.Process.SetPretext(dataCollection, process, dataCollection.GetTextBlock(process.ProcessType,
                process.ProcessVariation, ProcessTextBlockType.PreText, process.Client, null));
            Models.Storable.Process.SetPostText(dataCollection, process, dataCollection.GetTextBlock(process.ProcessType,
                process.ProcessVariation, ProcessTextBlockType.PostText, process.Client, null));

            process.IsGrossPrice = false;
            process.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
            // The exchange factor is fixed at 1 because the currency is the default one.
            process.CurrencyExchangeFactor = 1M;

            // Cost centers depend on SourceWarehouse, which is why they are set after the
            // warehouse block.
            process.CostCenter = GetStandardCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);
            process.CounterCostCenter = GetStandardCounterCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);

            return process;
        }

        /// <summary>
        /// Recomputes ordered quantities on confirmations or offers after the positions linked to
        /// them have changed, then stores each one. The skip flag is set on the given process
        /// first, so a nested call for the same process while this runs returns without doing
        /// anything. Any exception is logged against the process and not rethrown.
        /// </summary>
        public static void CalculateAndUpdateBaseProcessValuesByChangedConnectedPositions(Models.Storable.Process process)
        {
            try
            {
                if (process != null)
                {
                    if (!process.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions)
                    {
                        process.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions = true;
                        var processesToRecalulcate = new List<Models.Storable.Process>();

                        // For an Order or Inquiry, the process itself is not recalculated. Only
                        // its connected Confirmation and Offer processes are. Every other
                        // variation recalculates just the process itself.
                        if (process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.Inquiry))
                        {
                            processesToRecalulcate.AddRange(
                                GetAllConnectedOrders(DataCollection.CurrentInstance, process, true).Where(p =>
                                    p.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer)));
                        }
                        else
                        {
                            processesToRecalulcate.Add(process);
                        }

                        // Positions of all chosen processes are loaded in one call before the
                        // loop, so CalculatePositionOrderedQuantity works on filled Positions
                        // lists.
                        Models.Storable.Position.LoadPositionsForProcesses(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, processesToRecalulcate, false, false, true);

                        foreach (Models.Storable.Process p in processesToRecalulcate)
                        {
                            // Each process carries the skip flag while it is stored, so storing it
                            // cannot trigger this recalculation again for that process.
                            p.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions = true;

                            OrderConnectionController.CalculatePositionOrderedQuantity(DataCollection.CurrentInstance, p,
                                p.Positions);

                            // HasChanged is set so HandleStorable treats the process as modified.
                            p.HasChanged = true;
                            StoringProcessor.HandleStorable(p);

                            p.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions = false;
                        }

                        process.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions = false;
                    }
                }
            }
            catch (Exception e)
            {
                e.Log(process);
            }
        }

        /// <summary>
        /// Returns true only when the TemporaryLockCustomer setting is on and the customer has at
        /// least three processes whose variation value is "INVOICE" or "RELI" and whose reminder
        /// type is Reminder, Reminder2 or Reminder3. For example, two invoices at Reminder plus one
        /// at Reminder3 count as 3 and give true, while an invoice with no reminder type adds
        /// nothing. With the setting off, no data is loaded and the result is false.
        /// </summary>
        public static bool CheckCustomerForReminders(DataCollection dataCollection, string customerHashcode)
        {
            var checkCustomerForReminders = false;

            if (dataCollection.IxriNoSettings.TemporaryLockCustomer)
            {
                var processHashes = Models.Storable.Process.LoadProcessHashcodesForPerson(dataCollection, customerHashcode);

                if ((dataCollection.Processes[processHashes].ToList().Where(p =>
                    p.ProcessVariation.Value.In("INVOICE", "RELI")).ToList()
                        .Where(p => p.InvoiceReminderType.In(InvoiceReminderType.Reminder,
                           InvoiceReminderType.Reminder2, InvoiceReminderType.Reminder3)).ToList().Count >= 3))
                {
                    checkCustomerForReminders = true;
                }
            }

            return checkCustomerForReminders;
        }
        
        /// <summary>
        /// Copies project data into a process. Hashcode, client, warehouses and event name are
        /// always copied, and each flag enables one further group. Existing working days and
        /// timetable entries are discarded before the project's are cloned in, so the process ends
        /// up with the project's set, not a merge.
        /// </summary>
        public static void TrasmitProcessProjectDataToProcess(DataCollection dataCollection,
            ProcessProject processProject, Models.Storable.Process process,
            bool setProjectManager = true, bool setPerson = true, 
            bool setWorkingDays = true, bool setEventDetails = true, bool setTimeTable = true)
        {
            process.ProcessProjectHashcode = processProject.Hashcode;
            process.Client = processProject.Client;
            process.SourceWarehouse = processProject.SourceWarehouse;
            process.TargetWarehouse = processProject.TargetWarehouse;

            if (setProjectManager)
            {
                process.SetProjectManager(processProject.ProjectManager);
            }

            if (setPerson)
            {
                process.SetPerson(processProject.Customer);
            }
            
            if (setWorkingDays)
            {
                // Old working days are flagged deleted and passed to Delete before the list is
                // replaced, because after reassignment they would no longer be reachable from the
                // process.
                process.WorkingDays.ForEach(wd => wd.IsDeleted = true);
                DataCollection.CurrentInstance.GenericStorableController.Delete(process.WorkingDays);

                process.WorkingDays = WorkingDayController.CloneWorkingDays(processProject.WorkingDays);
                process.DayFactorType = processProject.DayFactorType;
                process.OverwrittenDayFactor = processProject.OverwrittenDayFactor;
            }
             
            if (setEventDetails)
            {
                if (processProject.EventDetails != null)
                {
                    Models.EventDetails.SetProcessEventDetails(ref process, processProject.EventDetails);
                }
                else
                {
                    // When the project has no event details, a new empty EventDetails is passed
                    // instead of null.
                    Models.EventDetails.SetProcessEventDetails(ref process, new Models.EventDetails());
                }
            }

            process.EventName = processProject.Name;

            if (setTimeTable)
            {
                // Current entries are moved into RemovedTimetable before clearing, so they remain
                // tracked as removed and are not simply dropped.
                process.RemovedTimetable.AddRange(process.Timetable);
                process.Timetable.Clear();

                foreach (TimetableEntry timeTableEntryProject in processProject.TimeTableEntries)
                {
                    var clonedProcessTimeTableEntry = new TimetableEntry();
                    timeTableEntryProject.Clone(ref clonedProcessTimeTableEntry, false, true);
                    // Each clone is re-pointed at this process's hashcode so it belongs to the
                    // process rather than to the project.
                    clonedProcessTimeTableEntry.ProcessHashcode = process.Hashcode;

                    process.Timetable.Add(clonedProcessTimeTableEntry);
                }
            }

        }
        
        /// <summary>
        /// Maps each locked process to the machine name reported by ObjectIsLocked. Unlocked
        /// processes are left out, so an empty list or one with no locks gives an empty dictionary.
        /// If the same process object appears twice and is locked, the second Add throws
        /// ArgumentException.
        /// </summary>
        public static Dictionary<Models.Storable.Process, string> GetLockedProcesses(DataCollection dataCollection, List<Models.Storable.Process> processes)
        {
            var lockedProccesses = new Dictionary<Models.Storable.Process, string>();
            var slda = new SynchronizingLogDataAccessObject(dataCollection);
            
            foreach (var process in processes)
            {
                string lockingMachineName = null;

                if (slda.ObjectIsLocked(process, ref lockingMachineName))
                {
                    lockedProccesses.Add(process, lockingMachineName);
                }
            }

            return lockedProccesses;
        }

        /// <summary>
        /// Sums the precalculated invoiced net totals of one customer's confirmations dated in the
        /// given year. A user without the PROCESS READ_PRICES right always gets 0. The Filter call
        /// runs before the summing loop, and the loop reads only what is then in
        /// dataCollection.Processes.
        /// </summary>
        public static decimal CalculateTurnOverForCustomerForYear(DataCollection dataCollection, Models.Storable.Person person, int year)
        {
            decimal turnOverForCustomer = 0.0m;

            if (UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask,
                    "PROCESS", "READ_PRICES"))
            {
                int overallCount;
                IxriNo.DataWarehouse.Controller.Filter.ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null,
                    person, null, ProcessVariation.Confirmation.SingleObjectToList(), null, null, null, 
                    null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out overallCount);

                // Loaded processes are then filtered by year, person and confirmation variation, so
                // processes already in the collection for others are not counted. Processes with no
                // date never match.
                foreach (var process in dataCollection.Processes.Where(p => p.Date?.Year == year &&
                             p.CustomerHashcode == person.Hashcode &&
                             p.ProcessVariation == ProcessVariation.Confirmation).ToList())
                {
                    // Only selling, rental, service, manufacturing and installation processes
                    // count, so purchase or charter confirmations add nothing. Example: a selling
                    // confirmation of 100 and a rental one of 250 give 350.
                    if ((process.ProcessType == ProcessType.SellingProcess) ||
                        (process.ProcessType == ProcessType.RentalProcess) ||
                        (process.ProcessType == ProcessType.ServiceProcess) ||
                        (process.ProcessType == ProcessType.ManufacturingProcess) ||
                        (process.ProcessType == ProcessType.InstallationProcess))
                    {
                        turnOverForCustomer += process.TotalInvoicedNetPrecalculatedColumn.ToDecimal();
                    }
                }
            }

            return turnOverForCustomer;
        }

        /// <summary>
        /// Sets statuses after source has been invoiced into target, but only when
        /// AutomaticProcessStatus is on. Otherwise neither process is touched.
        /// </summary>
        public static void SetProcessStatusBilling(DataCollection dataCollection, Models.Storable.Process source, Models.Storable.Process target)
        {
            if (dataCollection.IxriNoSettings.AutomaticProcessStatus)
            {
                // Target is stored before the billing check, so CheckRootProcessFullyBilled runs
                // after the new invoice has been handed to HandleStorable.
                StoringProcessor.HandleStorable(target);

                if (CheckRootProcessFullyBilled(dataCollection, target) &&
                    (dataCollection.IxriNoSettings.ProcessStatusAfterInvoice != null))
                {
                    // If the root is fully billed but no after-invoice status is configured,
                    // control falls to the partial-invoice branch. A fully billed source can
                    // therefore receive the partial status. If neither status is set, source keeps
                    // its status.
                    source.ProcessStatus = dataCollection.IxriNoSettings.ProcessStatusAfterInvoice;
                }
                else if (dataCollection.IxriNoSettings.ProcessStatusAfterPartialInvoice != null)
                {
                    source.ProcessStatus = dataCollection.IxriNoSettings.ProcessStatusAfterPartialInvoice;
                }

                // Target is marked Invoiced whenever the automatic setting is on, whichever source
                // branch was taken.
                target.ProcessStatus = ProcessStatus.Invoiced;
            }
        }

        /// <summary>
        /// Works like SetProcessStatusBilling but for delivery notes and with Delivered for the
        /// target. Unlike billing, target is not stored before the check.
        /// </summary>
        public static void SetProcessStatusDelivery(DataCollection dataCollection, Models.Storable.Process source, Models.Storable.Process target)
        {
             if (dataCollection.IxriNoSettings.AutomaticProcessStatus)
            {
                if (CheckRootProcessFullyDelivered(dataCollection, target) &&
                    (dataCollection.IxriNoSettings.ProcessStatusAfterDeliveryNote != null))
                {
                    source.ProcessStatus = dataCollection.IxriNoSettings.ProcessStatusAfterDeliveryNote;
                } 
                else if (dataCollection.IxriNoSettings.ProcessStatusAfterPartialDeliveryNote != null)
                {
                    source.ProcessStatus = dataCollection.IxriNoSettings.ProcessStatusAfterPartialDeliveryNote;
                }

                target.ProcessStatus = ProcessStatus.Delivered;
            }
        }

        /// <summary>
        /// Builds text in the form "dd.MM.yyyy HH:mm - warehouse - production type - event name". A
        /// null warehouse or production type is skipped together with its separator, and a null
        /// EventName leaves the text ending in " - ". Warehouse and production type are appended
        /// through their string form.
        /// </summary>
        public static string CreateReceivingPositionInfo(DateTime receivingTime, Models.Storable.Process sourceProcess)
        {
            var info = new StringBuilder();
            info.Append(receivingTime.ToString("dd.MM.yyyy HH:mm"));
            info.Append(" - ");

            if (sourceProcess.SourceWarehouse != null)
            {
                info.Append(sourceProcess.SourceWarehouse);
                info.Append(" - ");
            }

            if (sourceProcess.EventProductionType != null)
            {
                info.Append(sourceProcess.EventProductionType);
                info.Append(" - ");
            }

            info.Append(sourceProcess.EventName);

            return info.ToString();
        }

        /// <summary>
        /// Reprices article positions from the price lookup, marks them and the process changed,
        /// and writes a sync entry for them. When no positions are given, all positions of the
        /// process are used, loading them first if needed.
        /// </summary>
        public static void RecalculatePositionsPrice(DataCollection dataCollection, string customActionText,
            Models.Storable.Process process, List<Models.Storable.Position> positions = null, Person overwritePerson = null)
        {
            if (positions == null)
            {
                if (!process.PositionsLoaded)
                {
                    Models.Storable.Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client,
                        process.ToList(), false, false, true);
                }

                positions = process.Positions.ToList();
            }

            Person overwritePersonUsed = overwritePerson;

            if (overwritePersonUsed == null)
            {
                // Prices are looked up for the person the process's person was derived from
                // (SourceHashcode), falling back to its own hashcode. An explicit overwritePerson
                // skips this lookup.
                overwritePersonUsed = dataCollection.GetPerson(process.Person?.SourceHashcode ?? process.Person?.Hashcode, true);
            }
            
            foreach (Models.Storable.Position position in positions)
            {
                // Positions that are not articles, have no ArticleSummary, or are already invoiced
                // keep their prices, though they are still passed on to the sync call below.
                if (position.ArticleSummary != null && position.PositionType == PositionType.Article && 
                !ArticleDeliveryController.PositionIsInvoiced(dataCollection, process, position.Hashcode))
                {
                    position.SinglePrice = ArticleController.GetPriceForPriceGroup(dataCollection.Configuration, position.ArticleSummary, 
                        position.PriceGroup, position.CalculationBase, position.PricePresentation, position.Tax, process.Date,
                         overwritePersonUsed, process.Client, position.ChargedAmount, out var fixedPrice, out var skonto, out var discount);

                    // Skonto is always overwritten, but Discount only when the lookup returns more
                    // than 0. A lookup discount of 0 therefore keeps the position's existing
                    // discount.
                    position.Skonto = skonto;

                    if (discount > 0)
                    {
                        position.Discount = discount;
                    }

                    position.HasChanged = true;
                }
            }

            process.HasChanged = true;

            PositionController.WriteSyncPositionFromSourceArticleHistroy(dataCollection, customActionText, process, positions);
        }

        /// <summary>
        /// Returns true only when a date is given, the settings row yields a DateTime, and the
        /// changed date falls on or after that day. Only dates are compared, so a change to an
        /// earlier hour on the minimum day is still valid. A missing date, a non-DateTime result
        /// such as DBNull, or any exception (logged) gives false.
        /// </summary>
        public static bool CheckChangeOfInvoiceDateIsValid(DataCollection dataCollection, DateTime? changedToDate, 
            out DateTime? outMinDate)
        {
            bool validChange = false;
            outMinDate = null;

            try
            {
                if (changedToDate.HasValue)
                {
                    var selectSql = "SELECT InvoiceBackdatingDate FROM `sys_settings` LIMIT 1;";

                    using (var conn = dataCollection.Client.CreateOpenConnection())
                    {
                        using (var cmd = dataCollection.Client.CreateCommand(selectSql, conn))
                        {
                            var scalar = cmd.ExecuteScalar();

                            if (scalar is DateTime minDate)
                            {
                                // outMinDate is set whenever a minimum date was read, even when
                                // the change is rejected, so a caller can show the limit.
                                outMinDate = minDate;

                                if (changedToDate.Value.Date >= minDate.Date)
                                {
                                    validChange = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return validChange;
        }

        /// <summary>
        /// Returns false for a null process, and for an Offer unless EnablePacklistExportForOffers
        /// is on. Every other process can be exported.
        /// </summary>
        public static bool CanExportPacklist(Models.Storable.Process process)
        {
            bool canExport = true;

            if (process == null || (!DataCollection.CurrentInstance.IxriNoSettings.EnablePacklistExportForOffers &&
                                    (process.ProcessVariation == ProcessVariation.Offer)))
            {
                canExport = false;
            }

            return canExport;
        }

        /// <summary>
        /// Builds the placeholders available for identifier numbers. A null process gives an empty
        /// list. Date placeholders are added only when the matching day exists, while "$P$" and the
        /// source revision placeholder are always added.
        /// </summary>
        public static TextReplacementList GetTextReplacementListForIdentifier(Models.Storable.Process process)
        {
            TextReplacementList processIdentifierTextReplacementList = new TextReplacementList();

            if (process != null)
            {
                if (process.FirstWorkingDay.HasValue)
                {
                    var workingDay = process.FirstWorkingDay.Value;

                    // The short date form follows the current culture, while the ":dd", ":MM" and
                    // ":yy" parts are fixed two-digit fields.
                    processIdentifierTextReplacementList.Add("$FirstWorkingDay", workingDay.Date.ToShortDateString());
                    processIdentifierTextReplacementList.Add("$FirstWorkingDay:dd", workingDay.Date.ToString("dd"));
                    processIdentifierTextReplacementList.Add("$FirstWorkingDay:MM", workingDay.Date.ToString("MM"));
                    processIdentifierTextReplacementList.Add("$FirstWorkingDay:yy", workingDay.Date.ToString("yy"));
                }

                if (!string.IsNullOrEmpty(process.ProcessProjectHashcode))
                {
                    // "$P$" holds the project number, or null when the hashcode is not in
                    // ProcessProjects. Without a project hashcode it is the empty string.
                    processIdentifierTextReplacementList.Add("$P$", DataCollection.CurrentInstance.ProcessProjects[process.ProcessProjectHashcode]?.Number);
                }
                else
                {
                    processIdentifierTextReplacementList.Add("$P$", "");
                }

                if (process.FirstChargedWorkingDay.HasValue)
                {
                    processIdentifierTextReplacementList.Add("$FirstChargedWorkingDay", process.FirstChargedWorkingDay.Value.Date.ToShortDateString());
                    processIdentifierTextReplacementList.Add("$FirstChargedWorkingDay:dd", process.FirstChargedWorkingDay.Value.Date.ToString("dd"));
                    processIdentifierTextReplacementList.Add("$FirstChargedWorkingDay:MM", process.FirstChargedWorkingDay.Value.Date.ToString("MM"));
                    processIdentifierTextReplacementList.Add("$FirstChargedWorkingDay:yy", process.FirstChargedWorkingDay.Value.Date.ToString("yy"));
                }

                // Example: with no biased source process this is "01". With a source at revision 4
                // it is "05".
                processIdentifierTextReplacementList.Add("$SourceProcessBiased.RevisionPlusOne", ((process.SourceProcessBiased?.Revision ?? 0) + 1).ToString("D2"));

                if (process.PropertyValues != null)
                {
                    foreach (PropertyValue propertyValue in process.PropertyValues)
                    {
                        if (propertyValue.Property != null)
                        {
                            // Each property with a definition adds a placeholder "$[" + property
                            // name + "]" holding its value as text, or null when the value is
                            // null.
                            processIdentifierTextReplacementList.Add("$[" + propertyValue.Property.Name + "]", propertyValue.Value?.ToString());
                        }
                    }
                }
            }

            return processIdentifierTextReplacementList;
        }

        /// <summary>
        /// Example: Revision 0 gives "$Revision" "00" and "$RevisionPlusOne" "01". Revision 9 gives
        /// "09" and "10". D2 pads to at least two digits, so 100 stays "100".
        /// </summary>
        public static TextReplacementList GetTextReplacementListForRevision(Models.Storable.Process process)
        {
            var tempDict = new TextReplacementList
            {
                {"$Revision", process.Revision.ToString("D2")}, 
                {"$RevisionPlusOne", (process.Revision + 1).ToString("D2")}
            };

            return tempDict;
        }

        /// <summary>
        /// Adds a flat-rate surcharge position right after the given position when the mileage
        /// difference yields a positive surcharge. The process is then stored at once. With no
        /// surcharge, nothing is added or stored.
        /// </summary>
        public static void CreateAddSurchargePositionForMileageUse(ArticleInstance articleInstance, Models.Storable.Position position, Models.Storable.Process process, decimal mileageOldValue)
        {
            // The new mileage is read from the instance, while the old value comes from the
            // caller. Both are shown in the info text.
            decimal mileageNewValue = articleInstance.Mileage;

            CalculateSurchagePercentForMileageDifference(articleInstance, process, mileageOldValue, out var deviationPercentageValue,
                out var deviationAmountValue, out decimal surchargePercent);

            if (surchargePercent > 0)
            {
                IxriNo.DataWarehouse.Models.Storable.Position positionArticleInstance = new IxriNo.DataWarehouse.Models.Storable.Position();
                positionArticleInstance.PositionType = IxriNo.DataWarehouse.Models.Enum.PositionType.Article;
                positionArticleInstance.Name = DataCollection.CurrentInstance.GetTranslation("PositionTextsMileageChargedName");
                positionArticleInstance.FormattedName = IxriNo.DataWarehouse.Controller.Export.ExportFileController.GetRtfUnicodeEscapedString(positionArticleInstance.Name, true);
                // surchargePercent is a fraction, so it is multiplied by 100 for display. For
                // example, 0.125 shows as "12.50".
                positionArticleInstance.Info = string.Format(DataCollection.CurrentInstance.GetTranslation("PositionTextsMileageChargedInfo"), 
                    (surchargePercent * 100).ToString("N2"), position.Name, articleInstance.ArticleNumber, deviationPercentageValue, mileageOldValue, mileageNewValue, deviationAmountValue);
                positionArticleInstance.FormattedInfo = IxriNo.DataWarehouse.Controller.Export.ExportFileController.GetRtfUnicodeEscapedString(positionArticleInstance.Info, true);
                positionArticleInstance.Unit = Unit.Flatrate;
                // The price is the discounted subtotal per charged unit times the surcharge
                // fraction. Example: subtotal 200, amount 4 and fraction 0.1 give 5.00. A position
                // with ChargedAmount 0 makes this decimal division throw.
                positionArticleInstance.SinglePrice = position.SubtotalDiscounted / position.ChargedAmount * surchargePercent;
                positionArticleInstance.ChargedAmount = 1.00M;
                // The day factor is overridden to 1, and ChargedAmount is 1, so the surcharge is
                // charged once at its single price.
                positionArticleInstance.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                positionArticleInstance.DayFactor = 1;
                positionArticleInstance.DayFactorOverrideValue = 1;
                positionArticleInstance.InfoVisibility = true;
                positionArticleInstance.Pos = position.Pos + 1;
                // The new position gets both Pos and list index position.Pos + 1. It lands
                // directly behind the source position when that position's Pos equals its list
                // index.
                process.Positions.Insert(positionArticleInstance.Pos, positionArticleInstance);
                process.HasChanged = true;

                StoringProcessor.HandleStorable(process);
            }
        }
    }
}
