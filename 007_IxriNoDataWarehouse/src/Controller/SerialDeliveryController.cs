/*
 * Tracks the delivery, billing, offer and reservation state of each serial number. It does this by
 * recording SerialDeliveryStatusHelper entries and mirroring them into flags and counters on
 * Serial. The Can* checks read those flags, or replay stored helpers for one root process.
 * DeliverSerial, BillSerial, CheckPositionForChangedSerials and FilterSelectedSerialsInPositions
 * create helpers, add them to the DataCollection's helper list, queue or hand them to storage,
 * save the serial and write a history entry. UpdateSerialStats rebuilds the flags and counts from
 * the whole helper history, and UpdateSerialsPrecalculated refreshes the cached serial strings on
 * positions after their lists change.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;



namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Stateless set of static operations; every method works only on the objects passed in and the
    /// DataCollection queues.
    /// </summary>
    public class SerialDeliveryController
    {
        /// <summary>
        /// The result depends solely on the serial's IsDelivered flag, so it reflects whatever
        /// DeliverSerial, FilterSelectedSerialsInPositions or UpdateSerialStats last wrote.
        /// </summary>
        public static bool CanDeliverSerial(Database client, Serial serial)
        {
            return !serial.IsDelivered;
        }

        /// <summary>
        /// Like CanDeliverSerial, this reads only the in-memory IsBilled flag and loads nothing.
        /// </summary>
        public static bool CanBillSerial(Database client, Serial serial)
        {
            return !serial.IsBilled;
        }

        /// <summary>
        /// Both serials must be neither delivered nor billed; for example, an old serial that is
        /// already delivered makes this false whatever state the new serial is in.
        /// </summary>
        public static bool CanReplaceSerialInProcesses(Database client, Serial oldSerial, Serial newSerial)
        {
            bool old1 = CanDeliverSerial(client, oldSerial);
            bool old2 = CanBillSerial(client, oldSerial);
            bool new1 = CanDeliverSerial(client, newSerial);
            bool new2 = CanBillSerial(client, newSerial);

            return old1 && old2 && new1 && new2;
        }

        /// <summary>
        /// A null process always allows removal. Otherwise every stored helper of the serial that
        /// belongs to the same root process is replayed, and removal is allowed only if the last
        /// state is neither delivered nor billed.
        /// </summary>
        public static bool CanRemoveSerial(Database client, Serial serial, Process process)
        {
            bool canRemove = true;

            if (process != null)
            {
                // Process HashCode
                var helper = SerialDeliveryStatusHelper.LoadHelperForSerial(Configuration.Instance, client, serial);

                // Sorting by Created matters because a later Returned or Credited cancels an
                // earlier Delivered or Billed. For example, Delivered, Returned, Billed ends with
                // delivered false and billed true, so the serial cannot be removed.
                var filteredHelperList = helper.Where(h => h.RootProcessHashcode == process.RootProcessHashcode).OrderBy(sdsh => sdsh.Created).ToList();

                bool delivered = false;
                bool billed = false;
                // Offered and Reserved helpers match none of the four checks and do not affect the
                // outcome.
                foreach (var h in filteredHelperList)
                {
                    if (h.Status == SerialDeliveryStatusHelper.ActionType.Delivered) { delivered = true; }
                    if (h.Status == SerialDeliveryStatusHelper.ActionType.Returned) { delivered = false; }
                    if (h.Status == SerialDeliveryStatusHelper.ActionType.Billed) { billed = true; }
                    if (h.Status == SerialDeliveryStatusHelper.ActionType.Credited) { billed = false; }
                }

                canRemove = !delivered && !billed;
            }

            return canRemove;
        }

        /// <summary>
        /// Records a Delivered helper for the serial on this position, marks the serial delivered,
        /// and queues both the helper and the serial for storing.
        /// </summary>
        public static void DeliverSerial(DataCollection dataCollection, Position position, Serial serial)
        {
            // 1a. SerialDeliveryStatusHelper erzeugen
            SerialDeliveryStatusHelper sdsh = new()
            {
                IsStored = false,
                IsLoaded = true,
                Serial = serial,
                Position = position,
                ProcessHashcode = position.ProcessHashcode,
                ArticleHashcode = serial.Summary?.Hashcode,
                Status = SerialDeliveryStatusHelper.ActionType.Delivered
            };

            // 1b. SerialDeliveryStatusHelper zur Liste der Helper hinzufügen
            dataCollection.SerialDeliveryStatusHelpers.Add(sdsh);


            // 2. Serial aktualisieren und zur Liste der zu speichernden Objekte hinzufügen
            sdsh.Serial.IsDelivered = true;
            // The serial is saved after IsDelivered is set, so the stored record carries the new
            // flag.
            dataCollection.GenericStorableController.Save(sdsh.Serial);

            // 3. SerialDeliveryStatusHelper zur Liste der zu speichernden Objekte hinzufügen.

            dataCollection.Storables.Enqueue(sdsh);

            // 4. History-Eintrag hinzufügen
            HistoryHandlerController.CreateHistoryAdded(dataCollection, HistoryParticipatorType.Serial, serial, HistoryParticipatorType.Process, position.Process);
        }

        /// <summary>
        /// Mirrors DeliverSerial with status Billed and the IsBilled flag; here the helper is
        /// enqueued before the serial is saved.
        /// </summary>
        public static void BillSerial(DataCollection dataCollection, Position position, Serial serial)
        {
            // 1a. SerialDeliveryStatusHelper erzeugen
            SerialDeliveryStatusHelper sdsh = new()
            {
                IsStored = false,
                IsLoaded = true,
                Serial = serial,
                Position = position,
                ProcessHashcode = position.ProcessHashcode,
                ArticleHashcode = serial.Summary?.Hashcode,
                Status = SerialDeliveryStatusHelper.ActionType.Billed
            };

            // 1b. SerialDeliveryStatusHelper zur Liste der Helper hinzufügen
            dataCollection.SerialDeliveryStatusHelpers.Add(sdsh);

            // 2. SerialDeliveryStatusHelper zur Liste der zu speichernden Objekte hinzufügen.
            dataCollection.Storables.Enqueue(sdsh);

            // 3. Serial aktualisieren und zur Liste der zu speichernden Objekte hinzufügen
            sdsh.Serial.IsBilled = true;
            // Saved after IsBilled is set, so the persisted serial matches the helper just queued.
            dataCollection.GenericStorableController.Save(sdsh.Serial);

            // 4. History-Eintrag hinzufügen
            HistoryHandlerController.CreateHistoryAdded(dataCollection, HistoryParticipatorType.Serial, serial, HistoryParticipatorType.Process, position.Process);
        }

        /// <summary>
        /// Only positions whose article summary type is SELLING or CONSUMABLE are handled, and only
        /// in Offer or Confirmation processes. For each serial of the position's article that has
        /// no stored helper for this position yet, it creates one Offered or Reserved helper and
        /// raises the matching counter on the serial.
        /// </summary>
        public static void CheckPositionForChangedSerials(DataCollection dataCollection, Position position)
        {
            if (position.ArticleSummary != null)
            {
                if (position.ArticleSummary.ArticleType.Value == "SELLING" || position.ArticleSummary.ArticleType.Value == "CONSUMABLE")
                {
                    // Prüfe, wann die SN das letzte mal in dieser Position verwendet worden sind.
                    List<SerialDeliveryStatusHelper> sdshListByPosition = SerialDeliveryStatusHelper.LoadHelperForSourcePositions(dataCollection.Configuration,
                        dataCollection.Client, new List<Position> { position });

                    // This is the position's live list, so serials assigned earlier through
                    // AssignSerialToPosition are included.
                    List<Serial> serials = position.Serials;

                    // Holds just the position's own summary, so the outer loop runs exactly once.
                    List<ArticleSummary> workingSummaryList = new()
                    {
                        position.ArticleSummary
                    };

                    foreach (ArticleSummary summary in workingSummaryList)
                    {
                        // ToList snapshots the matches before the loop body runs. Serials with a
                        // null Summary never match the summary hash.
                        foreach (Serial serial in serials.Where(s => s.Summary?.Hashcode == summary.Hashcode).ToList())
                        {
                            // Der Helper Typ (reserved/offer) gilt nur beim ersten Helfer, danach ist es DENIED.
                            // Prüfen ob zu dieser SN bereits ein Helfer existiert = mit SN1 Helper == 0; Mit SN2 Helper 1 mit SN1 0
                            if (!sdshListByPosition.Any(helper => helper.ArticleHashcode == summary.Hashcode && helper.Serial?.Hashcode == serial.Hashcode)
                                && position.Process.ProcessVariation.In(ProcessVariation.Offer, ProcessVariation.Confirmation))
                            {
                                // ArticleHashcode comes from the summary being iterated, which
                                // equals the serial's own summary hash because of the filter
                                // above.
                                SerialDeliveryStatusHelper sdsh = new()
                                {
                                    IsStored = false,
                                    IsLoaded = true,
                                    Serial = serial,
                                    Position = position,
                                    ProcessHashcode = position.ProcessHashcode,
                                    ArticleHashcode = summary.Hashcode
                                };

                                dataCollection.SerialDeliveryStatusHelpers.Add(sdsh);

                                // assign status
                                if (position.Process.ProcessVariation == ProcessVariation.Offer)
                                {
                                    // OfferedQuantity goes up by one per new helper;
                                    // UpdateSerialStats later sets this counter to the number of
                                    // stored Offered helpers.
                                    sdsh.Status = SerialDeliveryStatusHelper.ActionType.Offered;
                                    sdsh.Serial.OfferedQuantity += 1; // increase serial
                                    dataCollection.Storables.Enqueue(sdsh);
                                    dataCollection.GenericStorableController.Save(sdsh.Serial);

                                    HistoryHandlerController.CreateHistoryAdded(dataCollection, HistoryParticipatorType.Serial, serial, HistoryParticipatorType.Process, position.Process);
                                }
                                else if (position.Process.ProcessVariation == ProcessVariation.Confirmation)
                                {
                                    // Same as the Offer branch, but for confirmations: status
                                    // Reserved and ReservedQuantity.
                                    sdsh.Status = SerialDeliveryStatusHelper.ActionType.Reserved;
                                    sdsh.Serial.ReservedQuantity += 1; // increase serial
                                    dataCollection.Storables.Enqueue(sdsh);
                                    dataCollection.GenericStorableController.Save(sdsh.Serial);

                                    HistoryHandlerController.CreateHistoryAdded(dataCollection, HistoryParticipatorType.Serial, serial, HistoryParticipatorType.Process, position.Process);
                                }
                            }

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Adds the serial only if the position lacks it. No helper, history entry or HasChanged
        /// flag is produced here.
        /// </summary>
        public static void AssignSerialToPosition(DataCollection dataCollection, Position position, Serial serial)
        {
            if (!position.Serials.Contains(serial))
            {
                position.Serials.Add(serial);
            }
        }

        /// <summary>
        /// Finds the first position holding each serial and swaps them between those positions. If
        /// either serial is not found, nothing changes.
        /// </summary>
        public static void SwitchSerialsInProcess(Process process, Serial oldSerial, Serial newSerial)
        {
            Position? oldPosition = process.Positions.FirstOrDefault(pos => pos.Serials.Contains(oldSerial));
            Position? newPosition = process.Positions.FirstOrDefault(pos => pos.Serials.Contains(newSerial));

            // When both serials sit in the same position, the list keeps the same members: [A,B]
            // becomes [B,B] and then [B,A].
            if (oldPosition != null && newPosition != null)
            {
                oldPosition.Serials.Remove(oldSerial);
                oldPosition.Serials.Add(newSerial);

                newPosition.Serials.Remove(newSerial);
                newPosition.Serials.Add(oldSerial);
            }
        }

        /// <summary>
        /// Rebuilds each helper position's serial list from the selected serial selectors and
        /// records a helper of the given action type for every selected serial. Where possible, it
        /// also copies selections back into the source process's matching position. Finally it
        /// refreshes the cached serial strings and hands the source process to storage.
        /// </summary>
        public static void FilterSelectedSerialsInPositions(DataCollection dataCollection, Process targetProcess, List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelperList, SerialDeliveryStatusHelper.ActionType type)
        {
            Process? sourceProcess = null;
            // A process whose SourceProcessHashcode equals its own hash has no separate source, so
            // sourceProcess stays null and no write-back happens.
            if (targetProcess.SourceProcessHashcode != targetProcess.Hashcode)
            {
                sourceProcess = dataCollection.Processes[targetProcess.SourceProcessHashcode];
            }

            foreach (ArticleDeliveryStatusHelper helper in articleDeliveryStatusHelperList)
            {
                Position targetPosition = helper.Position;
                // The list is cleared even if no selector turns out selected, leaving that
                // position with no serials.
                targetPosition.Serials.Clear();


                if (helper.WarehouseStoragePlaceArticles != null)
                {
                    foreach (WarehouseStoragePlaceArticle wspa in helper.WarehouseStoragePlaceArticles)
                    {
                        if (wspa.SerialSelectors != null)
                        {
                            foreach (SelectionHelper<Serial> ss in wspa.SerialSelectors)
                            {
                                Serial? serial = ss.Content;
                                if (serial != null && ss.IsSelected)
                                {
                                    // AddUnique keeps the summary's list and the position's list
                                    // free of duplicates when the same serial is selected in
                                    // several storage places.
                                    serial.Summary.Serials.AddUnique(serial);
                                    targetPosition.Serials.AddUnique(serial);
                                    targetPosition.HasChanged = true;

                                    // Only update position in sourceProcess if it's not a preselected article and source process is available
                                    if (!ss.IsPreselected && sourceProcess is not null)
                                    {
                                        // The matching source position is found through the target
                                        // position's SourcePositionHashcode.
                                        Position? sourcePosition = sourceProcess.Positions[targetPosition.SourcePositionHashcode];

                                        if (sourcePosition is not null)
                                        {
                                            sourcePosition.Serials.AddUnique(serial);
                                            sourcePosition.HasChanged = true;
                                            sourceProcess.HasChanged = true;
                                        }
                                        else
                                        {
                                            // A missing source position is logged only for
                                            // delivery notes; other process variations skip it
                                            // silently.
                                            if (targetProcess.ProcessVariation == ProcessVariation.DeliveryNote)
                                            {
                                                ExceptionLog.Log($"SourcePosition: Seriennummer wurde nicht in den Auftrag " +
                                                    $"zurückgeschrieben in Lieferschein {targetProcess.Identification}", dataCollection.Configuration.LogPath);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same logging rule for the case where no write-back is
                                        // attempted at all.
                                        if (targetProcess.ProcessVariation == ProcessVariation.DeliveryNote)
                                        {
                                            ExceptionLog.Log($"SourceProcess: Seriennummer wurde nicht in den Auftrag " +
                                                $"zurückgeschrieben in Lieferschein {targetProcess.Identification}", dataCollection.Configuration.LogPath);
                                        }
                                    }

                                    // RootProcessHashcode is set here, which is what
                                    // CanRemoveSerial filters on.
                                    SerialDeliveryStatusHelper sdsh = new()
                                    {
                                        IsStored = false,
                                        IsLoaded = true,
                                        Serial = serial,
                                        Position = targetPosition,
                                        ProcessHashcode = targetPosition.ProcessHashcode,
                                        ArticleHashcode = serial.Summary?.Hashcode,
                                        RootProcessHashcode = targetPosition.Process.RootProcessHashcode // For Tracing the whole process story
                                    };

                                    sdsh.Status = type;
                                    dataCollection.SerialDeliveryStatusHelpers.Add(sdsh);

                                    // Delivered and Returned toggle IsDelivered, while Billed and
                                    // Credited toggle IsBilled. Offered and Reserved leave the
                                    // flags unchanged and, unlike CheckPositionForChangedSerials,
                                    // leave the quantity counters untouched too.
                                    if (type == SerialDeliveryStatusHelper.ActionType.Delivered)
                                    {
                                        serial.IsDelivered = true;
                                    }
                                    if (type == SerialDeliveryStatusHelper.ActionType.Billed)
                                    {
                                        serial.IsBilled = true;
                                    }
                                    if (type == SerialDeliveryStatusHelper.ActionType.Returned)
                                    {
                                        serial.IsDelivered = false;
                                    }
                                    if (type == SerialDeliveryStatusHelper.ActionType.Credited)
                                    {
                                        serial.IsBilled = false;
                                    }

                                    dataCollection.GenericStorableController.Save(serial);

                                    // The helper goes straight to StoringProcessor instead of the
                                    // DataCollection.Storables queue used by the other methods.
                                    StoringProcessor.HandleStorable(sdsh);

                                    HistoryHandlerController.CreateHistoryAdded(dataCollection, HistoryParticipatorType.Serial, serial, HistoryParticipatorType.Process, targetProcess);
                                }
                            }
                        }
                    }
                }
            }

            // Also flags every target position as changed, including positions that were only
            // cleared.
            UpdateSerialsPrecalculated(targetProcess);
            if (sourceProcess != null)
            {
                UpdateSerialsPrecalculated(sourceProcess);
            }

            // The source process, whose positions may have gained serials above, is passed to
            // StoringProcessor.
            StoringProcessor.HandleStorable(sourceProcess);

        }

        /// <summary>
        /// Updates the precalculated serial strings for all position in a given process.
        /// </summary>
        public static void UpdateSerialsPrecalculated(Process process)
        {
            // Every position is recomputed and marked changed, whether or not its serials differ.
            foreach (Position position in process.Positions)
            {
                position.SerialsPrecalculated = Serial.GetSerialsString(position.Serials);
                position.HasChanged = true;
            }
        }


        /// <summary>
        /// Recomputes the serial's flags and counters from all of its stored helpers across every
        /// process, not filtered by root process. The serial is updated in memory only and is not
        /// saved here.
        /// </summary>
        public static void UpdateSerialStats(Database client, Serial serial)
        {
            var sdshList = SerialDeliveryStatusHelper.LoadHelperForSerial(Configuration.Instance, client, serial);
            // Replay order decides the final flags, so the helpers are sorted by creation time
            // first.
            sdshList = sdshList.OrderBy(sdsh => sdsh.Created).ToList();

            // Resetting first means a serial with no helpers ends up neither delivered nor billed.
            serial.IsDelivered = false;
            serial.IsBilled = false;
            foreach (var sdsh in sdshList)
            {
                if (sdsh.Status == SerialDeliveryStatusHelper.ActionType.Delivered) { serial.IsDelivered = true; }
                if (sdsh.Status == SerialDeliveryStatusHelper.ActionType.Returned) { serial.IsDelivered = false; }
                if (sdsh.Status == SerialDeliveryStatusHelper.ActionType.Billed) { serial.IsBilled = true; }
                if (sdsh.Status == SerialDeliveryStatusHelper.ActionType.Credited) { serial.IsBilled = false; }
            }

            // Counts are totals over the whole history. For example, Offered, Reserved, Delivered,
            // Billed, Credited gives IsDelivered true, IsBilled false, OfferedQuantity 1 and
            // ReservedQuantity 1.
            serial.OfferedQuantity = sdshList.Count(sdsh => sdsh.Status == SerialDeliveryStatusHelper.ActionType.Offered);
            serial.ReservedQuantity = sdshList.Count(sdsh => sdsh.Status == SerialDeliveryStatusHelper.ActionType.Reserved);


        }
    }
}
