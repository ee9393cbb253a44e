using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;
using System.Data.SqlClient;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Scheduled task that runs a configured SQL statement on the own database and inserts its
    /// result rows into a table of an external SQL Server database. Columns are matched by name,
    /// so every column of the statement must exist in the target table.
    /// </summary>
    public class CybedorJobMSSqlInsertTask : ITask
    {
        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;

        [MsSqlConnectionStringProperty("FormMsSqlConnectionString", Mandatory = true)]
        public string ConnectionString { get; set; }

        [StringProperty("FormTableName", null, Mandatory = true)]
        public string TableName { get; set; }

        [SqlStatementProperty("FormSQLStatement", Mandatory = true)]
        public SqlStatement Statement { get; set; }

        public void Run()
        {
            // Without a statement there is nothing to copy.
            if (Statement == null)
            {
                return;
            }

            var rows = new DataTable();
            DataCollection.CurrentInstance.Client.QueueDbCommand(Statement.Statement, cmd =>
            {
                using (var reader = cmd.ExecuteReader())
                {
                    rows.Load(reader);
                }
            });

            // An empty result opens no connection to the target server.
            if (rows.Rows.Count == 0)
            {
                return;
            }

            using (var connection = new SqlConnection(ConnectionString))
            {
                connection.Open();
                using (var bulkCopy = new SqlBulkCopy(connection))
                {
                    bulkCopy.DestinationTableName = TableName;
                    foreach (DataColumn column in rows.Columns)
                    {
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                    }
                    bulkCopy.WriteToServer(rows);
                }
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
