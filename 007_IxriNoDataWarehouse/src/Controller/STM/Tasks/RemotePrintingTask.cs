/*
 * Works through a shared database queue of remote print jobs on behalf of the current user and
 * session. Run first claims up to ten unclaimed, unexecuted rows, newest first, by stamping them
 * with a key built from the username and session id. It then loads every unexecuted row carrying
 * that key, prints each one, and marks it executed by its hashcode. Any exception ends the loop
 * and is logged rather than thrown.
 */
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class RemotePrintingTask : ITaskCanExecute
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior { get { return FailureBehavior.Ignore; } }

        /// <summary>
        /// The claim is a single UPDATE that only touches rows with no reservation, so rows
        /// reserved under another key are skipped; LIMIT 10 caps the new claims per run.
        /// </summary>
        private readonly string _reserveNextChunk = "UPDATE queue_remoteprinting SET Reserved = NOW(), ReservedBy = @reservedBy WHERE Executed IS NULL AND Reserved IS NULL ORDER BY Created DESC LIMIT 10;";
        private readonly string _markExecuted = "UPDATE queue_remoteprinting SET Executed = NOW() WHERE Hashcode = @hashcode;";

        public bool CanExecute()
        {
            return UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.PrintServer, "EXECUTE");
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        public void Run()
        {
            DataCollection collection = DataCollection.CurrentInstance;

            try
            {
                // The key is the username and session id joined by an underscore, e.g. "alice_42".
                // With no current user it starts with the underscore alone.
                string reservedBy = $"{collection.CurrentUser?.Username}_{collection.Session.Id}";

                using (IDbCommand cmd = collection.GenericStorableController.CommandProvider.CreateCommand())
                {
                    cmd.CommandText = _reserveNextChunk;
                    cmd.Parameters.Add(collection.Client.CreateParameter("@reservedBy", reservedBy ?? ""));
                    // Even when zero new rows are reserved, rows reserved earlier under this key
                    // are still loaded below.
                    cmd.ExecuteNonQuery();
                }

                // The key is spliced into the filter text, so single quotes are doubled, e.g.
                // O'Neil becomes O''Neil.
                string escapedReservedBy = (reservedBy ?? "").Replace("'", "''");
                foreach (RemotePrintingQueueItem queueItemToPrint in collection.GenericStorableController.LoadAll<RemotePrintingQueueItem>(LoadingOptions.Default, null, $"Executed IS NULL AND ReservedBy = '{escapedReservedBy}'", true).OrderByDescending(i => i.Created))
                {
                    RemotePrintingController.PrintRemotePrintingQeueuItem(collection, queueItemToPrint);
                    // A row is marked executed only after printing returns. If printing throws,
                    // the row stays reserved and unexecuted, and a later run with the same key
                    // loads it again.
                    using (IDbCommand cmd = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand())
                    {
                        cmd.CommandText = _markExecuted;
                        cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", queueItemToPrint.Hashcode));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            { ex.Log(); }
        }
    }
}
