/*
 * Creates new processes from existing ones in two ways: as revisions and as conversions to another
 * process variation. CreateProcessRevision clones a process, links the copy to the source in the
 * stored revision node network, numbers and names it from the other revisions in that connected
 * group, and clears IsLastRevision on the earlier ones. Confirmation revisions (RET1, RET2) are
 * grouped by a shared ConfirmationRevisionHashcode rather than the node network. Creating one
 * writes the group's tree step to every row in that group through direct SQL, and deleting one
 * cascades to the later revisions in the group. Conversion builds the target with
 * Process.ConvertFromProcess and then sets status, recipient, dates, cash book, probability, down
 * payments and identifiers from the source and the settings.
 */
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.TransferModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Creates a new process as a revision of the source process, copying the structure (positions) of the source process.
        /// </summary>
        /// <remarks>positionsToCopy is a collection of positions that are to be copied from the source process. If supplied, 
        /// only the positions and position subgroups (and their associated positions) in this collection will be copied from source to the target.
        /// <p>SubGroupsToCopy is a collection of PositionSubGroups from the source process that are to be copied.</p>
        /// <p>If skipSourceProcessReload is true, the source process will not be reloaded prior to the cloning operation. This is intended for situations
        /// where the source process was previously loaded (including all positions) and unextraneous changes have not happend since then.</p></remarks> 
        public static Process CreateProcessRevision(DataCollection dataCollection, Process sourceProcess, IEnumerable<Position> positionsToCopy = null, List<PositionSubGroup> subGroupsToCopy = null, bool skipSourceProcessReload = false, Process targetProcess = null, bool skipStoring = false)
        {
            // The source is reloaded and augmented by default so the clone is made from the stored
            // state. Callers should skip this only if they have just loaded the process
            // themselves.
            if (!skipSourceProcessReload)
            {
                sourceProcess.Load();
                sourceProcess.AugmentAll(dataCollection);
            }

            // When the caller supplies a target, nothing is cloned. The given process is only
            // linked, numbered, renamed and stored.
            if (targetProcess == null)
            {
                var target = new Process();
                sourceProcess.Clone(ref target, true, true, true, true, positionsToCopy, true, true, false, subGroupsToCopy);
                // The clone is marked as a complete in-memory object that has not yet been
                // persisted.
                target.IsLoaded = true;
                target.IsStored = false;
                target.BelvidorPartnerRevisionBaseName = sourceProcess.BelvidorPartnerRevisionBaseName;

                targetProcess = target;
            }

            var pnns = new ProcessNodeNetworkStorer(dataCollection.Client);
            // Loads the stored revision connections reachable from the source process.
            pnns.Load(sourceProcess, ProcessNodeConnectionType.Revision);

            var islandController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            // The island is the connected part of the network that contains the source, so only
            // revisions linked to this process take part in numbering and flag updates.
            var island = islandController.GetIslandForNode(pnns.NodeNetwork, sourceProcess);
            islandController.ConnectNodes(island, targetProcess, sourceProcess).NodeConnectionType = ProcessNodeConnectionType.Revision;

            // The network is replaced by the island so that Save writes only this connected group,
            // which now includes the new connection.
            pnns.NodeNetwork = island;
            pnns.Save();

            // The new revision number is one above the highest revision in the island, counting
            // the target itself. For example, nodes with revisions 0, 1 and 2 give the target
            // revision 3.
            targetProcess.Revision = pnns.NodeNetwork.Nodes.Where(x => x != null).Max(x => x.Revision) + 1;

            // An unrevised process (revision 0 with no base name) starts a chain named after its
            // own identifier. Later revisions inherit the base name, so revising "A-100" or any of
            // its revisions keeps the base "A-100".
            if (sourceProcess.Revision == 0 && string.IsNullOrEmpty(sourceProcess.RevisionBaseName))
            {
                targetProcess.RevisionBaseName = sourceProcess.Identifier;
            }
            else
            {
                targetProcess.RevisionBaseName = sourceProcess.RevisionBaseName;
            }

            // If the base name contains the "$Revision" placeholder, the text replacement list
            // built from the target fills it in. Otherwise the RevisionSuffix setting is used,
            // with %I% as the base name and %R% as the revision number. For example, "%I%-R%R%"
            // with base "A-100" and revision 3 gives "A-100-R3".
            if (targetProcess.RevisionBaseName.Contains("$Revision"))
            {
                targetProcess.Identifier = GetTextReplacementListForRevision(targetProcess).Replace(targetProcess.RevisionBaseName);
            }
            else
            {
                targetProcess.Identifier = String.Format(dataCollection.IxriNoSettings.RevisionSuffix.Replace("%I%", "{0}").Replace("%R%", "{1}"), targetProcess.RevisionBaseName, targetProcess.Revision);
            }

            // The target becomes the last revision. The loop below clears the flag on every other
            // node in the island that still has it.
            targetProcess.IsLastRevision = true;

            // The query is materialised with ToList before the nodes are modified. Each earlier
            // last revision is loaded and augmented so that storing it writes a complete object
            // with only the flag changed.
            foreach (var process in pnns.NodeNetwork.Nodes.Where(x => x != null && x.IsLastRevision && x != targetProcess).ToList())
            {
                process.Load();
                process.AugmentAll(dataCollection);
                process.IsLastRevision = false;
                process.HasChanged = true;
                StoringProcessor.HandleStorable(process);
            }

            // skipStoring only affects the target. The network and the earlier revisions have
            // already been saved above.
            if (!skipStoring)
            {
                StoringProcessor.HandleStorable(targetProcess);
                dataCollection.AddUnique(targetProcess);
            }

            return targetProcess;

        }

        /// <summary>
        /// Builds a RET1 or RET2 copy of the source. The copy is tied to the source through the
        /// shared ConfirmationRevisionHashcode, and the node network is not touched.
        /// </summary>
        public static Process CreateConfirmationRevision(DataCollection dataCollection, Process sourceProcess, ConfirmationRevisionStatus targetRevisionStatus)
        {
            sourceProcess.Load();
            sourceProcess.AugmentAll(dataCollection);

            var target = new Process();
            sourceProcess.Clone(ref target, false, false, false, true, null, true, false, false, null);
            target.IsLoaded = true;
            target.IsStored = false;

            // The first confirmation revision of a group generates the group key as a GUID in "N"
            // format. The key is written to the source's row directly, because the source is not
            // passed to the storing processor here.
            if (string.IsNullOrEmpty(sourceProcess.ConfirmationRevisionHashcode))
            {
                sourceProcess.ConfirmationRevisionHashcode = Guid.NewGuid().ToString("N");

                UpdateConfirmationRevisionHashcode(dataCollection, sourceProcess.ConfirmationRevisionHashcode, sourceProcess.Hashcode);
            }

            target.ConfirmationRevisionHashcode = sourceProcess.ConfirmationRevisionHashcode;
            target.ConfirmationRevisionStatus = targetRevisionStatus;

            // RET1 is named after the source identifier. RET2 reuses the source's base name, so a
            // RET2 made from a RET1 of "C-5" is named "C-5 RET2". For any other status, the
            // identifier and tree step stay as cloned.
            if (targetRevisionStatus == ConfirmationRevisionStatus.RevisionType1)
            {
                target.RevisionBaseName = sourceProcess.Identifier;
                target.Identifier = string.Format("{0} RET1", target.RevisionBaseName);
                target.ConfirmationRevisionStatusTreeStep = 1;

            }
            else if (targetRevisionStatus == ConfirmationRevisionStatus.RevisionType2)
            {
                target.RevisionBaseName = sourceProcess.RevisionBaseName;
                target.Identifier = string.Format("{0} RET2", target.RevisionBaseName);
                target.ConfirmationRevisionStatusTreeStep = 2;
            }

            // The copy does not become the last revision, so it stays outside the normal revision
            // chain.
            target.IsLastRevision = false;

            // Position hashcodes are cleared so the copied positions are not stored under the
            // source positions' identities.
            target.Positions.ForEach(p => p.Hashcode = "");

            StoringProcessor.HandleStorable(target);
            dataCollection.AddUnique(target);

            // Writes the tree step to every stored process sharing the group key, not just the
            // target. In-memory copies of the other group members keep their old value.
            UpdateConfirmationRevisionStatusTreeStep(dataCollection, target.ConfirmationRevisionStatusTreeStep, target.ConfirmationRevisionHashcode);

            StoringProcessor.UpdateProcessProgressPrecalculated(dataCollection, sourceProcess);

            // Connects every process in the collection that shares the group key. By this point
            // that includes the newly added target.
            foreach (var item in dataCollection.Processes.Where(p => p.ConfirmationRevisionHashcode == sourceProcess.ConfirmationRevisionHashcode).ToList())
            {
                OrderConnectionController.Connect(dataCollection, item, target);
            }

            return target;
        }

        /// <summary>
        /// Sets the group key on the single stored process whose Hashcode matches. No row changes
        /// if the process has not been stored yet.
        /// </summary>
        private static void UpdateConfirmationRevisionHashcode(DataCollection dataCollection, string confirmationRevisionHashcode, string hashcode)
        {
            var sql = @"UPDATE processes
                SET ConfirmationRevisionHashcode = @confirmationRevisionHashcode
                WHERE Hashcode = @hashcode;";

            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var dbCommand = dataCollection.Client.CreateCommand(sql, connection))
                {
                    dbCommand.Parameters.Add(dataCollection.Client.CreateParameter("@confirmationRevisionHashcode", confirmationRevisionHashcode));
                    dbCommand.Parameters.Add(dataCollection.Client.CreateParameter("@hashcode", hashcode));

                    dbCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Sets the same tree step on every stored process in a confirmation revision group, which
        /// keeps the regular process and its RETs in step.
        /// </summary>
        public static void UpdateConfirmationRevisionStatusTreeStep(DataCollection dataCollection, int confirmationRevisionStatusTreeStep, string confirmationRevisionHashcode)
        {
            var sql = @"UPDATE processes
                SET ConfirmationRevisionStatusTreeStep = @confirmationRevisionStatusTreeStep
                WHERE ConfirmationRevisionHashcode = @confirmationRevisionHashcode;";

            using (var connection = dataCollection.Client.CreateOpenConnection())
            {
                using (var dbCommand = dataCollection.Client.CreateCommand(sql, connection))
                {
                    dbCommand.Parameters.Add(dataCollection.Client.CreateParameter("@confirmationRevisionStatusTreeStep", confirmationRevisionStatusTreeStep));
                    dbCommand.Parameters.Add(dataCollection.Client.CreateParameter("@confirmationRevisionHashcode", confirmationRevisionHashcode));
                    dbCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Cascades the deletion of one member of a confirmation revision group. Deleting the
        /// regular process also deletes RET1 and RET2, deleting RET1 also deletes RET2, and
        /// deleting RET2 deletes nothing further. The tree step drops back to 1 or 0 accordingly.
        /// </summary>
        public static void HandleConfirmationRevisionDeletion(DataCollection dataCollection, Process process)
        {
            var regularProcess = dataCollection.Processes.FirstOrDefault(p => p.ConfirmationRevisionHashcode == process.ConfirmationRevisionHashcode && p.ConfirmationRevisionStatus == ConfirmationRevisionStatus.Regular);

            // If no regular process is found in the collection and the one being deleted is itself
            // regular, that process is used, so its step and progress are still updated.
            if (regularProcess == null && process.ConfirmationRevisionStatus == ConfirmationRevisionStatus.Regular)
            {
                regularProcess = process;
            }

            // This snapshot is taken before DeleteRET removes entries from the collection. Removed
            // RETs still get their in-memory step reset, which has no further effect on them.
            var processesToCalculate = dataCollection.Processes.Where(p => p.ConfirmationRevisionHashcode == process.ConfirmationRevisionHashcode).ToList();

            // A process with any other status matches none of these branches and resets nothing.
            if (process.ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType2)
            {
                ResetProgressPrecalculatedConfirmationRevisionStatusTreeStep(processesToCalculate, 1);
            }
            else if (process.ConfirmationRevisionStatus == ConfirmationRevisionStatus.RevisionType1)
            {
                DeleteRET(dataCollection, process, ConfirmationRevisionStatus.RevisionType2);
                ResetProgressPrecalculatedConfirmationRevisionStatusTreeStep(processesToCalculate, 0);
            }
            else if (process.ConfirmationRevisionStatus == ConfirmationRevisionStatus.Regular)
            {
                DeleteRET(dataCollection, process, ConfirmationRevisionStatus.RevisionType1);
                DeleteRET(dataCollection, process, ConfirmationRevisionStatus.RevisionType2);
                ResetProgressPrecalculatedConfirmationRevisionStatusTreeStep(processesToCalculate, 0);
            }

            // Persists the regular process's in-memory step to every row in the group and
            // recalculates its progress. This only happens when a regular process was found.
            if (regularProcess != null)
            {
                UpdateConfirmationRevisionStatusTreeStep(dataCollection, regularProcess.ConfirmationRevisionStatusTreeStep, regularProcess.ConfirmationRevisionHashcode);
                StoringProcessor.UpdateProcessProgressPrecalculated(dataCollection, regularProcess);
            }
        }

        /// <summary>
        /// Resets in memory only: sets progress to Confirmation and the given tree step on each
        /// process. Persisting is left to the caller.
        /// </summary>
        private static void ResetProgressPrecalculatedConfirmationRevisionStatusTreeStep(List<Process> processesToCalculate, int targetStep)
        {
            foreach (var process in processesToCalculate)
            {
                process.ProgressPrecalculated = ProcessProgress.Confirmation;
                process.ConfirmationRevisionStatusTreeStep = targetStep;
            }
        }

        /// <summary>
        /// Deletes the first process in the collection that has the same group key and the given
        /// status. It marks the process deleted, removes it from the collection, and hands it to
        /// the storing processor. If there is no match, nothing happens.
        /// </summary>
        private static void DeleteRET(DataCollection dataCollection, Process process, ConfirmationRevisionStatus confirmationRevisionStatus)
        {
            var targetProcess = dataCollection.Processes.FirstOrDefault(p => p.ConfirmationRevisionHashcode == process.ConfirmationRevisionHashcode && p.ConfirmationRevisionStatus == confirmationRevisionStatus);

            if (targetProcess != null)
            {
                targetProcess.IsDeleted = true;
                dataCollection.Processes.Remove(targetProcess);
                StoringProcessor.HandleStorable(targetProcess);
            }
        }

        /// <summary>
        /// Marks all revisions of a process but the last one to be archived.
        /// </summary>
        /// <param name="dataCollection">A collection of data that is relevant in the context in which the Process is created.</param>
        /// <param name="sourceProcess">The process the operation shall be carried out for.</param>
        /// <param name="archiveLastRevision">A boolean indicating if the last revision of the process shall be archived as well.</param>
        public static void ArchiveOldRevisions(DataCollection dataCollection, Process sourceProcess, bool archiveLastRevision = false)
        {
            // Uses the same island lookup as CreateProcessRevision, so only revisions connected to
            // the source are archived, including the source itself when it is not the last
            // revision.
            var pnns = new ProcessNodeNetworkStorer(dataCollection.Client);
            pnns.Load(sourceProcess, ProcessNodeConnectionType.Revision);

            var islandController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            var island = islandController.GetIslandForNode(pnns.NodeNetwork, sourceProcess);

            // Each non-null node is archived unless it is the last revision. Passing
            // archiveLastRevision as true archives all of them.
            foreach (var process in island.Nodes.Where(p => p != null && (!p.IsLastRevision | archiveLastRevision)))
            {
                ArchiveProcess(dataCollection, process, false);
            }
        }

        /// <summary>
        /// Maps structure of a Process object, while retaining important reference to the source process.
        /// </summary>
        /// <param name="dataCollection">A collection of data that is relevant in the context in which the Process is created.</param>
        /// <param name="source">The process the operation shall be carried out for.</param>
        /// <param name="targetVariation">The ProcessVariation property the resulting process shall be mapped to.</param>
        /// <param name="clonePositions">Is true if the positions of the source shall be cloned.</param>
        public static Process CreateTargetProcessBaseForConversion(DataCollection dataCollection, Process source, ProcessVariation targetVariation, bool clonePositions = true)
        {
            // Converts the source to the target variation, applies the variation-dependent base
            // properties, and then assigns the root process hashcode.
            var target = Process.ConvertFromProcess(dataCollection.Configuration, dataCollection.Client, dataCollection.CurrentUser.Hashcode, source, targetVariation, positionsToCopy: null, clonePositions: clonePositions);

            SetTargetProcessBasePropertiesForConversion(dataCollection, source, target);

            AssignRootProcessHashcode(source, target);

            return target;
        }

        public static void SetTargetProcessBasePropertiesForConversion(DataCollection dataCollection, Process source, Process target)
        {
            // Every converted process starts as OPEN and is created and last modified by the
            // current user.
            target.ProcessStatus = ProcessStatus.GetStatus("OPEN");
            target.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            target.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
            target.TargetLanguage = source.TargetLanguage;
            target.Client = source.Client;

            // The terms export setting is applied only when it resolves to a Payment. Other
            // results are ignored.
            object termsExportSetting = ProcessTermsExportSettings.GetObjectForType(dataCollection, OwnerType.Payment, target);

            if (termsExportSetting != null && termsExportSetting is Payment)
            {
                target.SetPayment((Payment)termsExportSetting);
            }

            // The contractor hashcode is captured before any SetPerson call replaces
            // target.Person. Each branch below writes it back, so the recipient stays linked to
            // the original contractor.
            var contractorHashcode = target.Person.SourceHashcode;
            var originalPerson = dataCollection.GetPerson(contractorHashcode, true);

            Process.SetPretext(dataCollection, target, dataCollection.GetTextBlock(target.ProcessType, target.ProcessVariation, ProcessTextBlockType.PreText, target.Client));
            Process.SetPostText(dataCollection, target, dataCollection.GetTextBlock(target.ProcessType, target.ProcessVariation, ProcessTextBlockType.PostText, target.Client));

            var personDefaultaddressApplied = false;

            // Only the first matching branch chooses the recipient. A delivery note uses the
            // alternate shipping address. A return delivery uses the alternate return address.
            // Invoice-like variations use the alternative invoice recipient. Otherwise a company
            // contractor's default address is used.
            if (source.AlternateShippingAddress != null && target.ProcessVariation == ProcessVariation.DeliveryNote)
            {
                target.SetPerson(PersonSynchronizeController.ComposePerson(target.Person, null, source.AlternateShippingAddress));
                target.Person.Company = source.AlternateShippingAddress.Company;
                target.Person.Name2 = source.AlternateShippingAddress.Name2;
                target.Person.SourceHashcode = contractorHashcode;
            }
            else if (source.AlternateReturnShippingAddress != null && target.ProcessVariation == ProcessVariation.ReturnDelivery)
            {
                target.SetPerson(PersonSynchronizeController.ComposePerson(target.Person, null, source.AlternateReturnShippingAddress));
                target.Person.Company = source.AlternateReturnShippingAddress.Company;
                target.Person.Name2 = source.AlternateReturnShippingAddress.Name2;
                target.Person.SourceHashcode = contractorHashcode;
            }
            else if (source.AlternativeInvoiceRecipient != null && target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.ReLi, ProcessVariation.ProformaInvoice))
            {
                // The alternative recipient is looked up as a person, falling back to the original
                // contractor when the lookup returns null.
                var alternativeInvoicePerson = dataCollection.GetPerson(target.AlternativeInvoiceRecipient.SourceHashcode, true);

                if (alternativeInvoicePerson == null)
                {
                    alternativeInvoicePerson = originalPerson;
                }

                if (alternativeInvoicePerson != null)
                {
                    // For companies, the default contact and address configured for this process
                    // type and variation are composed over the person, including company and
                    // Name2.
                    if (alternativeInvoicePerson.PersonVariation == PersonVariation.Company)
                    {
                        alternativeInvoicePerson.Load(true, false, false, false, false);

                        var defaultRecipient = PersonDefaultAddress.GetForProcess(alternativeInvoicePerson.PersonDefaultAddresses, target.ProcessType, target.ProcessVariation);

                        if (defaultRecipient != null)
                        {
                            alternativeInvoicePerson = PersonSynchronizeController.ComposePerson(alternativeInvoicePerson, defaultRecipient.Contact?.Child, defaultRecipient.Address?.Child);
                            if (defaultRecipient.Address?.Child != null)
                            {
                                alternativeInvoicePerson.Company = defaultRecipient.Address.Child.Company;
                                alternativeInvoicePerson.Name2 = defaultRecipient.Address.Child.Name2;
                            }
                        }
                    }

                    target.SetPerson(alternativeInvoicePerson);
                    target.Person.SourceHashcode = contractorHashcode;
                }
            }
            else if (originalPerson != null && originalPerson.PersonVariation == PersonVariation.Company)
            {
                originalPerson.Load(true, false, false, false, false);

                var defaultRecipient = PersonDefaultAddress.GetForProcess(originalPerson.PersonDefaultAddresses, target.ProcessType, target.ProcessVariation);
                if (defaultRecipient != null)
                {
                    target.SetPerson(PersonSynchronizeController.ComposePerson(target.Person, defaultRecipient.Contact?.Child, defaultRecipient.Address?.Child));
                    if (defaultRecipient.Address?.Child != null)
                    {
                        target.Person.Company = defaultRecipient.Address.Child.Company;
                        target.Person.Name2 = defaultRecipient.Address.Child.Name2;
                    }

                    // The contractor's invoice email is used only when the default contact has no
                    // email and the variation is invoice-like or a reminder.
                    if (dataCollection.IxriNoSettings.AutomaticSetCustomerInvoiceEmailOnProcess)
                    {
                        if ((string.IsNullOrEmpty(defaultRecipient.Contact?.Child?.Email)) && !string.IsNullOrEmpty(originalPerson.InvoiceEmail) && target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.ReLi, ProcessVariation.ProformaInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
                        {
                            target.Person.Email = originalPerson.InvoiceEmail;
                        }
                    }

                    personDefaultaddressApplied = true;
                    target.Person.SourceHashcode = contractorHashcode;
                }
            }

            // This fallback runs for every path except the applied default address, including the
            // alternate address and alternative recipient branches. For an invoice sent to an
            // alternative recipient, it therefore replaces the email with the contractor's invoice
            // email whenever that is set.
            if (originalPerson != null && dataCollection.IxriNoSettings.AutomaticSetCustomerInvoiceEmailOnProcess && !personDefaultaddressApplied && !string.IsNullOrEmpty(originalPerson.InvoiceEmail) && target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.ReLi, ProcessVariation.ProformaInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
            {
                target.Person.Email = originalPerson.InvoiceEmail;
            }

            // Invoices and ReLi are reminded on the due date. Confirmations of rental,
            // installation or manufacturing processes are reminded seven days before the first
            // working day, so a first working day on the 10th gives the 3rd. Other targets keep
            // the converted value.
            if (target.ProcessVariation == ProcessVariation.Invoice || target.ProcessVariation == ProcessVariation.ReLi)
            {
                target.OfferReminderDate = target.InvoiceDueDate;
            }
            else if (target.ProcessType == ProcessType.RentalProcess || target.ProcessType == ProcessType.InstallationProcess || target.ProcessType == ProcessType.ManufacturingProcess)
            {
                if (target.ProcessVariation == ProcessVariation.Confirmation)
                {
                    var firstWorkingDay = target.FirstWorkingDay;
                    if (firstWorkingDay != null)
                    {
                        target.OfferReminderDate = ((DateTime)firstWorkingDay).AddDays(-7);
                    }
                }
            }

            // The cash book is cleared and then copied from the source only for the listed
            // invoice, credit note, confirmation and order variations.
            target.CashBook = null;

            if (target.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.CreditNote, ProcessVariation.Confirmation, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.Order, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingCreditNote))
            {
                target.CashBook = source.CashBook;
            }

            // Incoming invoices are released automatically only when the setting is on and the
            // current user holds the PAYMENT_RELEASE right.
            if (target.ProcessVariation == ProcessVariation.IncomingInvoice && dataCollection.IxriNoSettings.IncomingInvoiceAutomaticlyRelease && UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "PAYMENT_RELEASE"))
            {
                target.PaymentReleased = true;
                target.PaymentReleasedBy = dataCollection.CurrentUser;
            }

            // Offers keep the source probability, confirmations are set to 100, and every other
            // variation has no probability.
            if (target.ProcessVariation == ProcessVariation.Offer)
            {
                target.Probability = source.Probability;
            }
            else if (target.ProcessVariation == ProcessVariation.Confirmation)
            {
                target.Probability = 100;
            }
            else
            {
                target.Probability = null;
            }

            // Source down payments are cloned and attached to the target, appended to any the
            // target already has. This applies only to offers, confirmations, inquiries and
            // orders.
            if ((target.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation, ProcessVariation.Inquiry, ProcessVariation.Order)))
            {
                foreach (var sourceDownPayment in source.DownPayments)
                {
                    var targetDownPayment = new DownPayment();
                    sourceDownPayment.Clone(ref targetDownPayment);

                    targetDownPayment.Process = target;
                    target.DownPayments.Add(targetDownPayment);
                }
            }

            // ValidUntil survives only on inquiries.
            if (target.ProcessVariation != ProcessVariation.Inquiry)
            {
                target.ValidUntil = null;
            }

            // The reference identifiers are copied from the source unless the target is itself
            // that kind of document. In that case the target keeps its own identifier.
            if (target.ProcessVariation != ProcessVariation.Offer)
            {
                target.OfferIdentifier = source.OfferIdentifier;
            }

            if (target.ProcessVariation != ProcessVariation.Confirmation)
            {
                target.ConfirmationIdentifier = source.ConfirmationIdentifier;
            }

            target.ExternalProjectNumber = source.ExternalProjectNumber;

            // Time requests and required document groups are handled last, after the variation,
            // person and dates have been set.
            TimeRequestsController.ConvertProcessTimeRequests(dataCollection, source, target);
            RequiredDocumentController.SetDefaultRequiredDocumentDefinitionGroupsForProcess(dataCollection, target, true);
        }
    }
}
