/*
 * Saves a process together with its attached data in one pass. Store first derives the cached
 * values (device assignment status per article group, invoiced sums, disposition progress, project
 * fee and insurance) so the saved record carries them. It then has StoreDefinition save the
 * referenced master-data copies and the process row, rewrites the alternate addresses, and hands
 * each child collection to storage after stamping it with this process's hashcode or reference.
 * The working-day bulk save runs as a task alongside the later steps and is waited on just before
 * export folder creation. ProcessIsArchived is a separate static lookup that logs failures instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using DatabaseApi.Adapter;
using IxriNo.Core.Models;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using CyraRex.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
    {
        #region Methods

        public void Store()
        {
            // Aktuelle Assignment Status ermitteln.
            RentalArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetRentalArticleTypes(), Positions);
            CrewArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetCrewArticleTypes(), Positions);
            TransportArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetTransportArticleTypes(), Positions);

            // Both invoiced totals are computed against the current DataCollection instance before
            // StoreDefinition saves the process, so the persisted precalculated values reflect
            // this save.
            TotalInvoicedGrossPrecalculated = ProcessController.CalculateInvoicedSumGross(DataCollection.CurrentInstance, this);
            TotalInvoicedNetPrecalculated = ProcessController.CalculateInvoicedSumNet(DataCollection.CurrentInstance, this);
            DispositionProgress = ProcessController.CalculateDispositionProgress(Positions);
            ProcessController.CalculateProjectFee(this);
            ProcessController.CalculateInsurance(this);

            StoreSpecifiedDocuments();

            // Änderungen vorberechnen
            RefreshPropertiesWithGetter();

            // Zusätzliche Stammdaten des Vorgangs abspeichern.
            StoreDefinition();

            // Every address type is deleted before any is stored, and each type is passed the same
            // property in both calls, so the saved alternate addresses follow the current
            // properties.
            DeleteAlternateAddress(AlternateShippingAddress, AlternateAddressType.DeliveryAddress);
            DeleteAlternateAddress(AlternateReturnShippingAddress, AlternateAddressType.ReturnDeliveryAddress);
            DeleteAlternateAddress(LoadingAddress, AlternateAddressType.LoadingAddress);
            DeleteAlternateAddress(UnloadingAddress, AlternateAddressType.UnloadingAddress);

            // Lieferadresse abspeichern falls vorhanden
            StoreAlternateAddress(AlternateShippingAddress, AlternateAddressType.DeliveryAddress);
            StoreAlternateAddress(AlternateReturnShippingAddress, AlternateAddressType.ReturnDeliveryAddress);
            StoreAlternateAddress(LoadingAddress, AlternateAddressType.LoadingAddress);
            StoreAlternateAddress(UnloadingAddress, AlternateAddressType.UnloadingAddress);

            // Erinnerungen und Wiedervorlagen abspeichern.
            StoreReminders();
            // Property values are bulk-saved after reminders, while the record and its definitions
            // already exist from StoreDefinition.
            this.BulkSavePropertyValues();

            // The payment plan is optional; when present its RootProcess is pointed at this
            // process before it is handed to storage.
            if (PaymentPlan != null)
            {
                this.PaymentPlan.RootProcess = this;
                StoringProcessor.HandleStorable(this.PaymentPlan);
            }


            // The hashcode is captured once here; the notices below use this captured value, while
            // documents, images and other children read the Hashcode property directly.
            var owner = this.Hashcode;
            // Documents and images are stamped with this process's hashcode and OwnerType.Process
            // before being passed to storage as a whole collection.
            foreach (var d in Documents)
            {
                d.OwnerHashcode = Hashcode;
                d.OwnerType = OwnerType.Process;
            }
            StoringProcessor.HandleStorable(Documents);

            foreach (var i in Images)
            {
                i.OwnerHashcode = Hashcode;
                i.OwnerType = OwnerType.Process;
            }
            StoringProcessor.HandleStorable(Images);


            // Down payments get a back-reference to this process before the controller saves them.
            foreach (var downPayment in DownPayments)
            {
                downPayment.Process = this;
            }
            DownPaymentController.SaveDownPayments(DataCollection.CurrentInstance, DownPayments);

            // Positions get their Process reference before the working-day preparation below,
            // which receives the positions, and before their bulk save.
            foreach (var position in Positions)
            {
                position.Process = this;
            }

            // ToList creates a new list, so appending the prepared days leaves WorkingDays
            // unchanged; for example, 3 existing days plus 2 prepared gives 5 entries to save.
            var wdList = WorkingDays.ToList();
            wdList.AddRange(WorkingDayController.PrepareWorkingDaysForStorage(this, PositionSubGroups, Positions));

            // Every entry, including the newly prepared ones, is tied to this process's hashcode
            // before the save starts.
            wdList.ForEach(wd => wd.ProcessHashcode = Hashcode);
            ProcessController.CheckTemporaryArticlesInOrders(DataCollection.CurrentInstance, this);

            // The bulk save is started but not awaited here; task.Wait further down blocks until
            // it finishes.
            var task =
                WorkingDay.BulkSaveAsync(_dbClient, wdList);
            // Days flagged IsDeleted stay in wdList for the bulk save but are dropped from the
            // in-memory lists. For example, 4 days with one deleted leaves 3 in WorkingDays. Each
            // Where/ToList assigns a new list, so the list passed to the save is not altered.
            WorkingDays = WorkingDays.Where(wd => wd.IsDeleted == false).ToList();
            foreach (var positionSubGroup in PositionSubGroups)
            {
                positionSubGroup.WorkingDays = positionSubGroup.WorkingDays.Where(wd => wd.IsDeleted == false).ToList();
            }

            foreach (var position in Positions)
            {
                // A position may have no working-day list; such positions keep null instead of
                // getting an empty list.
                if (position.WorkingDays != null)
                {
                    position.WorkingDays = position.WorkingDays.Where(wd => wd.IsDeleted == false).ToList();
                }
            }

            // Positions are bulk-saved synchronously, after their working-day lists have been
            // filtered.
            Position.BulkSave(_dbClient, Positions);


            // Timetable entries are linked by process hashcode before storing.
            foreach (var te in Timetable)
            {
                te.ProcessHashcode = Hashcode;
            }
            StoringProcessor.HandleStorable(Timetable);

            foreach (var notice in Notices)
            {
                notice.OwnerHashcode = owner;
                notice.OwnerType = OwnerType.Process;

            }

            // Sub groups are stamped with the process hashcode before being stored.
            PositionSubGroups.ForEach(psg => psg.ProcessHashcode = Hashcode);

            StoringProcessor.HandleStorable(PositionSubGroups);

            // Removed notices are marked IsDeleted and sent through the same storage path as the
            // live notices.
            RemovedNotices.ForEach(n => n.IsDeleted = true);
            StoringProcessor.HandleStorable(Notices);
            StoringProcessor.HandleStorable(RemovedNotices);

            // Save Estimated Costs
            StoringHelper.StoreStorables(Expenditures);

            // Timestamps use local time and are set before the tracking identifier step; they are
            // set again after the root-process recalculation.
            Created = DateTime.Now;
            Changed = DateTime.Now;
            // Optional: Tracking-ID muss berechnet und gesetzt sein.
            // Wir stellen das sicher.
            StoreAndUpdateTrackingIdentifier();

            // Connected Processes of Parent and grandparents may be affected by state of this process
            ProcessController.CalculateAndUpdateTotalInvoicedValuesOfRootProcess(DataCollection.CurrentInstance, this);
            // Only Order and Inquiry variations trigger recalculation of base process values from
            // connected positions.
            if (ProcessVariation.In(ProcessVariation.Order, ProcessVariation.Inquiry))
            {
                // We need to recalculate process values if this process is a service order to display correct values in list
                // And base process values of inquiry need to be checked and maybe updated
                ProcessController.CalculateAndUpdateBaseProcessValuesByChangedConnectedPositions(this);
            }

            Created = DateTime.Now;
            Changed = DateTime.Now;
            TextReplacementList = null;

            // Reminder can only be created, when process is created
            if (ProcessVariation == ProcessVariation.Confirmation)
            {
                // The reminder title and text come from the translation collection. The event name
                // is formatted into the text. The settings lookup uses the conversion setting
                // name, and the null-conditional yields null when no matching setting exists.
                ReminderController.CreateAndStoreReminderForReminderSettings(
                    DataCollection.CurrentInstance,
                    ReminderType.Reminder,
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TitleConfirmationCreated"),
                    null,
                    string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("NewConfirmationCreatedReminder"),
                    EventName),
                    DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.Value == "OFFER_TO_CONFIRMATION_CONVERSION")?.SettingName
                    ,
                    this,
                    null, null, null, null);
            }

            // For invoice, credit-note and dunning variations with a non-empty payment number
            // prefix, the prefix is applied only when the identifier lacks it. For example, prefix
            // "AB" with identifier "AB-100" is left alone, while "RE-100" or a null identifier
            // sets IdentifierPrefix to "AB".
            if (ProcessVariation.In(
                ProcessVariation.Invoice,
                ProcessVariation.ProformaInvoice,
                ProcessVariation.ReLi,
                ProcessVariation.CancelledCreditNote,
                ProcessVariation.CancelledInvoice,
                ProcessVariation.CreditNote,
                ProcessVariation.Reminder,
                ProcessVariation.Reminder2,
                ProcessVariation.Reminder3) && Payment != null && !string.IsNullOrEmpty(Payment.GenericNumberPrefix))
            {
                if (Identifier == null || Identifier.StartsWith(Payment.GenericNumberPrefix) == false)
                {
                    IdentifierPrefix = Payment.GenericNumberPrefix;
                }
            }

            // Blocks until the working-day bulk save completes, so folder creation runs after it;
            // a failure in that task surfaces here as an AggregateException.
            task.Wait();

            // Export folders are created last, after all storing and recalculation.
            ProcessExportController.AutomaticFolderCreation(DataCollection.CurrentInstance, this);
        }

        /// <summary>
        /// Marks the referenced definitions as loaded and derives the offer, confirmation and root
        /// identifiers. It then saves each definition copy, registers it and its translations
        /// uniquely in the DataCollection caches, and writes a "NEW" synchronizing log for it. The
        /// process itself is saved last. Any exception is logged against this process and rethrown.
        /// </summary>
        public void StoreDefinition()
        {
            try
            {
                // We already stored those.
                this.Person.IsLoaded = true;
                // These eight references are not null-checked, so a null one throws here; the
                // catch logs the exception and rethrows it to the caller.
                Agent.IsLoaded = true;
                ProjectManager.IsLoaded = true;
                this.Tax.IsLoaded = true;
                this.Shipping.IsLoaded = true;
                ShippingReturn.IsLoaded = true;
                this.Payment.IsLoaded = true;
                this.Terms.IsLoaded = true;
                if (ProcessVariation == ProcessVariation.Offer)
                {
                    OfferIdentifier = Identifier;
                }
                if (ProcessVariation == ProcessVariation.Confirmation)
                {
                    ConfirmationIdentifier = Identifier;
                }
                // The root hashcode is filled only when empty, and only for confirmations and
                // orders, so such a process becomes its own root. A process that already has a
                // root keeps it.
                if (string.IsNullOrEmpty(RootProcessHashcode) && ProcessVariation != null)
                {
                    if (ProcessVariation == ProcessVariation.Confirmation
                        || ProcessVariation == ProcessVariation.Order)
                    {
                        RootProcessHashcode = Hashcode;
                    }
                }

                // One log access object is reused for all the "NEW" synchronizing entries below.
                var logDAO = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                // Save the related copies.
                DataCollection.CurrentInstance.GenericStorableController.Save(Person);
                DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(Person);
                logDAO.CreateSynchronizingLog(Person, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(Agent);
                DataCollection.CurrentInstance.ProcessAgentCopies.AddUnique(Agent);
                logDAO.CreateSynchronizingLog(Agent, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(ProjectManager);
                DataCollection.CurrentInstance.ProcessProjectManagerCopies.AddUnique(ProjectManager);
                logDAO.CreateSynchronizingLog(ProjectManager, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(Tax);
                DataCollection.CurrentInstance.ProcessTaxCopies.AddUnique(Tax);
                DataCollection.CurrentInstance.TaxTexts.AddUniqueRange(Tax.Translations);
                logDAO.CreateSynchronizingLog(Tax, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(Shipping);
                DataCollection.CurrentInstance.ProcessShippingCopies.AddUnique(Shipping);
                DataCollection.CurrentInstance.ShippingTexts.AddUniqueRange(Shipping.Translations);
                logDAO.CreateSynchronizingLog(Shipping, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(ShippingReturn);
                DataCollection.CurrentInstance.ProcessShippingReturnCopies.AddUnique(ShippingReturn);
                DataCollection.CurrentInstance.ShippingTexts.AddUniqueRange(ShippingReturn.Translations);
                logDAO.CreateSynchronizingLog(ShippingReturn, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(Payment);
                DataCollection.CurrentInstance.ProcessPaymentCopies.AddUnique(Payment);
                DataCollection.CurrentInstance.PaymentTexts.AddUniqueRange(Payment.Translations);
                logDAO.CreateSynchronizingLog(Payment, "NEW");
                DataCollection.CurrentInstance.GenericStorableController.Save(Terms);
                DataCollection.CurrentInstance.ProcessTermsCopies.AddUnique(Terms);
                DataCollection.CurrentInstance.TermsTexts.AddUniqueRange(Terms.Translations);
                logDAO.CreateSynchronizingLog(Terms, "NEW");
                // The alternative invoice recipient and Person2 are optional and are saved only
                // when set; both go into the person copies cache.
                if (AlternativeInvoiceRecipient != null)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Save(AlternativeInvoiceRecipient);
                    DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(AlternativeInvoiceRecipient);
                    logDAO.CreateSynchronizingLog(AlternativeInvoiceRecipient, "NEW");
                }
                if (Person2 != null)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Save(Person2);
                    DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(Person2);
                    logDAO.CreateSynchronizingLog(Person2, "NEW");
                }

                // The process row is saved after its definition copies and after the identifiers
                // above have been assigned.
                DataCollection.CurrentInstance.GenericStorableController.Save(this);
            }
            catch (Exception fault)
            {
                fault.Log(this);
                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Asks a stored procedure for the archived flag of the given hashcode and reports false
        /// unless the reader sets it.
        /// </summary>
        private static bool ProcessIsArchived(Database client, string hashcode)
        {
            var returnValue = false;
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_ARCHIVED_STATUS", (command) =>
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", hashcode));
                    using (var reader = command.ExecuteReader())
                    {
                        // If several rows come back, the last row's value wins; with no rows the
                        // result stays false.
                        while (reader.Read())
                        {
                            returnValue = reader.ToBool("IsArchived");
                        }
                    }
                });
            }
            catch (Exception fault)
            {
                // Failures are logged without an owner and not rethrown, so the method returns
                // whatever value was set before the error.
                fault.Log(null);
            }
            return returnValue;
        }

        #endregion
    }
}
