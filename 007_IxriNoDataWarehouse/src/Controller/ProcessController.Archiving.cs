/*
 * Archives and unarchives processes, checks beforehand whether archiving is allowed, and fills in
 * defaults for a process from its customer and configuration. Before archiving,
 * ArchiveOfProcessIsPossible collects every blocking reason into one message and reports whether
 * the free-of-charge rule was used, and that flag is passed on to ArchiveProcess. Several
 * root-process checks resolve an order or confirmation to itself and any other variation to the
 * process named by RootProcessHashcode. Each then loads that process's collective articles before
 * handing a delivery-status helper to ArticleDeliveryController. Archiving removes the process
 * from calendars, and unarchiving exports it again through ExportProcessToTarget, which runs its
 * exports on a separate thread and waits for it to finish.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.CrewBrain;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Replaces the process's person with a composition of the current person and the
        /// customer's default contact and address for this process type and variation. Only company
        /// customers are considered, so a private customer or an unknown hashcode leaves the
        /// process unchanged.
        /// </summary>
        public static void SetDefaultAddressForProcess(DataCollection dataCollection, Process process)
        {
            Person customer = dataCollection.GetPerson(process.Person.SourceHashcode, true);
            if (customer != null && customer.PersonVariation == Models.Enum.PersonVariation.Company)
            {
                // Loads the customer with only the first flag set, so that PersonDefaultAddresses
                // is available for the lookup on the next line.
                customer.Load(true, false, false, false, false);
                PersonDefaultAddress personDefaultAddress = PersonDefaultAddress.GetForProcess(customer.PersonDefaultAddresses, process.ProcessType, process.ProcessVariation);
                if (personDefaultAddress != null)
                {
                    // Contact and Address may each be missing, so their children are passed as
                    // null in that case and ComposePerson gets whatever parts exist.
                    process.SetPerson(PersonSynchronizeController.ComposePerson(process.Person, personDefaultAddress.Contact?.Child, personDefaultAddress.Address?.Child));
                }
            }
        }

        /// <summary>
        /// Sets the pre-text and then the post-text for the process's type, variation and client.
        /// The looked-up block is passed on even when none was found, so the setters decide what a
        /// missing block means.
        /// </summary>
        public static void SetDefaultTextBlocksForProcess(DataCollection dataCollection, Process process)
        {
            TextBlock textBlockPre = dataCollection.GetTextBlock(process.ProcessType, process.ProcessVariation, ProcessTextBlockType.PreText, process.Client, null);
            Process.SetPretext(dataCollection, process, textBlockPre);

            TextBlock textBlockPost = dataCollection.GetTextBlock(process.ProcessType, process.ProcessVariation, ProcessTextBlockType.PostText, process.Client, null);
            Process.SetPostText(dataCollection, process, textBlockPost);
        }

        /// <summary>
        /// Copies the person's defaults for the given type and variation onto the process: price
        /// group, tax, shipping, return shipping, payment, terms and currency. A null person
        /// changes nothing. A getter that returns null leaves the process's current value in place,
        /// except for the currency, which is always overwritten.
        /// </summary>
        public static void SetDefaultsForProcess(DataCollection dataCollection, Process process, Person person, ProcessType type = null, ProcessVariation variation = null)
        {
            if (person != null)
            {
                PriceGroup priceGroup = person.GetPriceGroupForProcessType(type, variation);
                if (priceGroup != null)
                {
                    process.PriceGroup = priceGroup;
                }

                Tax tax = person.GetTaxForProcessType(type, variation);
                if (tax != null)
                {
                    process.SetTax(tax);
                }

                Shipping shipping = person.GetShippingForProcessType(type, variation);
                if (shipping != null)
                {
                    process.SetShipping(shipping);
                }

                Shipping shippingReturn = person.GetShippingReturnForProcessType(type, variation);
                if (shippingReturn != null)
                {
                    process.SetShippingReturn(shippingReturn);
                }

                Payment payment = person.GetPaymentForProcessType(type, variation);
                if (payment != null)
                {
                    process.SetPayment(payment);
                }

                Terms terms = person.GetTermsForProcessType(type, variation);
                if (terms != null)
                {
                    process.SetTerms(terms);
                }

                //Valuta
                process.Valuta = person.GetValutaForProcessType(type, variation);
            }
        }

        /// <summary>
        /// Appends one translated conflict line per upcoming process to the given message and
        /// returns it. A null article, or one with no upcoming processes, returns the input string
        /// unchanged.
        /// </summary>
        public static string GetDeviceAssignmentComingEventsMessage(DataCollection dataCollection, ArticleInstance article, string comingEventsMessage)
        {
            StringBuilder sb = new StringBuilder();
            if (article != null)
            {
                foreach (ArticleDeviceAssignmentComingProcessesHelper helper in GetDeviceAssignmentComingEvents(dataCollection, article))
                {
                    // The translation is used as a format string with five slots: position, first
                    // working day, last working day, process identifier and article name. Both
                    // dates use the configured date format.
                    sb.AppendLine(string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageConflictInComingProcess"), helper.Pos, helper.FirstWorkingDay.ToString(dataCollection.Configuration.DateFormat.DateFormat), helper.LastWorkDay.ToString(dataCollection.Configuration.DateFormat.DateFormat), helper.Identifier, article.Summary.Name));
                }

                if (sb.Length > 0)
                {
                    comingEventsMessage += sb.ToString();
                }
            }

            return comingEventsMessage;
        }

        /// <summary>
        /// Reads upcoming processes that use this article from a stored procedure and turns each
        /// row into one helper. The rows are added inside the queued delegate, so the returned list
        /// holds them only once the client has run that command.
        /// </summary>
        public static List<ArticleDeviceAssignmentComingProcessesHelper> GetDeviceAssignmentComingEvents(DataCollection dataCollection, ArticleInstance article)
        {
            List<ArticleDeviceAssignmentComingProcessesHelper> helpers = new List<ArticleDeviceAssignmentComingProcessesHelper>();

            dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_COMING_PROCESSES_FOR_ARTICLE", delegate (System.Data.IDbCommand command)
            {
                command.Parameters.Add(dataCollection.Client.CreateParameter("@articleHashcode", article.Hashcode));

                using (System.Data.IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ArticleDeviceAssignmentComingProcessesHelper helper = new ArticleDeviceAssignmentComingProcessesHelper();
                        // Every helper gets the article's name-and-number label, because the
                        // procedure rows carry only the position, dates and identifier.
                        helper.ArticleIdentifier = article.NameAndNumber;
                        helper.Pos = ReaderConversion.ToString(reader, "Pos");
                        helper.FirstWorkingDay = ReaderConversion.ToDateTime(reader, "FirstWorkingDay");
                        helper.LastWorkDay = ReaderConversion.ToDateTime(reader, "LastWorkingDay");
                        helper.Identifier = ReaderConversion.ToString(reader, "Identifier");
                        helpers.Add(helper);
                    }
                }
            });
            return helpers;
        }

        /// <summary>
        /// Returns true when the process counts as fully billed. The process is read at once, so it
        /// must not be null, unlike in the sibling checks below.
        /// </summary>
        public static bool CheckRootProcessFullyBilled(DataCollection dataCollection, Process process)
        {
            bool returnValue = false;
            //check if order is fully billed with it self and then with root process
            if (process.FullyBilled && process.ConfirmationCheckComplete)
            {
                returnValue = true;
            }
            else
            {
                Process rootProcess;
                // An order or confirmation is its own root. Any other variation, such as an
                // invoice, is resolved through RootProcessHashcode, and a hashcode that is not
                // found yields null.
                if (process.ProcessVariation == ProcessVariation.Confirmation
                    || process.ProcessVariation == ProcessVariation.Order)
                {
                    rootProcess = process;
                }
                else
                {
                    rootProcess = dataCollection.GetProcess(process.RootProcessHashcode);
                }

                if (rootProcess != null)
                {
                    // Collective articles must be loaded before the status helper is built, since
                    // the billing check works on the root's full article set.
                    rootProcess.Load(loadCollectiveArticles: true);
                    if (ArticleDeliveryController.CheckIfFullyBilled(ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, rootProcess, true, true, true, false)))
                    {
                        returnValue = true;
                    }
                }
                else
                {
                    returnValue = true; //no root process, do not trigger error
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks that every article of the root process has been delivered. A null process and an
        /// unresolvable root both return true, so neither blocks the caller.
        /// </summary>
        public static bool CheckRootProcessFullyDelivered(DataCollection dataCollection, Process process)
        {
            if (process == null)
            {
                return true;
            }

            bool returnValue = false;
            Process rootProcess;
            if (process.ProcessVariation == ProcessVariation.Confirmation
                || process.ProcessVariation == ProcessVariation.Order)
            {
                rootProcess = process;
            }
            else
            {
                rootProcess = dataCollection.GetProcess(process.RootProcessHashcode);
            }

            if (rootProcess != null)
            {
                rootProcess.Load(loadCollectiveArticles: true);
                if (ArticleDeliveryController.CheckIfFullyDelivered(ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, rootProcess, true, true, true, false)))
                {
                    returnValue = true;
                }
            }
            else
            {
                returnValue = true; //no root process, do not trigger error
            }


            return returnValue;
        }

        /// <summary>
        /// Checks that every article of the root process has been received. It uses the same root
        /// resolution and null handling as the delivery check above and differs only in the
        /// ArticleDeliveryController check it calls.
        /// </summary>
        public static bool CheckRootProcessFullyReceived(DataCollection dataCollection, Process process)
        {
            if (process == null)
            {
                return true;
            }

            bool returnValue = false;
            Process rootProcess;
            if (process.ProcessVariation == ProcessVariation.Confirmation
                || process.ProcessVariation == ProcessVariation.Order)
            {
                rootProcess = process;
            }
            else
            {
                rootProcess = dataCollection.GetProcess(process.RootProcessHashcode);
            }

            if (rootProcess != null)
            {
                rootProcess.Load(loadCollectiveArticles: true);
                if (ArticleDeliveryController.CheckIfFullyReceived(ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, rootProcess, true, true, true, false)))
                {
                    returnValue = true;
                }
            }
            else
            {
                returnValue = true; //no root process, do not trigger error
            }


            return returnValue;
        }

        /// <summary>
        /// Checks that every article of the root process has been both delivered and returned, as
        /// needed for goods that go out and come back. A null process or a missing root returns
        /// true.
        /// </summary>
        public static bool CheckIfFullyDeliveredAndReturned(DataCollection dataCollection, Process process)
        {
            if (process == null)
            {
                return true;
            }

            bool returnValue = false;
            Process rootProcess;
            if (process.ProcessVariation == ProcessVariation.Confirmation
                || process.ProcessVariation == ProcessVariation.Order)
            {
                rootProcess = process;
            }
            else
            {
                rootProcess = dataCollection.GetProcess(process.RootProcessHashcode);
            }

            if (rootProcess != null)
            {
                rootProcess.Load(loadCollectiveArticles: true);
                if (ArticleDeliveryController.CheckIfFullyDeliveredAndReturned(ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(dataCollection, rootProcess, true, true, true, false)))
                {
                    returnValue = true;
                }
            }
            else
            {
                returnValue = true; //no root process, do not trigger error
            }


            return returnValue;
        }

        /// <summary>
        /// Chooses the completion check that fits the root process and always sets the popup text
        /// for it, whether or not the check passes. For example, a charter order must be fully
        /// delivered and returned, while any other order only needs to be fully received.
        /// </summary>
        public static bool CanArchiveFullProject(DataCollection dataCollection, Process rootProcess, out string errorPopupMessage)
        {
            bool check = false;
            if (rootProcess.ProcessVariation == ProcessVariation.Order)
            {
                if (rootProcess.ProcessType == ProcessType.CharterProcess)
                {
                    check = CheckIfFullyDeliveredAndReturned(dataCollection, rootProcess);
                    errorPopupMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoPaidButUnreceivedOrReturnedPositionsInConnectedProcesses");
                }
                else
                {
                    check = CheckRootProcessFullyReceived(dataCollection, rootProcess);
                    errorPopupMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoPaidButUnreceivedPositionsInConnectedProcesses");
                }
            }
            else if (rootProcess.ProcessType == ProcessType.RentalProcess || rootProcess.ProcessType == ProcessType.InstallationProcess || rootProcess.ProcessType == ProcessType.ManufacturingProcess)
            {
                check = CheckIfFullyDeliveredAndReturned(dataCollection, rootProcess);
                errorPopupMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoPaidButUndeliveredOrReturnedPositionsInConnectedProcesses");
            }
            else
            {
                check = CheckRootProcessFullyDelivered(dataCollection, rootProcess);
                errorPopupMessage = dataCollection.Configuration.TranslationCollection.GetTranslation("InfoPaidButUndeliveredPositionsInConnectedProcesses");
            }

            return check;
        }

        /// <summary>
        /// Archives the process once. A process that is already archived is left untouched, so
        /// repeated calls do not repeat the history, sync log or calendar work.
        /// </summary>
        public static void ArchiveProcess(DataCollection dataCollection, Process process, bool freeOfChargeRuleUsed = false)
        {
            if (!process.IsArchived)
            {
                // The flag is set before any later step, because HandleLastRevisionFlag looks only
                // at processes that are not archived and must already see this one as archived.
                process.IsArchived = true;

                //handle automatic process status after archive

                if (dataCollection.IxriNoSettings.AutomaticProcessStatus
                                                && dataCollection.IxriNoSettings.ProcessStatusAfterArchive != null)
                {
                    process.ProcessStatus = dataCollection.IxriNoSettings.ProcessStatusAfterArchive;
                    process.UpdateStatus();
                }

                // Clears the partner export flag and records the current user before the archived
                // state is stored by UpdateIsArchived.
                process.BelvidorPartnerExport = false;
                process.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
                process.UpdateIsArchived();

                //handle time tracking presets
                IEnumerable<TimeTrackingPreset> presets = dataCollection.GenericStorableController.LoadAll<TimeTrackingPreset>(null, null, "ProcessHashcode='" + (process.Hashcode ?? string.Empty).Replace("'", "''") + "'", true);

                foreach (TimeTrackingPreset preset in presets)
                {
                    // Presets are hidden rather than deleted, and each one is stored on its own
                    // through StoringProcessor.
                    preset.IsVisible = false;
                    StoringProcessor.HandleStorable(preset);
                }

                // Only orders carry temporary articles. A setting decides whether those articles
                // are archived along with the order or deleted.
                if (process.ProcessVariation.Value == "ORDER")
                {
                    if (dataCollection.IxriNoSettings.ArchiveExternalArticles)
                    {
                        ArchiveTemporaryArticlesForProcess(dataCollection, process);
                    }
                    else
                    {
                        DeleteTemporaryArticlesForProcess(dataCollection, process);
                    }
                }

                // If this process held the last-revision flag, the flag moves to the highest
                // remaining revision sharing its base name.
                HandleLastRevisionFlag(dataCollection, process);

                SynchronizingLogDataAccessObject syncController = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                syncController.CreateSynchronizingLog(process, "EDIT");

                if (freeOfChargeRuleUsed)
                {
                    // When archiving went through the free-of-charge rule, the history entry uses
                    // its own event key instead of the normal archived entry, so the exception can
                    // be traced later.
                    HistoryHandlerController.CreateHistory(dataCollection, "ARCHIVEDFREEOFCHARGE", HistoryParticipatorType.Process, process);
                }
                else
                {
                    HistoryHandlerController.CreateHistoryArchived(dataCollection, HistoryParticipatorType.Process, process);
                }

                // Runs after archiving so the booked incoming quantities of the process's articles
                // are recalculated while this process is marked archived.
                UpdateBookedComingQuantityForArticles(process);

                // Updates the invoice reminder type on the process's source process, not on the
                // archived process itself.
                SetInvoiceReminderType(dataCollection, process.SourceProcessBiased, true);

                // Removes the process from its calendars. UnarchiveProcess adds it back through
                // ExportProcessToTarget.
                IxriNo.DataWarehouse.Controller.Export.ProcessExportController.DeleteProcessFromCalendars(dataCollection, process);
            }
        }

        /// <summary>
        /// Runs every archive check and appends one line per failure, each prefixed with the
        /// process identifier, to the incoming message. It returns false if any check failed. All
        /// checks run even after a failure, so the user sees every reason at once.
        /// </summary>
        public static bool ArchiveOfProcessIsPossible(DataCollection dataCollection, Process process, ref string errorMessage, out bool freeOfChargeRuleUsed)
        {
            bool returnValue = true;
            freeOfChargeRuleUsed = false;
            StringBuilder errors = new StringBuilder(errorMessage);

            // Invoices, ReLi and incoming invoices block archiving while CalculateResidualValue
            // reports a positive residual between the precalculated total and the paid claims.
            // Absence processes are exempt from this check.
            if (process.ProcessType != ProcessType.AbsenceProcess && (process.ProcessVariation == ProcessVariation.Invoice || process.ProcessVariation == ProcessVariation.ReLi || process.ProcessVariation == ProcessVariation.IncomingInvoice))
            {
                decimal residualInternal = Process.CalculateResidualValue(process.TotalPrecalculated, process.PaidClaims);
                if (residualInternal > 0)
                {
                    returnValue = false;
                    errors.Append(string.Format("{0}: ", process.Identifier));
                    errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleOpenClaims"));
                }
            }

            // Confirmations are checked against all invoices sharing their root, against billing
            // of the root, and against delivery notes that have no invoice.
            if (process.ProcessType != ProcessType.AbsenceProcess && process.ProcessVariation == ProcessVariation.Confirmation)
            {
                if (!string.IsNullOrEmpty(process.RootProcessHashcode))
                {
                    int rootCount;
                    ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { process.RootProcessHashcode }, null, null, null, out rootCount);
                }

                // The variable starts true and becomes false as soon as any invoice with the same
                // root still has a positive residual. In that case the open-claims message is
                // added.
                bool openClaims = true;
                // Only invoices already held in dataCollection.Processes are checked, and the list
                // is copied first so the loop does not run over the live collection.
                foreach (Process invoice in dataCollection.Processes.Where(kjp => kjp.ProcessVariation == ProcessVariation.Invoice && kjp.RootProcessHashcode == process.RootProcessHashcode).ToList())
                {
                    decimal residualInternal = Process.CalculateResidualValue(invoice.TotalPrecalculated, invoice.PaidClaims);
                    if (residualInternal > 0)
                    {
                        openClaims = false;
                    }
                }

                if (!(openClaims))
                {
                    returnValue = false;
                    errors.Append(string.Format("{0}: ", process.Identifier));
                    errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleOpenClaims"));
                }


                // An unbilled confirmation may still be archived when its precalculated total is
                // exactly zero and the user holds the right to archive free-of-charge
                // confirmations. The out flag then tells the caller to record that rule in
                // history.
                if (!CheckRootProcessFullyBilled(dataCollection, process))
                {
                    if ((process.TotalPrecalculated == 0) && UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "ARCHIVEFREEOFCHARGECONFIRMATIONS"))
                    {
                        freeOfChargeRuleUsed = true;
                    }
                    else
                    {
                        returnValue = false;
                        errors.Append(string.Format("{0}: ", process.Identifier));
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleUnbilledArticles"));
                    }
                }


                // Blocks a confirmation whose progress shows a delivery note but no invoice, which
                // means goods went out without being billed.
                if (process.ProgressPrecalculated.HasFlag(ProcessProgress.DeliveryNote) && !process.ProgressPrecalculated.HasFlag(ProcessProgress.Invoice) && process.ProcessVariation != ProcessVariation.Offer)
                {
                    returnValue = false;
                    errors.Append(string.Format("{0}: ", process.Identifier));
                    errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleDeliveryNoteNoInvoice"));
                }
            }

            // For rental, installation and manufacturing processes, confirmations, delivery notes
            // and ReLi are blocked until every rental article has come back, regardless of dates.
            if (process.ProcessType == ProcessType.RentalProcess || process.ProcessType == ProcessType.InstallationProcess || process.ProcessType == ProcessType.ManufacturingProcess)
            {
                if (process.ProcessVariation == ProcessVariation.Confirmation || process.ProcessVariation == ProcessVariation.DeliveryNote || process.ProcessVariation == ProcessVariation.ReLi)
                {
                    if (!ArticleDeliveryController.CheckIfRentalArticlesFullyReturnedTimeless(dataCollection.Configuration, dataCollection.Client, process))
                    {
                        returnValue = false;
                        errors.Append(string.Format("{0}: ", process.Identifier));
                        errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleNotFullyReturned"));
                    }
                }
            }

            // A charter order is blocked while temporary articles still exist for it, and it
            // reuses the not-fully-returned message.
            if (process.ProcessType.Value == "CHARTERPROCESS" && process.ProcessVariation == ProcessVariation.Order)
            {
                if (TemporaryArticlesExistForOrder(dataCollection, process))
                {
                    returnValue = false;
                    errors.Append(string.Format("{0}: ", process.Identifier));
                    errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleNotFullyReturned"));
                }
            }

            // Billing information is checked for orders only when the setting is on. The same
            // setting also governs the receipt-note check for purchase and charter processes
            // below.
            if (process.ProcessVariation == ProcessVariation.Order && dataCollection.IxriNoSettings.ValidateBillingInformationForOrders
                && !ValidateBillingInformationForOrder(dataCollection, process))
            {
                returnValue = false;
                errors.Append(string.Format("{0}: ", process.Identifier));
                errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleMissingBillingInformation"));
            }

            if (process.ProcessType == ProcessType.PurchaseProcess || process.ProcessType == ProcessType.CharterProcess)
            {
                if (process.ProcessVariation == ProcessVariation.ReceiptNote && dataCollection.IxriNoSettings.ValidateBillingInformationForOrders
                && !ValidateBillingInformationForReceipt(dataCollection, process))
                {
                    returnValue = false;
                    errors.Append(string.Format("{0}: ", process.Identifier));
                    errors.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArchiveNotPossibleMissingBillingInformation"));
                }
            }

            // The built text is written back through the ref parameter, so the caller's earlier
            // text is kept and the new lines are added after it.
            errorMessage = errors.ToString();

            return returnValue;
        }

        /// <summary>
        /// Passes the last-revision flag from a process being archived to the best remaining
        /// revision with the same base name. A base name that is empty or "0", or a revision of
        /// zero, means there is nothing to hand over.
        /// </summary>
        public static void HandleLastRevisionFlag(DataCollection dataCollection, Process process)
        {
            try
            {
                if (process.IsLastRevision && process.Revision > 0 && !string.IsNullOrEmpty(process.RevisionBaseName) && process.RevisionBaseName != "0")
                {
                    Process processWithLowerRevision = GetProcessWithHighestRevisionByRevisionBaseName(dataCollection, process.RevisionBaseName, process.Hashcode);
                    if (processWithLowerRevision != null)
                    {
                        // The changed successor is stored here. This process is only changed in
                        // memory, so it must be stored by its caller.
                        process.IsLastRevision = false;
                        processWithLowerRevision.IsLastRevision = true;
                        processWithLowerRevision.HasChanged = true;
                        StoringProcessor.HandleStorable(processWithLowerRevision);
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionLog.Log(e);
            }
        }

        /// <summary>
        /// Returns the non-archived, non-deleted process with the highest revision for a base name,
        /// leaving out the given hashcode. If there is none, it falls back to the process whose
        /// identifier equals the base name.
        /// </summary>
        public static Process GetProcessWithHighestRevisionByRevisionBaseName(DataCollection dataCollection, string revisionBaseName, string processHashcodeToExclude)
        {
            int count;
            // The SQL filter on the base name runs first so matching processes are in
            // dataCollection.Processes before the in-memory search.
            ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out count, identifiers: new List<string> { revisionBaseName });

            List<Process> processesFound = dataCollection.Processes.Where(p => p.RevisionBaseName == revisionBaseName && !p.IsArchived && !p.IsDeleted && p.Hashcode != processHashcodeToExclude).ToList();

            Process processWithHigherRev = null;
            if (processesFound != null && processesFound.Count > 0)
            {
                // Aggregate keeps the higher revision of each pair and the earlier one on a tie.
                // For revisions 1, 3 and 2 it returns the process with revision 3.
                processWithHigherRev = processesFound.Aggregate((i1, i2) => i1.Revision > i2.Revision ? i1 : i2);
            }

            // if still null than we are in the initial process
            if (processWithHigherRev == null)
            {
                int count3;
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out count3, identifiers: new List<string> { revisionBaseName });
                // The fallback does not filter on archived, deleted or the excluded hashcode, so
                // it may return the initial process even when it is archived.
                processWithHigherRev = dataCollection.Processes.FirstOrDefault(p => p.Identifier == revisionBaseName);
            }

            return processWithHigherRev;
        }

        /// <summary>
        /// Unarchiving exports the process to its calendars again, matching the calendar deletion
        /// done on archive.
        /// </summary>
        public static void UnarchiveProcess(DataCollection dataCollection, Process process)
        {
            if (process.IsArchived)
            {
                // As with archiving, the guard makes a repeated call do nothing, and the user and
                // archived state are recorded before the sync log and history entry are created.
                process.IsArchived = false;
                process.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
                process.UpdateIsArchived();

                SynchronizingLogDataAccessObject syncController = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                syncController.CreateSynchronizingLog(process, "EDIT");

                HistoryHandlerController.CreateHistoryUnarchived(dataCollection, HistoryParticipatorType.Process, process);
                ExportProcessToTarget(dataCollection, process);
            }
        }

        /// <summary>
        /// Sends the process to every matching active export target and reports success. Only the
        /// Google export and the no-handler case can change the result, since the JSON and Exchange
        /// calls get the current value but their results are not kept.
        /// </summary>
        public static bool ExportProcessToTarget(DataCollection dataCollection, Process process, bool isConversion = false)
        {
            bool returnValue = true;

            // Export runs on a separate thread, which the caller waits for below, so that what the
            // thread sets reaches the return value.
            Thread exportThread = new Thread(new ThreadStart(delegate
            {
                // Marking the thread as a background thread means it will not keep the application
                // alive on shutdown, although Join below still waits for it.
                Thread.CurrentThread.IsBackground = true;
                // Existing Exchange events for the process's people are deleted once, before the
                // loop, when any active Exchange configuration has a person assigned, so later
                // Exchange exports start from a clean state.
                if (dataCollection.ProcessExportConfigurations.Any(e => e.IsActive && e.ApiMethod == ProcessExportType.Exchange && !string.IsNullOrEmpty(e.PersonHashcode)))
                {
                    ProcessExportController.DeletePersonExchangeEvents(dataCollection, process);
                }

                if (dataCollection.IxriNoSettings.CrewBrainActivated)
                {
                    // A missing CrewBrain export flag counts as false, so only processes marked
                    // for export are pushed.
                    if (process.CrewBrainExport.GetValueOrDefault())
                    {
                        CrewBrainController.PushProcess(dataCollection, process);
                    }
                }

                foreach (ProcessExportConfiguration configuration in dataCollection.ProcessExportConfigurations)
                {
                    if (configuration.IsActive)
                    {
                        // Because && binds tighter than ||, a configuration matches either when
                        // the process is rental, installation, manufacturing, charter or absence
                        // in an offer, confirmation, order or inquiry variation, or when its
                        // variation equals the configuration's variation. For example, a rental
                        // offer matches a configuration set to invoices.
                        if ((process.ProcessType == ProcessType.RentalProcess || process.ProcessType == ProcessType.InstallationProcess || process.ProcessType == ProcessType.ManufacturingProcess || process.ProcessType == ProcessType.CharterProcess || process.ProcessType == ProcessType.AbsenceProcess)
                            && (process.ProcessVariation.Value == "OFFER" || process.ProcessVariation.Value == "CONFIRMATION" || process.ProcessVariation.Value == "ORDER" || process.ProcessVariation.Value == "INQUIRY")
                            || configuration.ProcessVariation == process.ProcessVariation)
                        {
                            if (configuration.ApiMethod == ProcessExportType.Google)
                            {
                                // The Google export gets the current result and returns the new
                                // one, so a failure here stays in returnValue for the rest of the
                                // loop.
                                returnValue = ProcessExportController.ExportToGoogle(dataCollection, process, returnValue, configuration);
                            }
                            else if (configuration.ApiMethod == ProcessExportType.Json)
                            {
                                ProcessExportController.ExportJson(dataCollection, process, returnValue, configuration);
                            }
                            else if (configuration.ApiMethod == ProcessExportType.Exchange)
                            {
                                ProcessExportController.ExportToExchange(dataCollection, process, returnValue, configuration);
                            }
                            else if (configuration.ApiMethod == ProcessExportType.JsonPositionBased && isConversion)
                            {
                                ProcessExportController.ExportJsonPositionBased(dataCollection, process, configuration);
                            }
                            else if (configuration.ApiMethod != ProcessExportType.JsonPositionBased)
                            {
                                // Any active configuration that matches but has no handled API
                                // method counts as a failure; a position-based one sends on a
                                // conversion only.
                                returnValue = false;
                            }
                        }
                    }
                }
            }));

            // Starting and then joining makes the call block until all exports have finished, so
            // the returned value reflects every configuration.
            exportThread.Start();
            exportThread.Join();

            return returnValue;
        }
    }
}
