/*
 * Heartbeat task for a monitored machine: Run sends a GET to the configured webservice URL and,
 * only if it answers with a success status, opens a MySQL connection built from the target
 * settings. On that one connection it first inserts a performance-log row for ObservableMachineId,
 * then stamps that machine's LastPerformanceLogUpdate with the database's current time. An
 * unreachable service skips the database entirely, while database errors are logged and swallowed.
 */
using DatabaseApi.Adapter;
using DevartMySqlApi.Adapter;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    class WebserviceKeepAliveTask : ITask
    {
        public String Hashcode { get; set; }

        /// <summary>
        /// Defaults to an empty string rather than null when never configured.
        /// </summary>
        [PasswordProperty("FormPassword")] public String TargetPassword { get; set; } = "";

        [StringProperty("Webservice Url:")] public String WebserviceUrl { get; set; }

        [StringProperty("ObservableMachineId:")] public String ObservableMachineId { get; set; }

        [StringProperty("FormServer")] public String TargetServer { get; set; }

        [StringProperty("FormPort")] public String TargetPort { get; set; }

        [StringProperty("FormDatabaseSchema")] public String TargetDatabase { get; set; }

        [StringProperty("FormUser")] public String TargetUser { get; set; }
        public FailureBehavior FailureBehavior { get => FailureBehavior.Default; }

        /// <summary>
        /// Being async void, Run returns to its caller at the first unfinished await, so the caller
        /// cannot wait for or observe the database writes.
        /// </summary>
        public async void Run()
        {
            HttpClient client = new HttpClient();
            // A false result, from a network error or a non-success status, ends the run with no
            // writes and no log entry.
            if (await CheckServiceAsync(client))
            {
                // create database connection
                MySQLDatabase database = new MySQLDatabase(TargetServer, TargetPort, TargetDatabase, TargetUser, TargetPassword, null);
                try
                {
                    // push observable machine performance log and update observable machine
                    String createPerformanceLogCommand = $"INSERT INTO observablemachine_performancelog SET Id = @id, ObservableMachineId = @observableMachineId, Created = NOW(), Changed = NOW();";
                    String updateObservableMachineCommand = $"UPDATE observablemachine SET LastPerformanceLogUpdate = NOW() WHERE Id = @id;";
                    using (var connection = database.CreateOpenConnection())
                    {
                        using (var command = database.CreateCommand(createPerformanceLogCommand, connection))
                        {
                            // A fresh id per run: 32 hex digits without hyphens, from the "N"
                            // format.
                            command.Parameters.Add(database.CreateParameter("@id", Guid.NewGuid().ToString("N")));
                            command.Parameters.Add(database.CreateParameter("@observableMachineId", ObservableMachineId));
                            command.ExecuteNonQuery();
                        }

                        // Runs after the insert on the same open connection; if the insert throws,
                        // the update is skipped.
                        using (var command = database.CreateCommand(updateObservableMachineCommand, connection))
                        {
                            // The machine id is bound as @id here, so the row updated belongs to
                            // the machine the log was just written for.
                            command.Parameters.Add(database.CreateParameter("@id", ObservableMachineId));
                            command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionLog.Log(ex);
                }
            }
        }

        async Task<Boolean> CheckServiceAsync(HttpClient client)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(WebserviceUrl);
                // Throws for any status outside 200–299; the catch turns that, like any other
                // exception, into false.
                response.EnsureSuccessStatusCode();

                return true;
            }
            catch
            {
                return false;
            }
        }

        public String Validate()
        {
            // Returns a translated info text rather than checking the settings.
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
