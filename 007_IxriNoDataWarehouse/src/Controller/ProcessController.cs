/*
 * Builds new purchase and charter processes from selected supplies, one per supplier, and builds
 * service processes for warranty work. CreateProcessesFromSupplies splits the selections by their
 * IsPurchase flag, groups each side by supplier, and hands each group to
 * CreateProcessFromSupplies. That method copies the supplier in as the process person, applies
 * defaults, takes over shared values from an optional main process, and builds positions. It then
 * reserves an identifier, stores the process, registers it in the data collection, and writes a
 * history entry. CreateWarrantyServiceProcess sets up a service confirmation the same way but
 * creates no positions and neither stores nor registers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WordPressPCL;
using IxriNo.Core;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.IO.Packaging;
using IxriNo.Core.Storing;
namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// The caller's createdTemporaryArticles list is shared by every per-supplier call. Each
        /// call appends its own positions' temporary articles to it. Each call then passes the
        /// whole list, including articles from earlier calls, to AddUnique.
        /// </summary>
        public static List<Models.Storable.Process> CreateProcessesFromSupplies(DataCollection dataCollection,
              Models.Storable.Client client, List<SelectionHelper<Supply, Position>> supplyHelper, ProcessVariation variation,
              List<ArticleInstance> createdTemporaryArticles, List<Models.Storable.WorkingDay> workingDays, bool includePrices, bool createExternalArticles,
              Models.Storable.Process mainProcess, Models.Storable.Person alternateShippingAddress = null, Models.Storable.Project project = null, string eventName = null, bool isInquiry = false, BasicProcessConnector processConnector = null, BasicPositionConnector positionConnector = null, bool copyAlternateAdresses = false, bool useOriginalPositionWorkingDays = false, Models.Storable.CostCenter costCenter = null)
        {
            List<Models.Storable.Process> processes = new List<Models.Storable.Process>();

            // ToLookup groups the selections by Supplier. A null supplier forms its own group,
            // which CreateProcessFromSupplies turns into null.
            var purchaseSelectionHelper = supplyHelper.Where(s => !s.Content.IsPurchase).ToLookup(s => s.Content.Supplier);
            var saleSelectionHelper = supplyHelper.Where(s => s.Content.IsPurchase).ToLookup(s => s.Content.Supplier);

            // Groups whose supplies have IsPurchase false are passed with isPurchase false and
            // become charter processes.
            foreach (var helper in purchaseSelectionHelper)
            {
                processes.Add(CreateProcessFromSupplies(dataCollection, client, helper.Key, helper.ToList(), createdTemporaryArticles, variation, workingDays, includePrices, createExternalArticles, false, mainProcess, alternateShippingAddress, project, eventName, isInquiry: isInquiry, processConnector: processConnector, positionConnector: positionConnector, copyAlternateAdresses: copyAlternateAdresses, useOriginalPositionWorkingDays: useOriginalPositionWorkingDays, costCenter: costCenter));
            }
            // Groups whose supplies have IsPurchase true become purchase processes.
            // useOriginalPositionWorkingDays is not passed here, because the purchase branch
            // builds positions with an empty working-day list.
            foreach (var helper in saleSelectionHelper)
            {
                processes.Add(CreateProcessFromSupplies(dataCollection, client, helper.Key, helper.ToList(), createdTemporaryArticles, variation, workingDays, includePrices, createExternalArticles, true, mainProcess, alternateShippingAddress, project, eventName, isInquiry: isInquiry, processConnector: processConnector, positionConnector: positionConnector, copyAlternateAdresses: copyAlternateAdresses, costCenter: costCenter));
            }
            // Drops the nulls returned for groups without a supplier.
            return processes.Where(p => p != null).ToList();
        }

        public static Models.Storable.Process CreateProcessFromSupplies(DataCollection dataCollection,
          Models.Storable.Client client, Models.Storable.Supplier supplier, List<SelectionHelper<Supply, Position>> supplies,
          List<ArticleInstance> createdTemporaryArticles, ProcessVariation variation, List<Models.Storable.WorkingDay> workingDays, bool includePrices, bool createExternalArticles,
           bool isPurchase, Models.Storable.Process mainProcess, Models.Storable.Person deliveryAddress = null, Models.Storable.Project project = null, string eventName = null, bool isInquiry = false,
          BasicProcessConnector processConnector = null, BasicPositionConnector positionConnector = null, bool copyAlternateAdresses = false,
          bool useOriginalPositionWorkingDays = false, Models.Storable.CostCenter costCenter = null)
        {
            // With no supplier there is nothing to clone into the process person, so null is
            // returned and the caller filters it out.
            if (supplier == null)
            {
                return null;
            }
            Models.Storable.Process process = new Models.Storable.Process();
            // Marks the process as loaded and unchanged but not yet stored.
            // StoringProcessor.HandleStorable later in this method handles the storing.
            process.IsLoaded = true;
            process.IsStored = false;
            process.HasChanged = false;

            process.Client = client;
            process.EventName = eventName;

            if (isPurchase)
            {
                process.ProcessType = ProcessType.PurchaseProcess;
            }
            else
            {
                process.ProcessType = ProcessType.CharterProcess;
            }
            process.ProcessVariation = variation;

            if (project != null)
            {
                process.Project = project;
            }
            // The supplier's data is cloned into the process's own person object, so the process
            // holds a copy. SourceHashcode keeps the link back to the supplier.
            Models.Storable.Person currentPerson = process.Person;
            // here hashcode of process needed for linking, thus it needs to exist already.
            supplier.Clone(ref currentPerson, true, true, true, true, true, true, true);
            process.Person.SourceHashcode = supplier.Hashcode;
            // For an archive copy the templates are looked up under the hashcode of the record it
            // was copied from, not under the copy's own hashcode.
            currentPerson.ProcessTemplates = dataCollection.GetProcessTemplatesForOwnerHashcode(currentPerson is IArchiveCopy ? (currentPerson as IArchiveCopy).SourceHashcode : currentPerson.Hashcode);
            process.ProcessTemplates = new List<ProcessTemplate>();
            var clientTemplates = ClientController.GetTemplatesByClient(client, true);
            // Only templates that the client also has, matched by TemplateHashcode, are carried
            // over. Each one is recreated under the new process's hashcode, added to the global
            // template collection, and handed to storage right away.
            foreach (ProcessTemplate processTemplate in currentPerson.ProcessTemplates.Where(pt => clientTemplates.Any(ct => ct.Hashcode == pt.TemplateHashcode)))
            {
                ProcessTemplate processControllerTemplate = new ProcessTemplate();
                processControllerTemplate.OwnerHashcode = process.Hashcode;
                processControllerTemplate.TemplateHashcode = processTemplate.TemplateHashcode;
                process.ProcessTemplates.Add(processControllerTemplate);
                DataCollection.CurrentInstance.ProcessTemplates.Add(processControllerTemplate);
                StoringProcessor.HandleStorable(processControllerTemplate);
            }


            process.Date = DateTime.Now;
            process.SetAgent(dataCollection.CurrentUser);
            process.SetProjectManager(dataCollection.CurrentUser);

            // Runs after the person is set, because the defaults are derived from that person, the
            // process type and the variation.
            SetDefaultsForProcess(dataCollection, process, currentPerson, process?.ProcessType, process?.ProcessVariation);
            process.IsGrossPrice = false;
            // The factor converts from the supplier's currency to the configured default currency
            // and is recorded under this process's hashcode.
            process.CurrencyExchangeFactor = dataCollection.GetExchangeRate(supplier.Currency, dataCollection.IxriNoSettings.DefaultCurrency, process.Hashcode).Factor;
            process.Currency = supplier.Currency;

            // A main process passes on its SharePoint values and session, its exchange rates, its
            // project and its warehouse. If its SharePoint session is missing or logged out, a new
            // login is tried first, and the result is shared with the new process.
            if (mainProcess != null)
            {
                mainProcess.CloneSharepointValues(ref process);
                if(mainProcess.SharepointController == null || !mainProcess.SharepointController.IsLoggedIn)
                {
                    SharepointController spController = new SharepointController(dataCollection);
                    mainProcess.SharepointController = spController.TryLogin(mainProcess.SharepointSite, out _);
                }
                process.SharepointController = mainProcess.SharepointController;
                var exchangeRatesOldProcess = DataCollection.CurrentInstance.GetAllExchangeRatesForOwner(mainProcess.Hashcode);
                // Each exchange rate of the main process is cloned and saved again under the new
                // process's hashcode.
                foreach (ExchangeRate er in exchangeRatesOldProcess)
                {
                    er.CloneAndSave(process.Hashcode);
                }
                process.Project = mainProcess.Project;
                process.SourceWarehouse = mainProcess.SourceWarehouse;
                process.TargetWarehouse = mainProcess.SourceWarehouse;
                // A confirmation main process becomes the confirmation reference itself. Any other
                // variation passes on the confirmation reference it already holds.
                if (mainProcess.ProcessVariation == ProcessVariation.Confirmation)
                {
                    process.ConfirmationIdentifier = mainProcess.Identifier;
                }
                else
                {
                    process.ConfirmationIdentifier = mainProcess.ConfirmationIdentifier;
                }
            }

            // An explicit cost center wins. Otherwise the standard one is chosen from the process
            // type and source warehouse.
            if (costCenter != null)
            {
                process.CostCenter = costCenter;
            }
            else
            {
                process.CostCenter = GetStandardCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);
            }



            process.CounterCostCenter = GetStandardCounterCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);

            List<Position> createdPositions;

            // Purchase positions are built with an empty working-day list, and the process working
            // days are left alone. Charter positions use the given days, and the process working
            // days are then derived from those positions.
            if (isPurchase)
            {
                createdPositions = CreatePositionsFromSupplies(dataCollection, supplies, new List<WorkingDay>(), process.SourceWarehouse, process.TargetWarehouse, process, currentPerson, process.CostCenter, process.CounterCostCenter, defaultDiscountForFlatRates: process.DefaultDiscountForFlatRates, billingType: process.BillingType, includePrices: includePrices, createExternalArticles: createExternalArticles, positionSubGroup: null);
                process.Positions.Clear();
                process.Positions.AddRange(createdPositions);
            }
            else
            {
                createdPositions = CreatePositionsFromSupplies(dataCollection, supplies, workingDays, process.SourceWarehouse, process.TargetWarehouse, process, currentPerson, process.CostCenter, process.CounterCostCenter, defaultDiscountForFlatRates: process.DefaultDiscountForFlatRates, billingType: process.BillingType, includePrices: includePrices, createExternalArticles: createExternalArticles, positionSubGroup: null, useOriginalPositionWorkingDays: useOriginalPositionWorkingDays);


                process.Positions.Clear();
                process.Positions.AddRange(createdPositions);
                process.WorkingDays = WorkingDay.GetWorkingDaysForProcessFromPositions(dataCollection.Configuration, dataCollection.Client, process.Positions);

            }

            // Collects the temporary articles of the new positions so the caller can see them.
            // They are also registered in the data collection below.
            for (int positionIndex = 0; positionIndex < createdPositions.Count; positionIndex++)
            {
                createdTemporaryArticles.AddRange(createdPositions[positionIndex].TemporaryArticles);
            }

            GenericNumber number;
            // The number range is chosen by client, process type and variation.
            if (isPurchase)
            {
                number = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, client, ProcessType.PurchaseProcess, variation);
            }
            else
            {
                number = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, client, ProcessType.CharterProcess, variation);
            }

            // Everything from number reservation to storing is guarded. If any step fails, the
            // reserved identifier is logged as used but unsaved, and the exception is rethrown.
            try
            {
                process.Identifier = number.ReserveNumber(GetTextReplacementListForIdentifier(process));
                if (copyAlternateAdresses == true)
                {
                    // Alternate shipping addresses are copied from mainProcess here.
                    CopyAlternateShippingAddresses(dataCollection, mainProcess, process);
                }
                // An explicit delivery address is cloned into a new Customer marked as an Address
                // and set as AlternateShippingAddress. It is assigned after the copy above.
                if (deliveryAddress != null)
                {
                    Models.Storable.Person personToClone = new Models.Storable.Customer();
                    deliveryAddress.Clone(ref personToClone, true, true, true, true, true, true, true);
                    personToClone.PersonVariation = PersonVariation.Address;
                    process.AlternateShippingAddress = personToClone;
                }

                process.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
                process.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
                SetDefaultAddressForProcess(dataCollection, process);
                SetDefaultTextBlocksForProcess(dataCollection, process);
                AssignNewDirectoryDocumentPath(dataCollection, process);

                // Client order handling runs before the process is stored.
                ClientOrderController.HandleClientOrder(dataCollection, mainProcess, process);

                StoringProcessor.HandleStorable(process);


                // The process is added to the in-memory collections only after HandleStorable
                // returns without throwing.
                dataCollection.Processes.Add(process);
                dataCollection.Positions.AddRange(process.Positions);
                // AddUnique receives every article in the shared list, including those from
                // earlier processes in the same batch.
                createdTemporaryArticles.ForEach(a => dataCollection.AddUnique(a));
            }
            catch (Exception)
            {
                ExceptionLog.Log($"Identifier {number.ToPatternString()}reserved but process not saved.", dataCollection.Configuration.LogPath);
                throw;
            }
            // The history entry is written outside the try block, so it is only reached when
            // creation and storing succeeded.
            HistoryHandlerController.AddHistory(dataCollection, CreateHistoryForProcess(dataCollection, process, HistoryAction.GetAction(dataCollection.Configuration, "CREATED")), true);
            return process;
        }

        /// <summary>
        /// The caller supplies the number range. The process is returned with no positions and is
        /// neither stored nor added to the data collection, so the caller must do that.
        /// </summary>
        public static Models.Storable.Process CreateWarrantyServiceProcess(DataCollection dataCollection,
                      Models.Storable.Client client, Models.Storable.Supplier supplier, GenericNumber number, Models.Storable.Project project = null, string eventName = null)
        {
            Models.Storable.Process process = new Models.Storable.Process();

            process.IsLoaded = true;
            process.IsStored = false;
            process.HasChanged = false;
            process.EventName = eventName;

            process.Client = client;
            process.ProcessType = ProcessType.ServiceProcess;

            process.ProcessVariation = ProcessVariation.Confirmation;

            if (project != null)
            {
                process.Project = project;
            }
            // The translated title replaces the eventName assigned above.
            process.EventName = dataCollection.Configuration.TranslationCollection.GetTranslation("AutomatedServiceProcessTitle");
            Models.Storable.Person currentPerson = process.Person;
            // here hashcode of process needed for linking, thus it needs to exist already.
            supplier.Clone(ref currentPerson, true, true, true, true, true, true, true);
            process.Person.SourceHashcode = supplier.Hashcode;

            process.Date = DateTime.Now;
            process.SetAgent(dataCollection.CurrentUser);
            process.SetProjectManager(dataCollection.CurrentUser);
            SetDefaultsForProcess(dataCollection, process, currentPerson, process?.ProcessType, process?.ProcessVariation);
            process.CostCenter = GetStandardCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);
            process.CounterCostCenter = GetStandardCounterCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);
            process.IsGrossPrice = false;
            process.Currency = supplier.Currency;
            // The factor is fixed at 1.0 here; no exchange rate is looked up.
            process.CurrencyExchangeFactor = 1.0m;
            // The reserved number becomes the revision base name. The identifier is produced from
            // it by applying the revision text replacements.
            process.RevisionBaseName = number.ReserveNumber(GetTextReplacementListForIdentifier(process));
            process.Identifier = GetTextReplacementListForRevision(process).Replace(process.RevisionBaseName);
            process.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            process.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
            SetDefaultAddressForProcess(dataCollection, process);
            SetDefaultTextBlocksForProcess(dataCollection, process);
            return process;
        }
    }
}
