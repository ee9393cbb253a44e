/*
 * Works through the asynchronous transfer queue table. It first syncs transfers from shortly
 * before the task's latest run. It then reserves up to ten unexecuted rows under a
 * user-and-session tag and loads every unexecuted row with that tag. Those rows are handled oldest
 * first, and each is marked executed once handled.
 */
using System;
using System.Data;
using System.Linq;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.Extensions.DependencyInjection;
using CyraRex.DataWarehouse;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class AsyncTransferQueueWorkerTask : ITaskCanExecute
    {
        /// <summary>
        /// The newest unreserved rows are claimed first; ReservedBy lets the later load pick only
        /// rows this session claimed.
        /// </summary>
        readonly string _reserveNextChunk = "UPDATE queue_asynctransfer SET Reserved = NOW(), ReservedBy = @reservedBy WHERE Executed IS NULL AND Reserved IS NULL ORDER BY Created DESC LIMIT 10;";
        readonly string _markExecuted = "UPDATE queue_asynctransfer SET Executed = NOW() WHERE Hashcode = @hashcode;";
        public string Hashcode
        {
            get;
            set;
        }

        public FailureBehavior FailureBehavior
        {
            get
            {
                return FailureBehavior.Ignore;
            }
        }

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
            var dataCollection = DataCollection.CurrentInstance;
            DateTime? from = null;
            // The task's own entry, matched by Hashcode, supplies the latest run time; with no
            // entry, from stays null.
            var existing = STMController.GetAllTasks().FirstOrDefault(stm => stm.Hashcode == Hashcode);
            if (existing != null)
                from = existing.LatestExecution;
            // Gives a five-minute overlap, so 10:00 becomes 09:55 and changes near the last run
            // are synced again.
            if (from != null && from > DateTime.MinValue)
                from = from.Value.AddMinutes(-5);

            // Blocks on the asynchronous sync before the queue table is touched.
            AsyncTransferController.SyncAll(from).GetAwaiter().GetResult();

            try
            {
                // The tag reads username_sessionid; with no current user it starts with the
                // underscore.
                var user = $"{dataCollection.CurrentUser?.Username}_{dataCollection.Session.Id}";
                using (var loadCommand = dataCollection.GenericStorableController.CommandProvider.CreateCommand())
                {
                    loadCommand.CommandText = _reserveNextChunk;
                    loadCommand.Parameters.Add(dataCollection.Client.CreateParameter("@reservedBy", user ?? ""));
                    // When no row is claimed, the run ends without loading anything.
                    if (loadCommand.ExecuteNonQuery() == 0)
                        return;
                }

                var mapper = DataCollection.CurrentInstance.ServiceProviderOtherDatabases.FirstOrDefault().Value.GetService<AutoMapper.IMapper>();
                // Backslashes and single quotes are doubled because the tag goes into the filter
                // text literally, not as a parameter.
                var escapedUser = user.Replace("\\", "\\\\").Replace("'", "''");
                // Rows reserved earlier under the same tag and still unexecuted are loaded as
                // well.
                var orderedItems = dataCollection.GenericStorableController.LoadAll<AsyncTransferQueueItem>(LoadingOptions.Default, sqlFilter: $"Executed IS NULL AND ReservedBy = '{escapedUser}'").OrderBy(i => i.Created);
                foreach (var item in orderedItems)
                {
                    try
                    {
                        // The handler runs to its end, documents and images included, before the
                        // row is marked executed, and the errors it throws reach this catch.
                        AsyncTransferController.HandleAsyncTransferQueueItemAsync(dataCollection, mapper, item);
                        using (var cmd = DataCollection.CurrentInstance.GenericStorableController.CommandProvider.CreateCommand())
                        {
                            cmd.CommandText = _markExecuted;
                            cmd.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@hashcode", item.Hashcode));
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch(Exception ex)
                    {
                        // A failed item stays reserved and unexecuted, and the loop goes on with
                        // the next item.
                        ex.Log();
                    }
                }
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }

       
    }
}
