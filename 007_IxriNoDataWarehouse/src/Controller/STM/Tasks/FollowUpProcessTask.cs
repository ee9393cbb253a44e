/*
 * Scans active rental processes for follow-up work on instance-managed articles whose last working
 * day has passed, records the moves as new receipt and delivery notes, and raises reminders for
 * what it could not process. Run builds fresh network controllers and storers, loads the follow-up
 * process network, and gathers positions from each qualifying source process and its follow-up
 * targets into PositionQueue. DoWork then groups position connections by source and target
 * process, and DoConnectedProcesses, DoConnection and DoArticle fill one cloned receipt note and
 * one cloned delivery note per pair. Problems found along the way collect in Errors and become one
 * reminder per process at the end. CurrentDateTime is set in DoWork and read by later steps, so
 * the call order in Run matters.
 */
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Scheduled task; every list, controller and storer is recreated at the start of Run, so
    /// nothing carries over between runs.
    /// </summary>
    public class FollowUpProcessTask : ITask
    {
        /// <summary>
        /// One problem found for a position, kept until CreateReminderForErrors turns the problems
        /// of each process into a reminder.
        /// </summary>
        public class FollowUpError
        {
            public Process Process { get; set; }
            public Position Position { get; set; }
            /// <summary>
            /// Either already formatted with the position number or still holding a placeholder
            /// that CreateReminderForErrors fills with Position.Pos.
            /// </summary>
            public string Error { get; set; }
        }

        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        /// <summary>
        /// Positions of source processes and their follow-up targets; AddUnique keeps a position
        /// from being queued twice when it is reached through more than one process.
        /// </summary>
        public List<Position> PositionQueue { get; set; }
        public List<FollowUpError> Errors { get; set; }

        public ProcessNodeNetworkStorer ProcessNetworkStorer { get; set; }
        public PositionFollowUpNodeNetworkStorer PositionNetworkStorer { get; set; }

        public BasicNodeNetworkController<Process, ProcessNodeConnection> ProcessNetworkController { get; set; }
        public BasicNodeNetworkController<Position, PositionFollowUpNodeConnection> PositionNetworkController { get; set; }

        /// <summary>
        /// Server time taken in DoWork; used as the overdue cut-off and as the date of the new
        /// notes and reminders.
        /// </summary>
        public DateTime CurrentDateTime { get; set; }

        /// <summary>
        /// Shared between the DoArticle calls of one connection: DoConnection resets it, and each
        /// article ORs in whether it was moved.
        /// </summary>
        private bool connectionArticleLeaves;

        /// <summary>
        /// The filter call asks only for rental processes; the in-memory process list is then
        /// narrowed to rental processes that are not archived.
        /// </summary>
        public void Run()
        {
            PositionQueue = new List<Position>();
            Errors = new List<FollowUpError>();

            ProcessNetworkController = new BasicNodeNetworkController<Process, ProcessNodeConnection>();
            PositionNetworkController = new BasicNodeNetworkController<Position, PositionFollowUpNodeConnection>();

            ProcessNetworkStorer = new ProcessNodeNetworkStorer(DataCollection.CurrentInstance.Client);
            PositionNetworkStorer = new PositionFollowUpNodeNetworkStorer(DataCollection.CurrentInstance.Client);

            int totalFoundProcessesCount;

            ProcessSqlFilter.Filter(
                DataCollection.CurrentInstance,
                null, true, false, false, false, null, null,
                new List<ProcessType>() { ProcessType.RentalProcess },
                null, null, null, null,
                null, null, null, null, null, null, null, null, null,
                0,
                null, null, null, null, null, null, null, null,
                out totalFoundProcessesCount,
                null);

            // Deferred query, so it is evaluated again both by Load and by the loop below.
            var activeRentalProcesses = DataCollection.CurrentInstance.Processes.Where(
                p =>
                p.ProcessType == ProcessType.RentalProcess &&
                !p.IsArchived);

            ProcessNetworkStorer.Load(activeRentalProcesses, ProcessNodeConnectionType.FollowUp);

            foreach (var rentalProcess in activeRentalProcesses)
            {
                CheckProcess(rentalProcess);
            }

            // The position network has to be loaded from the whole queue before DoWork asks
            // whether a position is a source.
            PositionNetworkStorer.Load(PositionQueue);

            DoWork();
            CreateReminderForErrors();
        }

        /// <summary>
        /// Only processes that are sources in the follow-up network and whose rental articles are
        /// not yet fully returned are expanded; Load and AugmentAll must run before Positions is
        /// read.
        /// </summary>
        private void CheckProcess(Process process)
        {
            if (ProcessNetworkController.IsSource(ProcessNetworkStorer.NodeNetwork, process) && !ArticleDeliveryController.CheckIfRentalArticlesFullyReturnedTimeless(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, process))
            {
                process.Load();
                process.AugmentAll(DataCollection.CurrentInstance);
                foreach (var position in process.Positions)
                {
                    PositionQueue.AddUnique(position);
                }

                // Each process this one leads to by a follow-up connection contributes its
                // positions too, so both ends of a position connection end up in the queue.
                foreach (var nodeConnection in ProcessNetworkStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1 == process))
                {
                    if (nodeConnection.Node2 != null)
                    {
                        nodeConnection.Node2.Load();
                        nodeConnection.Node2.AugmentAll(DataCollection.CurrentInstance);
                        foreach (var position in nodeConnection.Node2.Positions)
                        {
                            PositionQueue.AddUnique(position);
                        }
                    }
                }
            }
        }

        private void DoWork()
        {
            // Both this ordering and the filter below are deferred; the filter, including its
            // IsSource check, runs again each time Contains is called on it in the loop.
            IEnumerable<Position> positions = PositionQueue.OrderBy(p => p.LastWorkingDay);
            CurrentDateTime = SynchronizingLogDataAccessObject.GetServerTime(DataCollection.CurrentInstance.Client);

            // Keeps only overdue instance-managed positions that start a follow-up connection; the
            // HasValue check here is what lets DoArticle read LastWorkingDay.Value.
            positions = positions.Where(position =>
                    position.ArticleSummary != null &&
                    position.ArticleSummary.ManagementType == ArticleManagementType.Instance &&
                    position.LastWorkingDay.HasValue && position.LastWorkingDay < CurrentDateTime &&
                    PositionNetworkController.IsSource(PositionNetworkStorer.NodeNetwork, position));

            // Connections with a missing node or process are dropped, and the rest are grouped by
            // the pair of source and target process; Tuple compares its items with Equals, so each
            // pair yields one receipt note and one delivery note.
            foreach (var groupedConnections in PositionNetworkStorer.NodeNetwork.NodeConnections.Where(nc => positions.Contains(nc.Node1)).Where(nc => nc != null && nc.Node1 != null && nc.Node1.Process != null && nc.Node2 != null && nc.Node2.Process != null).GroupBy(c => new Tuple<Process, Process>(c.Node1.Process, c.Node2.Process)))
            {
                DoConnectedProcesses(groupedConnections.Key.Item1, groupedConnections.Key.Item2, groupedConnections.ToList());
            }
        }

        /// <summary>
        /// Notes that end up with no positions are neither stored nor added, but the precalculated
        /// progress of both original processes is reset either way.
        /// </summary>
        private void DoConnectedProcesses(Process sourceProcess, Process targetProcess, List<PositionFollowUpNodeConnection> connections)
        {
            var receiptNote = PrepareProcessClone(sourceProcess, ProcessVariation.ReceiptNote);
            var deliveryNote = PrepareProcessClone(targetProcess, ProcessVariation.DeliveryNote);

            foreach (var connection in connections)
            {
                DoConnection(connection, receiptNote, deliveryNote);
            }

            if (receiptNote.Positions.Count > 0)
            {
                StoringProcessor.HandleStorable(receiptNote);
                DataCollection.CurrentInstance.Processes.Add(receiptNote);
            }

            if (deliveryNote.Positions.Count > 0)
            {
                StoringProcessor.HandleStorable(deliveryNote);
                DataCollection.CurrentInstance.Processes.Add(deliveryNote);
            }

            StoringProcessor.ResetProcessProgressPrecalculated(DataCollection.CurrentInstance, sourceProcess);
            StoringProcessor.ResetProcessProgressPrecalculated(DataCollection.CurrentInstance, targetProcess);
        }

        /// <summary>
        /// The number of article instances chosen for the connection must equal its Quantity; if
        /// not, an error is recorded and the connection gets no positions in either note.
        /// </summary>
        private void DoConnection(PositionFollowUpNodeConnection connection, Process receiptNote, Process deliveryNote)
        {
            if (connection.Node1 != null && connection.Node2 != null)
            {
                connection.LoadArticles(DataCollection.CurrentInstance.Client);
                connection.AugmentArticles(DataCollection.CurrentInstance.ArticleInstances);

                if (connection.Quantity != connection.Articles.Count)
                {
                    Errors.Add(new FollowUpError()
                    {
                        Process = connection.Node1.Process,
                        Position = connection.Node1,
                        Error = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FollowUpSTMChooseInstanceError"), connection.Node1.Pos)
                    });

                    return;
                }

                // Positions are added before the articles are checked; DoArticle removes them
                // again when none of the articles is moved.
                var receiptNotePosition = PreparePositionClone(connection.Node1, connection);

                receiptNote.Positions.Add(receiptNotePosition);

                var deliveryNotePosition = PreparePositionClone(connection.Node2, connection);

                deliveryNote.Positions.Add(deliveryNotePosition);

                connectionArticleLeaves = false;
                foreach (var article in connection.Articles)
                {
                    DoArticle(connection, article, deliveryNote, receiptNote, deliveryNotePosition, receiptNotePosition);
                }
            }
        }

        /// <summary>
        /// With r the summed delivered quantity at the source position and d at the target
        /// position, r == 0 counts as retrieved and d &gt; 0 as delivered; for example r = 1 and d
        /// = 0 falls through to the final branch and writes the move.
        /// </summary>
        private void DoArticle(PositionFollowUpNodeConnection connection, ArticleInstance article, Process deliveryNote, Process receiptNote, Position deliveryPosition, Position receiptPosition)
        {
            var sourceArticleRetrieved = SourceArticleIsRetrieved(connection.Node1, article);
            var targetArticleDelivered = TargetArticleIsDelivered(connection.Node2, article);

            var articleLeaves = false;

            // Case 1: Article is both retrieved and delivered
            if (sourceArticleRetrieved && targetArticleDelivered)
            {
                // OK -> Nothing to do
            }

            // Case 2: Warning Article hasn't been retrieved from source location
            else if (!sourceArticleRetrieved && targetArticleDelivered)
            {
                Errors.Add(new FollowUpError()
                {
                    Process = connection.Node1.Process,
                    Position = connection.Node1,
                    Error = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FollowUpSTMRetreivalError")
                });
            }
            else if (sourceArticleRetrieved && !targetArticleDelivered)
            {
                Errors.Add(new FollowUpError()
                {
                    Process = connection.Node1.Process,
                    Position = connection.Node1,
                    Error = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FollowUpSTMDeliveryError")
                });
            }
            else
            {
                articleLeaves = true;

                // The booking on the delivery note is dated one second after the last working day
                // and the receipt note booking on that day itself, so the return comes before the
                // new delivery.
                WriteStatusHelper(DataCollection.CurrentInstance, connection.Node2, deliveryPosition, deliveryNote, article, article.WarehouseStoragePlace?.Hashcode, 1, connection.Node1.LastWorkingDay.Value.AddSeconds(1));
                // Each helper carries the original position as SourcePositionHashcode, the same
                // key the two check methods filter by, so a later run that loads it sees r fall by
                // one and d rise by one; 1 and 0 become 0 and 1, which is case 1.
                WriteStatusHelper(DataCollection.CurrentInstance, connection.Node1, receiptPosition, receiptNote, article, article.WarehouseStoragePlace?.Hashcode, -1, connection.Node1.LastWorkingDay.Value);
            }

            connectionArticleLeaves |= articleLeaves;

            // If no article of the connection leaves the source position, remove all empty positions from the new processes again
            if (!connectionArticleLeaves && article == connection.Articles.Last())
            {
                deliveryNote.Positions.Remove(deliveryPosition);
                receiptNote.Positions.Remove(receiptPosition);
            }
        }

        /// <summary>
        /// Stores one single-unit delivery status entry for an article on the new note, tied back
        /// to the original position and its root process; deliveredQuantity is +1 for the delivery
        /// note and -1 for the receipt note.
        /// </summary>
        private static void WriteStatusHelper(DataCollection dataCollection, Position position, Position targetPosition, Process targetProcess, ArticleInstance article, string warehouseStoragePlaceHashcode, int deliveredQuantity, DateTime date)
        {
            StoringProcessor.HandleStorable(new ArticleDeliveryStatusHelper()
            {
                Article = article,
                Summary = article.Summary,
                ArticleInstanceHashcode = article.Hashcode,
                WarehouseStoragePlaceHashcode = warehouseStoragePlaceHashcode,
                BilledQuantity = 0,
                DeliveredQuantity = deliveredQuantity,
                Comment = dataCollection.Configuration.TranslationCollection.GetTranslation("FollowUpSTMQuantityChanges"),
                InternalNote = position.InternalNote,

                Position = targetPosition,
                PositionHashcode = targetPosition.Hashcode,
                SourcePositionHashcode = position.Hashcode,
                RootPositionHashcode = position.Hashcode,

                Process = targetProcess,
                ProcessHashcode = targetProcess.Hashcode,
                RootProcessHashcode = position.Process.RootProcessHashcode,

                IsStored = false,
                IsLoaded = true,
                HasChanged = true,
                CreatedByHashcode = dataCollection.CurrentUser.Hashcode,
                Date = date,
                Created = date
            });
        }

        /// <summary>
        /// Copies the process without positions, turns it into the given variation owned by the
        /// current user, reserves a fresh number and identifier for it, and points its document
        /// directory at that process's folder.
        /// </summary>
        private Process PrepareProcessClone(Process sourceProcess, ProcessVariation processVariation)
        {
            var result = new Process();

            sourceProcess.Clone(ref result, false, false, false, true, null, false, false, false, null);
            result.Positions.Clear();

            result.ProcessVariation = processVariation;
            result.CreatedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
            result.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
            // Root and source hashcodes link the new note back to the original process chain.
            result.RootProcessHashcode = sourceProcess.RootProcessHashcode;
            result.SourceProcessHashcode = sourceProcess.Hashcode;

            var genericNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, result.Client, result.ProcessType, result.ProcessVariation);
            result.RevisionBaseName = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(result));
            result.Identifier = ProcessController.GetTextReplacementListForRevision(result).Replace(result.RevisionBaseName);

            var folderName = Process.GetFolderNameForProcess(DataCollection.CurrentInstance, result);
            var rootFolder = Process.GetRootFolderForType(DataCollection.CurrentInstance, result);
            result.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(DataCollection.CurrentInstance, folderName, rootFolder, string.Empty);

            result.IsLoaded = true;
            result.IsStored = false;
            result.HasChanged = false;

            result.Date = CurrentDateTime;
            result.HasChanged = true;

            return result;
        }

        /// <summary>
        /// The cloned position carries only the connection's chosen article instances, and its
        /// charged amount is their count.
        /// </summary>
        private Position PreparePositionClone(Position sourcePosition, PositionFollowUpNodeConnection connection)
        {
            var result = new Position();

            sourcePosition.Clone(ref result, false, true, false, false, false, false);
            result.Articles.Clear();

            result.ChargedAmount = connection.Articles.Count;

            result.SourcePositionHashcode = sourcePosition.Hashcode;
            result.Articles.AddRange(PositionArticle.GetList(connection.Articles));

            return result;
        }

        /// <summary>
        /// Errors are grouped by process, so each process gets one reminder for its agent listing
        /// every problem on its own line.
        /// </summary>
        private void CreateReminderForErrors()
        {
            var errorsByProcess = Errors.GroupBy(e => e.Process);

            foreach (var group in errorsByProcess)
            {
                var process = group.Key;
                var errors = group.ToList();

                var reminder = new Reminder()
                {
                    ForPersonUsers =
                    {
                        process.Agent
                    },

                    Subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FollowUpSTMReminderSubject"),
                    Details = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FollowUpSTMReminderDetails"), string.Join("\r\n", errors.Select(e => string.Format(e.Error, e.Position.Pos)).ToArray())),
                    Process = process,
                    Person = DataCollection.CurrentInstance.GetPerson(process.Person.SourceHashcode, true),
                    Date = CurrentDateTime
                };

                DataCollection.CurrentInstance.Reminders.Add(reminder);
                StoringProcessor.HandleStorable(reminder);
            }
        }

        /// <summary>
        /// Sums the delivered quantity of every status helper of the root process booked against
        /// this position and article instance; true only when the sum is exactly zero.
        /// </summary>
        private bool SourceArticleIsRetrieved(Position position, ArticleInstance article)
        {
            var helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, position.Process.RootProcessHashcode);
            var quantityRetrieved = helpers.Where(h => h.SourcePositionHashcode == position.Hashcode && h.ArticleInstanceHashcode == article.Hashcode).Sum(h => h.DeliveredQuantity);

            return quantityRetrieved == 0;
        }

        /// <summary>
        /// Same sum as above for the target position, but true only when it is above zero.
        /// </summary>
        private bool TargetArticleIsDelivered(Position position, ArticleInstance article)
        {
            var helpers = ArticleDeliveryStatusHelper.LoadHelperForRootProcess(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, position.Process.RootProcessHashcode);
            var quantityRetrieved = helpers.Where(h => h.SourcePositionHashcode == position.Hashcode && h.ArticleInstanceHashcode == article.Hashcode).Sum(h => h.DeliveredQuantity);

            return quantityRetrieved > 0;
        }

        /// <summary>
        /// No validation is done; a fixed translated message is always returned.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
