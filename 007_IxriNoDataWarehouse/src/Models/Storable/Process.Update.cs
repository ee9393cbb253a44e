/*
 * Saves a Process and everything that hangs off it to the database, and offers smaller methods
 * that update single columns. Update is the main path. Under a lock on Hashcode it recalculates
 * fees and statuses, and UpdateDefinition then saves the related definition objects and the
 * process row. After that it stores child collections such as images, notices, down payments,
 * positions with their working days, sub-groups, timetable entries, payments and tracking
 * identifiers. Each child collection first gets its owner reference, is stored, has its pending
 * removals processed and then has its Removed list cleared. UpdateReceiptDocumentHashcode,
 * UpdateIdentifier, UpdateStatus and UpdateIsArchived each queue one stored procedure, and
 * UpdateValidationStatus recomputes the delivery and billing flags before saving.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IProcessTemplateList
    {
        /// <summary>
        /// Persists the whole process graph. The steps that set derived values run before
        /// UpdateDefinition, because UpdateDefinition saves this process row. Child collections are
        /// stored afterwards, and the working-day save runs in the background until it is awaited
        /// near the end.
        /// </summary>
        public void Update()
        {
            // Locks on the Hashcode string object, so two Update calls that use the same string
            // instance run one after the other.
            lock (Hashcode)
            {
                // An archived process is left untouched unless CanUpdateWhileIsArchived is set.
                // That flag is reset to false once positions are stored, so it lets only one such
                // update through.
                if (ProcessIsArchived(_dbClient, Hashcode) && !CanUpdateWhileIsArchived)
                {
                    // Returns before anything is calculated or stored, so none of the in-memory
                    // changes reach the database.
                    return;
                }

                // Fee and insurance are computed on this instance before UpdateDefinition saves
                // the row, so the stored record contains them.
                Controller.ProcessController.CalculateProjectFee(this);
                Controller.ProcessController.CalculateInsurance(this);

                // Auto-Complete Reminders if order has confirmation
                if (HasOrderConfirmation)
                {
                    // Completes reminders tied to this process's Hashcode under the
                    // OrderHasConfirmation condition, and only when the order has a confirmation.
                    CyraRex.Controller.ReminderController.AutomaticCompletion(DataCollection.CurrentInstance, Models.Enum.ReminderAutomaticCompletionCondition.OrderHasConfirmation, Hashcode);
                }

                // Aktualisiert Zeitpunkt der letzten Änderung (manuell)
                Changed = Controller.Synchronizing.SynchronizingLogDataAccessObject.GetServerTime(_dbClient);

                // Rental, crew and transport statuses all use the same Positions list, each
                // filtered by its own set of article types.
                RentalArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetRentalArticleTypes(), Positions);

                CrewArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetCrewArticleTypes(), Positions);

                TransportArticlesDeviceAssignmentStatus = DeviceAssignmentStatus.GetDeviceAssignmentStatus(DeviceAssignmentStatus.GetTransportArticleTypes(), Positions);

                // Update Disposition Progress
                DispositionProgress = ProcessController.CalculateDispositionProgress(Positions);

                // The reservation status is aggregated only when positions are loaded; otherwise
                // the previous value stays in place.
                if (PositionsLoaded)
                {
                    // Update Status für ReservationStatus
                    ReservationStatus = StatusColor.Aggregate(Positions.Select(p => p.ReservationStatus));
                }

                UpdateSpecifiedDocuments();

                // Saves the related definition objects and then this process, so Changed and the
                // statuses set above are part of that save.
                UpdateDefinition();

                // Aktualisiert Referenzen für Rechnungsadresse
                UpdateAlternateAddress();

                UpdateDocuments();

                // Handle PaymentPlan
                if (this.PaymentPlan is PaymentPlan paymentPlan)
                {
                    // The back-reference is set before HandleStorable so that the stored plan
                    // points at this process. The pattern match skips the block when PaymentPlan
                    // is null.
                    paymentPlan.RootProcess = this;
                    StoringProcessor.HandleStorable(paymentPlan);
                }

                // Update and Create Images
                foreach (var image in Images)
                {
                    // Every image is stamped with this process as owner before it is stored.
                    image.OwnerHashcode = Hashcode;
                    image.OwnerType = Models.Enum.OwnerType.Process;
                }

                // The same Images list goes to both StoreStorables and UpdateStorables.
                StoringHelper.StoreStorables(Images);
                StoringHelper.UpdateStorables(Images);
                // Removed images are deleted and the list is cleared, so a later Update does not
                // delete them again.
                StoringHelper.DeleteStorables(RemovedImages);
                RemovedImages.Clear();

                // Update and Create Notices
                foreach (var notice in Notices)
                {
                    // Every notice is stamped with this process as owner, as images are.
                    notice.OwnerHashcode = Hashcode;
                    notice.OwnerType = Models.Enum.OwnerType.Process;
                }

                // Removed notices are not deleted directly. They are flagged IsDeleted and then
                // passed through the same HandleStorable as live notices.
                RemovedNotices.ForEach(n =>
                {
                    n.IsDeleted = true;
                });

                StoringProcessor.HandleStorable(Notices);
                StoringProcessor.HandleStorable(RemovedNotices);
                // Clearing the list keeps the next Update from handling these notices a second
                // time.
                RemovedNotices.Clear();

                BulkSavePropertyValues();

                // DownPayments
                if (this.DownPaymentsLoaded)
                {
                    // Set ParentReference
                    foreach (var downPayment in DownPayments)
                    {
                        // Each down payment gets its parent reference before SaveDownPayments.
                        // Down payments are saved only when the list was loaded.
                        downPayment.Process = this;
                    }

                    Controller.DownPaymentController.SaveDownPayments(DataCollection.CurrentInstance, DownPayments);
                }

                // Stays null when no working days are saved, and the null-conditional Wait further
                // down then has nothing to wait for.
                Task bulkSaveWorkingDays = null;

                // Update and Create Positions and their references
                if (PositionsLoaded)
                {
                    // Check before storing if articles are temporary and if there are article instance errors
                    Controller.ProcessController.CheckTemporaryArticlesInOrders(DataCollection.CurrentInstance, this);

                    // Set ParentReference
                    foreach (var pos in Positions)
                    {
                        // Apply process changes
                        pos.Process = this;
                    }

                    // Only these process types write working days. Any other type goes straight to
                    // Position.BulkSave.
                    if (this.ProcessType.In(
                        ProcessType.RentalProcess,
                        ProcessType.CharterProcess,
                        ProcessType.InstallationProcess,
                        ProcessType.ManufacturingProcess,
                        ProcessType.AbsenceProcess,
                        ProcessType.InventoryProcess,
                        ProcessType.ServiceProcess))
                    {
                        // The working days must be a List<WorkingDay> and either contain items or
                        // be allowed to be empty by the RentalWithoutWorkingDays setting. For
                        // example, an empty list with the setting off stores and deletes nothing
                        // and is logged below as the first attempt.
                        if (WorkingDays is List<WorkingDay> rentalWorkingDays
                            && (rentalWorkingDays.Count > 0 || DataCollection.CurrentInstance.IxriNoSettings.RentalWithoutWorkingDays))
                        {
                            WorkingDays = rentalWorkingDays;
                            // Every day, deleted ones included, gets this process's hashcode
                            // before it is split into live and deleted days.
                            WorkingDays.ForEach(wd => wd.ProcessHashcode = Hashcode);
                            // A copy that still holds the deleted days is kept for the bulk save.
                            // WorkingDays itself is narrowed to the live days on the next lines.
                            var workingDaysWithDeleted = WorkingDays.ToList();
                            // Example: three days of which one is IsDeleted gives a copy of 3, a
                            // delete list of 1, and WorkingDays of 2.
                            var workingDaysToDelete = workingDaysWithDeleted.Where(wd => wd.IsDeleted).ToList();
                            WorkingDays = WorkingDays.Where(wd => !wd.IsDeleted).ToList();

                            // The days that DedupWorkingDays returns join the delete list, and
                            // they are deleted together with the flagged days before new days are
                            // prepared.
                            workingDaysToDelete.AddRange(Controller.WorkingDayController.DedupWorkingDays(workingDaysWithDeleted, this.Identifier));
                            DataCollection.CurrentInstance.GenericStorableController.Delete(workingDaysToDelete);
                            // The days that PrepareWorkingDaysForStorage builds from the
                            // sub-groups and positions are appended to the copy that gets saved.
                            workingDaysWithDeleted.AddRange(Controller.WorkingDayController.PrepareWorkingDaysForStorage(this, PositionSubGroups, Positions));

                            // The copy comes from ToList and is never null, so the type test
                            // always matches and the branch depends only on Count.
                            if (workingDaysWithDeleted is List<WorkingDay> workingDays && workingDays.Count > 0)
                            {
                                // The bulk save is started but not awaited, so the rest of Update
                                // runs while it is in progress.
                                bulkSaveWorkingDays = WorkingDay.BulkSaveAsync(_dbClient, workingDays);

                                // The process list, each sub-group's list and each position's list
                                // are filtered again, so none of them keeps days flagged
                                // IsDeleted.
                                WorkingDays = WorkingDays.Where(wd => !wd.IsDeleted).ToList();

                                PositionSubGroups.ForEach(psg =>
                                {
                                    psg.WorkingDays = psg.WorkingDays.Where(wd => !wd.IsDeleted).ToList();
                                });

                                Positions.ForEach(p =>
                                {
                                    p.WorkingDays = p.WorkingDays.Where(wd => !wd.IsDeleted).ToList();
                                });
                            }
                            else if (!DataCollection.CurrentInstance.IxriNoSettings.RentalWithoutWorkingDays)
                            {
                                // Only logs; no working days are saved in this case.
                                new ExceptionLog($"Critical: Trying to store empty working days for process in second attempt. This has been prevented. Identifier: {Identifier} | Hashcode: {Hashcode}", Configuration.LogPath, this);
                            }
                        }
                        else if(!DataCollection.CurrentInstance.IxriNoSettings.RentalWithoutWorkingDays)
                        {
                            // Logs instead of saving when the working days are not a usable list
                            // or are empty, and empty days are not allowed by the setting.
                            new ExceptionLog($"Critical: Trying to store empty working days for process in first attempt. This has been prevented. Identifier: {Identifier} | Hashcode: {Hashcode}", Configuration.LogPath, this);
                        }
                    }

                    // Positions are bulk-saved after each one has been pointed at this process.
                    Position.BulkSave(_dbClient, Positions);

                    if (ProcessVariation == ProcessVariation.Order)
                    {
                        // Temporary articles are updated only for orders.
                        Position.UpdateTemporaryArticles(Positions);
                    }

                    // Store temporary articles
                    StoringProcessor.HandleStorable(Positions.SelectMany(p => p.TemporaryArticles).ToList<IStorableBase>());

                    // Store position sub groups
                    PositionSubGroups.ForEach(psg => { psg.ProcessHashcode = Hashcode; });
                    // Removed sub-groups are flagged as deleted and saved through the same Save
                    // call as live ones, then the list is cleared.
                    RemovedPositionSubGroups.ForEach(psg => { psg.IsDeleted = true; });
                    DataCollection.CurrentInstance.GenericStorableController.Save(PositionSubGroups);
                    DataCollection.CurrentInstance.GenericStorableController.Save(RemovedPositionSubGroups);
                    RemovedPositionSubGroups.Clear();
                    // Resetting the flag makes the next Update on an archived process return early
                    // again.
                    CanUpdateWhileIsArchived = false;
                }

                // Only removed positions that were already stored are deleted; the others are just
                // dropped. This runs even when positions are not loaded.
                StoringHelper.DeleteStorables(RemovedPositions.Where(p => p.IsStored).ToList());
                RemovedPositions.Clear();

                // Update && Create und Referenzen für TimetableEntries
                foreach (var entry in Timetable)
                {
                    // Timetable entries follow the same pattern: stamp the owner, store, flag the
                    // removed entries IsDeleted, store those, then clear the list.
                    entry.ProcessHashcode = Hashcode;
                }

                StoringProcessor.HandleStorable(Timetable);

                RemovedTimetable.ForEach(r =>
                {
                    r.IsDeleted = true;
                });

                StoringProcessor.HandleStorable(RemovedTimetable);
                RemovedTimetable.Clear();

                // Update && Create und Referenzen für ProcessPayments
                foreach (var payment in ProcessPayments)
                {
                    // Process payments follow the same pattern, with the parent set through the
                    // Process reference instead of a hashcode.
                    payment.Process = this;
                }

                StoringProcessor.HandleStorable(ProcessPayments);

                RemovedProcessPayments.ForEach(r =>
                {
                    r.IsDeleted = true;
                });

                StoringProcessor.HandleStorable(RemovedProcessPayments);

                RemovedProcessPayments.Clear();

                TextReplacementList = null;

                // Aktualisiert Zeitpunkt der letzten Änderung (automatisch)
                Changed = DateTime.Now;

                // Storing the TrackingIdentifiers
                StoreAndUpdateTrackingIdentifier();

                // Blocks until the working-day bulk save has finished, so the calculations below
                // run after it. Exceptions from that task surface here wrapped in an
                // AggregateException.
                bulkSaveWorkingDays?.Wait();

                // Update WarentotalInvoiced
                if(this.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CreditNote, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                {
                    // Invoiced totals on the root process are recalculated only for order,
                    // invoice, ReLi, credit note and incoming invoice or credit note variations.
                    Controller.ProcessController.CalculateAndUpdateTotalInvoicedValuesOfRootProcess(DataCollection.CurrentInstance, this); 
                }

                // Check that the planned finish date of the base process is reflecting the latest process change
                if (this.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.Inquiry))
                {
                    // Runs only for orders and inquiries.
                    Controller.ProcessController.CalculateAndUpdateBaseProcessValuesByChangedConnectedPositions(this);
                }
            }
        }

        private void CheckWorkingDays(List<WorkingDay> wds)
        {
            if (wds.GroupBy(wd => new { Date = wd.Date, EndDate = wd.EndDate, PosHc = wd.PositionHashcode }).Any(g => g.Count() > 1))
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Stamps each tracking identifier with this process as owner, stores and updates the list,
        /// deletes the removed ones and clears the removal list. It is public so it can be called
        /// without a full Update.
        /// </summary>
        public void StoreAndUpdateTrackingIdentifier()
        {
            foreach (var trackingIdentifier in TrackingIdentifiers)
            {
                trackingIdentifier.OwnerHashcode = Hashcode;
                trackingIdentifier.OwnerType = Models.Enum.OwnerType.Process;
            }

            StoringHelper.StoreStorables(TrackingIdentifiers);
            StoringHelper.UpdateStorables(TrackingIdentifiers);
            StoringHelper.DeleteStorables(RemovedTrackingIdentifiers);
            RemovedTrackingIdentifiers.Clear();
        }

        /// <summary>
        /// Documents loaded from a document reference keep their existing owner. All other
        /// documents are reassigned to this process before storing.
        /// </summary>
        public void UpdateDocuments()
        {
            foreach (var document in Documents)
            {
                if (!document.IsLoadedFromDocumentReference)
                {
                    // A stored document with an empty owner is flagged HasChanged, so storing
                    // writes the new owner. Without the flag, a document stored with no owner
                    // could keep its empty owner in storage.
                    if (string.IsNullOrEmpty(document.OwnerHashcode) && document.IsStored)
                    { document.HasChanged = true; }

                    document.OwnerHashcode = Hashcode;
                    document.OwnerType = Models.Enum.OwnerType.Process;
                }
            }

            StoringProcessor.HandleStorable(Documents);
            StoringProcessor.HandleStorable(Documents);

            // Set deleted
            RemovedDocuments.ForEach(d =>
            {
                // Removed documents are flagged IsDeleted and stored, which is the same
                // soft-delete pattern as notices and timetable entries.
                d.IsDeleted = true;
            });
            StoringProcessor.HandleStorable(RemovedDocuments);
            RemovedDocuments.Clear();
        }

        /// <summary>
        /// Queues a stored procedure that writes ReceiptHashcode and LastModifiedByHashcode for
        /// this Hashcode. Exceptions are logged and rethrown with their original stack trace.
        /// </summary>
        public void UpdateReceiptDocumentHashcode()
        {
            try
            {
                // The command is queued on DataCollection.CurrentInstance.Client, while the
                // parameters are created with _dbClient.
                DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_RECEIPTHASHCODE", command =>
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@receiptHashcode", ReceiptHashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception exc)
            {
                exc.Log();
                throw;
            }
        }

        /// <summary>
        /// For each related definition object it saves the object, adds it once to the matching
        /// copies collection, adds its translations once to the matching text collection where it
        /// has any, and writes an EDIT synchronizing log. The process row is saved at the end.
        /// </summary>
        public void UpdateDefinition()
        {
            try
            {
                // Load all depending relations
                Person.IsLoaded = true;
                // These eight objects are used without null checks. A null here throws, and the
                // catch below logs it and rethrows.
                Agent.IsLoaded = true;
                ProjectManager.IsLoaded = true;
                Tax.IsLoaded = true;
                Shipping.IsLoaded = true;
                ShippingReturn.IsLoaded = true;
                Payment.IsLoaded = true;
                Terms.IsLoaded = true;

                // The getters are read into their properties before this process is saved at the
                // end of this method.
                RefreshPropertiesWithGetter();

                var SynchronizingLogDataAccessObject = new Controller.Synchronizing.SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);

                DataCollection.CurrentInstance.GenericStorableController.Save(Person);
                DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(Person);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(Person, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(Agent);
                DataCollection.CurrentInstance.ProcessAgentCopies.AddUnique(Agent);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(Agent, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(ProjectManager);
                DataCollection.CurrentInstance.ProcessProjectManagerCopies.AddUnique(ProjectManager);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(ProjectManager, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(Tax);
                DataCollection.CurrentInstance.ProcessTaxCopies.AddUnique(Tax);
                DataCollection.CurrentInstance.TaxTexts.AddUniqueRange(Tax.Translations);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(Tax, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(Shipping);
                DataCollection.CurrentInstance.ProcessShippingCopies.AddUnique(Shipping);
                DataCollection.CurrentInstance.ShippingTexts.AddUniqueRange(Shipping.Translations);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(Shipping, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(ShippingReturn);
                DataCollection.CurrentInstance.ProcessShippingReturnCopies.AddUnique(ShippingReturn);
                DataCollection.CurrentInstance.ShippingTexts.AddUniqueRange(ShippingReturn.Translations);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(ShippingReturn, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(Payment);
                DataCollection.CurrentInstance.ProcessPaymentCopies.AddUnique(Payment);
                DataCollection.CurrentInstance.PaymentTexts.AddUniqueRange(Payment.Translations);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(Payment, "EDIT");

                DataCollection.CurrentInstance.GenericStorableController.Save(Terms);
                DataCollection.CurrentInstance.ProcessTermsCopies.AddUnique(Terms);
                DataCollection.CurrentInstance.TermsTexts.AddUniqueRange(Terms.Translations);
                SynchronizingLogDataAccessObject.CreateSynchronizingLog(Terms, "EDIT");

                // The alternative invoice recipient and Person2 are optional and are handled like
                // Person only when present.
                if (AlternativeInvoiceRecipient != null)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Save(AlternativeInvoiceRecipient);
                    DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(AlternativeInvoiceRecipient);
                    SynchronizingLogDataAccessObject.CreateSynchronizingLog(AlternativeInvoiceRecipient, "EDIT");
                }

                if (Person2 != null)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Save(Person2);
                    DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(Person2);
                    SynchronizingLogDataAccessObject.CreateSynchronizingLog(Person2, "EDIT");
                }

                // Update Process Reference
                DataCollection.CurrentInstance.GenericStorableController.Save(this);
            }
            catch (Exception exc)
            {
                // Logs the exception together with this process and rethrows it, so the caller of
                // Update sees the failure.
                exc.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Recomputes the ordered quantities of the positions, then reads each computed property
        /// and writes it back through its own setter, and copies the pre-text and post-text values
        /// into flat fields.
        /// </summary>
        public void RefreshPropertiesWithGetter()
        {
            // Runs before any of the properties below are read.
            Controller.OrderConnectionController.CalculatePositionOrderedQuantity(DataCollection.CurrentInstance, this, Positions);

            // With no positions, HasPositionsPlannedRuntimeIsDifferent keeps its previous value
            // instead of becoming false.
            if (Positions.Any())
            {

                HasPositionsPlannedRuntimeIsDifferent = Positions.Any(p => p.PlannedRuntimeIsDifferent);
            }

            // Each line reads a property and assigns the result to that same property, so the
            // getter's value passes through the setter.
            ProjectPrecalculated = ProjectPrecalculated;
            ServiceHasWarrantyPositions = ServiceHasWarrantyPositions;
            EventProductionTypePrecalculated = EventProductionTypePrecalculated;

            FirstWorkingDay = FirstWorkingDay;
            LastWorkingDay = LastWorkingDay;
            WorkingDaysPrecalculated = WorkingDaysPrecalculated;
            PaidWorkingDaysPrecalculated = PaidWorkingDaysPrecalculated;

            LastPlannedInstallationDate = LastPlannedInstallationDate;

            TotalNetWeightPrecalculated = TotalNetWeightPrecalculated;
            TotalGrossWeightPrecalculated = TotalGrossWeightPrecalculated;
            TotalNetVolumePrecalculated = TotalNetVolumePrecalculated;
            TotalGrossVolumePrecalculated = TotalGrossVolumePrecalculated;
            AmountChargedDaysPrecalculated = AmountChargedDaysPrecalculated;
            AmountRollDaysPrecalculated = AmountRollDaysPrecalculated;

            SubtotalDiscountedPrecalculated = SubtotalDiscountedPrecalculated;
            SubtotalFlatRatePrecalculated = SubtotalFlatRatePrecalculated;
            SubtotalFlatRateWithoutProcessDiscountPrecalculated = SubtotalFlatRateWithoutProcessDiscountPrecalculated;
            SubtotalFlatRateFirstDayPrecalculated = SubtotalFlatRateFirstDayPrecalculated;
            SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated = SubtotalFlatRateWithoutProcessDiscountFirstDayPrecalculated;
            SubtotalNormalPrecalculated = SubtotalNormalPrecalculated;
            SubtotalNormalWithoutProcessDiscountPrecalculated = SubtotalNormalWithoutProcessDiscountPrecalculated;
            SubtotalNormalFirstDayPrecalculated = SubtotalNormalFirstDayPrecalculated;
            SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated = SubtotalNormalWithoutProcessDiscountFirstDayPrecalculated;
            TaxValuePrecalculated = TaxValuePrecalculated;
            TotalPrecalculated = TotalPrecalculated;
            SkontoPrecalculated = SkontoPrecalculated;

            HasForwardFollowUpConnection = HasForwardFollowUpConnection;
            HasBackwardFollowUpConnection = HasBackwardFollowUpConnection;
            TotalInvoicedGrossPrecalculated = TotalInvoicedGrossPrecalculated;
            TotalInvoicedNetPrecalculated = TotalInvoicedNetPrecalculated;
            TotalPurchasingPriceNormalizedNetPrecalculated = TotalPurchasingPriceNormalizedNetPrecalculated;
            CalculatedTotalPurchasingPriceNormalizedNetPrecalculated = CalculatedTotalPurchasingPriceNormalizedNetPrecalculated;
            TotalExpendituresSumNetPrecalculated = TotalExpendituresSumNetPrecalculated;
            TotalPersonnelCostsNetPrecalculated = TotalPersonnelCostsNetPrecalculated;
            CalculatedTotalContributionMarginPrecalculated = CalculatedTotalContributionMarginPrecalculated;
            CalculatedTotalContributionMarginPrecalculatedFactor = CalculatedTotalContributionMarginPrecalculatedFactor;
            TotalContributionMarginPrecalculated = TotalContributionMarginPrecalculated;
            TotalContributionMarginPrecalculatedFactor = TotalContributionMarginPrecalculatedFactor;

            DispositionProgress = DispositionProgress;

            PaidClaims = PaidClaims;

            // PreText
            PreTextText = PreText?.Text;
            // When PreText is null, both PreTextText and PreTextDocument become null; PostText is
            // handled the same way.
            PreTextDocument = PreText?.TextFormatted;

            PostTextText = PostText?.Text;
            PostTextDocument = PostText?.TextFormatted;
        }

        /// <summary>
        /// Recomputes FullyDelivered and FullyBilled from the root-process checks and then saves
        /// the whole process. Exceptions are logged and rethrown.
        /// </summary>
        public void UpdateValidationStatus()
        {
            try
            {
                FullyDelivered = Controller.ProcessController.CheckRootProcessFullyDelivered(DataCollection.CurrentInstance, this);
                FullyBilled = Controller.ProcessController.CheckRootProcessFullyBilled(DataCollection.CurrentInstance, this);

                // Update Process Reference
                DataCollection.CurrentInstance.GenericStorableController.Save(this);
            }
            catch (Exception exc)
            {
                exc.Log(this);
                throw;
            }
        }

        public void UpdateIdentifier()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_IDENTIFIER", command =>
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@identifier", Identifier));
                    command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@user", DataCollection.CurrentInstance.Configuration.User));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception exc)
            {
                exc.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Queues a stored procedure with the status, the packed and checked dates and users, and
        /// the last modifier.
        /// </summary>
        public void UpdateStatus()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_STATUS", command =>
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    // A null ProcessStatus is written as 0.
                    command.Parameters.Add(_dbClient.CreateParameter("@processStatus", ProcessStatus != null ? ProcessStatus.NumericValue : 0));

                    command.Parameters.Add(_dbClient.CreateParameter("@packedDate", PackedAtDate));
                    command.Parameters.Add(_dbClient.CreateParameter("@packedByHashcode", PackedByHashcode));

                    command.Parameters.Add(_dbClient.CreateParameter("@checkedDate", CheckedAtDate));
                    command.Parameters.Add(_dbClient.CreateParameter("@checkedByHashcode", CheckedByHashcode));

                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                });
            }
            catch (Exception exc)
            {
                exc.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Queues a stored procedure that writes only IsArchived and LastModifiedByHashcode for
        /// this Hashcode. Exceptions are logged and rethrown.
        /// </summary>
        public void UpdateIsArchived()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_ISARCHIVED", command =>
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@isArchived", IsArchived));

                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.ExecuteNonQuery();
                });
            }
            catch (Exception exc)
            {
                exc.Log(this);
                throw;
            }
        }
    }
}
