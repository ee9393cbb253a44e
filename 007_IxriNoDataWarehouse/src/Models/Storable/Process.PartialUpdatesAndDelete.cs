/*
 * Persists individual fields of a process, cascades its deletion to dependent records, and
 * supplies display values for lists and exports. Each partial update hands _dbClient a
 * stored-procedure name and a delegate. The delegate binds Hashcode, the changed field or fields,
 * and LastModifiedByHashcode, then executes the command. The in-memory property must therefore be
 * set before the matching Update or Set method is called. Deletion works through linked documents,
 * addresses, collections, time trackings and presets. Display properties look up people through
 * DataCollection.CurrentInstance on every read and hold no cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Prozess
    /// </summary>
    public partial class Process : StorableBase, IProcessTemplateList
    {
        /// <summary>
        /// Updatet das Hintergrund-Flag ob zum Vorgang ein Transportvorgang existiert
        /// </summary>
        public void UpdateHasTransportProcess()
        {
            // Any exception thrown while queuing is logged with this process as context and then
            // rethrown, so the caller still sees the failure. The other update methods use the
            // same pattern.
            try
            {
                // Only the current value of HasTransportProcess is sent, keyed by Hashcode, so the
                // other columns of the process are not touched by this call.
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_HASTRANSPORTPROCESS", delegate (System.Data.IDbCommand command)
              {
                  command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                  command.Parameters.Add(_dbClient.CreateParameter("@hasTransportProcess", HasTransportProcess));
                  command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                  command.ExecuteNonQuery();
              });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Updatet das Hintergrund-Flag ob die Packliste für den Vorgang gedruckt wurde
        /// </summary>
        public void UpdatePacklistPrinted()
        {
            try
            {
                // Sends the current PacklistPrinted value for this process; the caller sets the
                // property first.
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_PACKLISTPRINTED", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@packlistPrinted", PacklistPrinted));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Updates the GoogleCalendarItemId
        /// </summary>
        public void UpdateGoogleCalendarId()
        {
            try
            {
                // The property GoogleCalendarItemId is bound to the procedure parameter
                // @googleCalendarId.
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_GOOGLE_CALENDAR_ID", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@googleCalendarId", GoogleCalendarItemId));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Updates the ExchangeCalendarAppointmentId
        /// </summary>
        public void UpdateExchangeCalendarAppointmentId()
        {
            try
            {
                // Stores the current ExchangeCalendarAppointmentId for this process together with
                // the last modifier.
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_EXCHANGE_CALENDAR_APPOINTMENT_ID", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@exchangeCalendarAppointmentId", ExchangeCalendarAppointmentId));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Updated die Kommentare für den Vorgang
        /// </summary>
        public void UpdateComments()
        {
            try
            {
                // All three comment fields are sent together. Changing only Comment therefore also
                // rewrites Comment2 and Comment3 with whatever values they hold in memory.
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_COMMENTS", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@comment", Comment));
                    command.Parameters.Add(_dbClient.CreateParameter("@comment2", Comment2));
                    command.Parameters.Add(_dbClient.CreateParameter("@comment3", Comment3));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Marks the process as released for the FA export.
        /// </summary>
        public void SetReleasedForFAExport()
        {
            try
            {
                // No flag value is passed, only the process and the modifier. The stored procedure
                // determines the stored state, so this method cannot clear the release.
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_SET_RELEASED_FOR_FA_EXPORT", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Updatet den ProcessType des Process
        /// </summary>
        public void UpdateProcessType()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_PROCESS_TYPE", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    // A null ProcessType is sent as 0. For example, a process without a type is
                    // stored with process type 0 rather than NULL.
                    command.Parameters.Add(_dbClient.CreateParameter("@processType", ProcessType != null ? ProcessType.NumericValue : 0));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Setzt das Hintergrund-Flag IsExported und aktualisiert ggf. die Positionen vom Typ Lieferartikel
        /// </summary>
        public void SetIsExported()
        {
            try
            {
                // Records whether any supply-article position exists, so that the second stored
                // procedure is queued only when it has rows to update.
                bool hasSupplyArticlePosition = false;

                foreach (Position p in Positions)
                {
                    if (p.PositionType == PositionType.SupplyArticle)
                    {
                        // Mirrors the export flag onto the position in memory. With IsExported
                        // true, every supply-article position gets IsFullyOrdered true; with
                        // false, they all get false.
                        p.IsFullyOrdered = IsExported;
                        hasSupplyArticlePosition = true;
                    }
                }

                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_ISEXPORTED", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    // The boolean is converted to 1 or 0 for the procedure parameter.
                    command.Parameters.Add(_dbClient.CreateParameter("@isExported", Convert.ToInt32(IsExported)));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastExportedDate", LastExportedDate));
                    // If no exporting user is set, LastExportedBy is null and null is passed as
                    // the hashcode.
                    command.Parameters.Add(_dbClient.CreateParameter("@lastExportedByHashcode", LastExportedBy?.Hashcode));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastExportedVia", LastExportedVia));
                    command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });

                if (hasSupplyArticlePosition)
                {
                    // Updates the positions of this process on the database side with the same 1
                    // or 0 value that was applied to the in-memory supply-article positions.
                    _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_UPDATE_POSITIONS_ISEXPORTED", delegate (System.Data.IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@isExported", Convert.ToInt32(IsExported)));
                        command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                        command.ExecuteNonQuery();
                    });
                }


                // After both commands are queued, an EDIT synchronizing log entry is written for
                // this process.
                SynchronizingLogDataAccessObject synchronizingLogDataAccess = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                synchronizingLogDataAccess.CreateSynchronizingLog(this, "EDIT");
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        

        /// <summary>
        /// Process löschen
        /// </summary>
        public void Delete()
        {
            // The change timestamp is taken from the database server time fetched through
            // _dbClient, not from the local clock.
            Changed = SynchronizingLogDataAccessObject.GetServerTime(_dbClient);

            // Each linked business document is deleted first, but only if it is present.
            if (ConfirmationOfDelivery != null)
            {
                ConfirmationOfDelivery.Delete();
            }
            if (Offer != null)
            {
                Offer.Delete();
            }
            if (OrderConfirmation != null)
            {
                OrderConfirmation.Delete();
            }
            if (ReceiptDocument != null)
            {
                ReceiptDocument.Delete();
            }

            // The process definition is removed by stored procedure. Then the relation of each of
            // the four alternate addresses is removed; DeleteAlternateAddress skips any address
            // that is null.
            DeleteDefinition();
            DeleteAlternateAddress(AlternateShippingAddress, AlternateAddressType.DeliveryAddress);
            DeleteAlternateAddress(AlternateReturnShippingAddress, AlternateAddressType.ReturnDeliveryAddress);
            DeleteAlternateAddress(LoadingAddress, AlternateAddressType.LoadingAddress);
            DeleteAlternateAddress(UnloadingAddress, AlternateAddressType.UnloadingAddress);

            // Null entries and documents of type DirectoryDocument are excluded, so directory
            // documents survive the deletion of the process.
            StoringHelper.DeleteStorables(Documents.Where(d => { return d != null && d.DocumentType != DocumentType.DirectoryDocument; }));
            StoringHelper.DeleteStorables(Images);

            // Notices are not passed to DeleteStorables. Each one is flagged IsDeleted and handed
            // to StoringProcessor, which persists the flag. Timetable entries below are handled
            // the same way.
            Notices.ForEach(n => { n.IsDeleted = true; });
            StoringProcessor.HandleStorable<Notice>(Notices);

            StoringHelper.DeleteStorables(Positions);
            
            Timetable.ForEach(t => { t.IsDeleted = true; });
            StoringProcessor.HandleStorable<TimetableEntry>(Timetable);

            StoringHelper.DeleteStorables(ProcessPayments);

            StoringHelper.DeleteStorables(TrackingIdentifiers);

            // Time trackings are cleaned up only for absence processes whose absence type is
            // Vacation or Disease. Other absence types keep their time trackings.
            if(ProcessType == ProcessType.AbsenceProcess)
            {
                if(AbsenceProcessType == AbsenceProcessType.Vacation ||
                   AbsenceProcessType == AbsenceProcessType.Disease)
                {
                    // ToList materializes the matches first, so Remove on TimeTrackings inside the
                    // loop does not change the sequence being enumerated.
                    DataCollection.CurrentInstance.TimeTrackings.Where(tt => tt.Process == this).ToList().ForEach(t =>
                    {
                        t.IsDeleted = true;

                        DataCollection.CurrentInstance.TimeTrackings.Remove(t);

                        // For each removed time tracking, a deletion history entry is recorded
                        // before the deleted state is stored.
                        HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.TimeTracking, t);
                        
                        StoringProcessor.HandleStorable(t);
                    });
                }
            }

            // Presets are loaded for every process type through a text filter. Single quotes in
            // Hashcode are doubled, so ab'c becomes ProcessHashcode='ab''c'. Each preset found is
            // flagged deleted and stored.
            DataCollection.CurrentInstance.GenericStorableController.LoadAll<TimeTrackingPreset>(null, null, "ProcessHashcode='" + Hashcode?.Replace("'", "''") + "'").ForEach(ttp =>
            {
                ttp.IsDeleted = true;
                
                StoringProcessor.HandleStorable(ttp);

            });
        }

        /// <summary>
        /// Queues the procedure that removes the process definition by Hashcode. In this code it is
        /// called only from Delete.
        /// </summary>
        private void DeleteDefinition()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_DELETE_DEFINITION", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Zeigt Zuletzt geändert an (im lokalen Format)
        /// </summary>
        public string DateChangedColumn
        {
            get
            {
                // Formats Changed with the configured short date format, for display in a column.
                return Changed.ToString(Configuration.DateFormat.ShortDateFormat);
            }
        }

        /// <summary>
        /// Name des Erstellers
        /// </summary>
        public string CreatedByName
        {
            get
            {
                // The person is looked up on every read. The result is null when no person matches
                // CreatedByHashcode.
                var createdBy = DataCollection.CurrentInstance.GetPerson(CreatedByHashcode);

                return createdBy?.FirstnameLastname;
            }
        }

        /// <summary>
        /// Zeigt das Kürzel des Erstellers an.
        /// </summary>
        public string CreatedByNameShortcut
        {
            get
            {
                // Returns the creator's short name, or null when no person matches
                // CreatedByHashcode.
                var createdBy = DataCollection.CurrentInstance.GetPerson(CreatedByHashcode);

                return createdBy?.NameShortcut;
            }
        }


        /// <summary>
        /// Zeigt das Erstellungsdatum an (im lokalen Format)
        /// </summary>
        public string CreatedAt
        {
            get
            {
                // Starts with an empty string, so a missing creation date shows as blank instead
                // of a formatted date.
                string createdAt = "";

                if (Created != null)
                {
                    createdAt = Created.ToString(Configuration.DateFormat.ShortDateFormat);
                }

                return createdAt;
            }
        }

        /// <summary>
        /// Name der Person, die zuletzt geändert hat
        /// </summary>
        public string LastModifiedByName
        {
            get
            {
                // Looks up the last modifier on every read; returns null when no person matches.
                var changedBy = DataCollection.CurrentInstance.GetPerson(LastModifiedByHashcode);

                return changedBy?.FirstnameLastname;
            }
        }
        /// <summary>
        /// Letzte Änderung von
        /// </summary>
        public PersonUser LastModifiedBy
        {
            get
            {
                // Resolves the user record rather than the person, through GetPersonUser with the
                // same hashcode.
                return DataCollection.CurrentInstance.GetPersonUser(LastModifiedByHashcode);
            }
        }
        /// <summary>
        /// Erstellt von
        /// </summary>
        public PersonUser CreatedBy
        {
            get
            {
                // Returns the creator's user record, resolved on every read from
                // CreatedByHashcode.
                return DataCollection.CurrentInstance.GetPersonUser(CreatedByHashcode);
            }
        }
        /// <summary>
        /// Flag ob die WorkingDays eines Dokumentes überhaupt von Interesse sind. 
        /// </summary>
        public bool CanHaveWorkingDays
        {
            get
            {
                // True only for charter, rental, installation, manufacturing and inventory
                // processes. For example, an absence process returns false.
                return ProcessType.In(ProcessType.CharterProcess, ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess, ProcessType.InventoryProcess);
            }
        }

        /// <summary>
        /// Speicher Alternative Versandadresse
        /// </summary>
        public void StoreAlternateAddress(Person alternateShippingAddress, AlternateAddressType addressType)
        {
            try
            {
                // A null address is ignored, so no relation and no synchronizing log entry are
                // created for it.
                if (alternateShippingAddress != null)
                {
                    // The address person is stored and marked loaded and stored before the
                    // relation is queued, so the relation can point to an existing record. It is
                    // then added to the current data collection when one exists.
                    StoringProcessor.HandleStorable(alternateShippingAddress);
                    alternateShippingAddress.IsLoaded = true;
                    alternateShippingAddress.IsStored = true;

                    if (DataCollection.CurrentInstance != null)
                    {
                        DataCollection.CurrentInstance.AddPersonToCollection(alternateShippingAddress, alternateShippingAddress.PersonType);
                    }

                    _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_CREATE_ALTERNATE_ADDRESS_RELATION", delegate (System.Data.IDbCommand command)
                    {
                        // Every relation gets a fresh GUID in "N" format, which is 32 hex digits
                        // without hyphens. Storing the same address twice therefore creates two
                        // distinct relation hashcodes.
                        command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
                        command.Parameters.Add(_dbClient.CreateParameter("@processHashcode", Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@addressHashcode", alternateShippingAddress.Hashcode));
                        // The parameter is named @isReturnAddress, but it carries the integer
                        // value of the address type enum, not just a yes/no flag.
                        command.Parameters.Add(_dbClient.CreateParameter("@isReturnAddress", Convert.ToInt32(addressType)));
                        command.Parameters.Add(_dbClient.CreateParameter("@createdByHashcode", CreatedByHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                        command.ExecuteNonQuery();

                        // The NEW synchronizing log entry for the address is written inside the
                        // delegate, after ExecuteNonQuery has returned.
                        SynchronizingLogDataAccessObject synchronizingLogDataAccess = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                        synchronizingLogDataAccess.CreateSynchronizingLog(alternateShippingAddress, "NEW");
                    });

                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Removes only the relation, matched by process hashcode, address hashcode and address
        /// type. The address person record itself is not deleted here. A DELETE log entry for the
        /// address follows the command.
        /// </summary>
        public void DeleteAlternateAddress(Person alternateShippingAddress, AlternateAddressType addressType)
        {
            try
            {
                if (alternateShippingAddress != null)
                {
                    _dbClient.QueueDbStoredProcCommand("PUBLIC_PROCESS_DELETE_ALTERNATE_ADDRESS_RELATION", delegate (System.Data.IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@processHashcode", Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@addressHashcode", alternateShippingAddress.Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@isReturnAddress", Convert.ToInt32(addressType)));
                        command.ExecuteNonQuery();

                        SynchronizingLogDataAccessObject synchronizingLogDataAccess = new SynchronizingLogDataAccessObject(DataCollection.CurrentInstance);
                        synchronizingLogDataAccess.CreateSynchronizingLog(alternateShippingAddress, "DELETE");
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Erzeugt / Löscht veränderte alternative Adressen
        /// </summary>
        private void UpdateAlternateAddress()
        {
            // Addresses that were replaced or cleared have their old relations removed first.
            if (RemovedAlternateShippingAddress != null)
            {
                DeleteAlternateAddress(RemovedAlternateShippingAddress, AlternateAddressType.DeliveryAddress);
            }
            if (RemovedAlternateReturnShippingAddress != null)
            {
                DeleteAlternateAddress(RemovedAlternateReturnShippingAddress, AlternateAddressType.ReturnDeliveryAddress);
            }
            // A current address first has its relation deleted and then stored again. This keeps a
            // single relation per address and type, with a new relation hashcode each time.
            // Loading and unloading addresses are not handled in this method.
            if (AlternateShippingAddress != null)
            {
                DeleteAlternateAddress(AlternateShippingAddress, AlternateAddressType.DeliveryAddress);
                StoreAlternateAddress(AlternateShippingAddress, AlternateAddressType.DeliveryAddress);
            }
            if (AlternateReturnShippingAddress != null)
            {
                DeleteAlternateAddress(AlternateReturnShippingAddress, AlternateAddressType.ReturnDeliveryAddress);
                StoreAlternateAddress(AlternateReturnShippingAddress, AlternateAddressType.ReturnDeliveryAddress);
            }
        }

        /// <summary>
        /// Ordnet Reminder für Abwesenheitsvorgänge neu zu
        /// </summary>
        private void StoreReminders()
        {
            var dataCollection = DataCollection.CurrentInstance;
            
            if (!IsStored)
            {
                if (ProcessVariation == ProcessVariation.Order)
                {
                    var ownerView = OrderConfirmation;
                }
            }

            // Reminders are reassigned only for absence processes that have a person and both a
            // first and a last working day.
            if (Person != null && ProcessType == ProcessType.AbsenceProcess)
            {
                if (FirstWorkingDay.HasValue && LastWorkingDay != null)
                {
                    // The person is resolved through the SourceHashcode of the process's person,
                    // not through its own hashcode.
                    Person person = dataCollection.GetPerson(this.Person.SourceHashcode);

                    if (person != null)
                    {
                        // Finds the user account whose SynchronizedWith points to that person.
                        PersonUser personUser = dataCollection.PersonUser.FirstOrDefault(p => p.SynchronizedWith != null && p.SynchronizedWith.Hashcode == person.Hashcode);
                     
                        // Passes that user as a one-element list, together with the first and last
                        // working day as the absence range for reassignment.
                        AgentsHierarchyController.ReassignReminders(dataCollection, personUser.SingleObjectToList(), FirstWorkingDay.Value, LastWorkingDay.Value);
                    }
                }
            }
        }

        public string ExportName
        {
            get
            {
                // Returns the translation for the key "Process" from the configured translation
                // collection.
                return Configuration.TranslationCollection.GetTranslation("Process");
            }
        }
    }
}
