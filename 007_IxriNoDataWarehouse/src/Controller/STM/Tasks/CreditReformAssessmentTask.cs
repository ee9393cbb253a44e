/*
 * Writes solvency results for the current local date onto matching customers in
 * DataCollection.CurrentInstance. A SQL Server stored procedure, reached with the configured
 * server, database and SQL login, supplies the results. Each result row is matched to customers by
 * customer number. The matches are loaded, updated, given a credit limit proposal scaled by
 * CreditLimitPercentage, and handed to StoringProcessor one at a time. Validate returns a
 * translated message without inspecting the configuration.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class CreditReformAssessmentTask : ITask
    {
        public string Hashcode { get; set; }
        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        [StringProperty("FormServer", null)]
        public string Server { get; set; }

        [StringProperty("FormDatabase", null)]
        public string Database { get; set; }

        [StringProperty("FormUser", null)]
        public string User { get; set; }

        [PasswordProperty("FormPassword")]
        public string Password { get; set; }

        [IntProperty("FormCreditLimit", ToolTip = "ToolTipCreditLimitPercentage")]
        public int CreditLimitPercentage { get; set; }

        public void Run()
        {
            // Returns before any connection is opened when no data collection is loaded or its
            // process list is null.
            if (DataCollection.CurrentInstance == null || DataCollection.CurrentInstance.Processes == null)
            {
                return;
            }

            // Null properties become empty strings, so the builder always receives a string. SQL
            // Server authentication with User and Password is used rather than integrated
            // security.
            SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder
            {
                DataSource = Server ?? string.Empty,
                InitialCatalog = Database ?? string.Empty,
                IntegratedSecurity = false,
                UserID = User ?? string.Empty,
                Password = Password ?? string.Empty
            };

            using (SqlConnection conn = new SqlConnection(connectionString.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand("[dbo].[GET_SOLVENCY_INFORMATION]", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // The date is passed as a "yyyy-MM-dd" string built from the local clock, not the
                // server clock.
                cmd.Parameters.Add(new SqlParameter("@solvencyCheckDate", DateTime.Now.ToString("yyyy-MM-dd")));
                // Timeout is in seconds, so 1800 allows the procedure up to 30 minutes.
                cmd.CommandTimeout = 1800;
                cmd.Connection.Open();

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string customerNumber = reader["CustomerNumber"].ToString();
                        // Every customer with this number is updated, so duplicates each get the
                        // same values. A number with no match yields an empty list and the row is
                        // skipped.
                        var customers = DataCollection.CurrentInstance.PersonCustomer.Where(c => c.CustomerNumber == customerNumber).ToList();
                        if (customers != null)
                        {
                            foreach (var customer in customers)
                            {
                                if (customer != null)
                                {
                                    // Load runs before the fields below are overwritten. The
                                    // customer is then flagged as loaded and changed.
                                    customer.Load();
                                    customer.IsLoaded = true;
                                    customer.HasChanged = true;
                                    customer.SolvencyIndex = reader["SolvencyIndex"].ToString();
                                    // Convert.ToDateTime and Convert.ToDecimal throw on DBNull. An
                                    // exception here ends the run, but customers already handed to
                                    // StoringProcessor stay handled.
                                    customer.LastSolvencyCheck = Convert.ToDateTime(reader["LastSolvencyCheck"]);
                                    decimal creditLimit = Convert.ToDecimal(reader["CreditLimit"]);
                                    // Decimal arithmetic keeps fractions, for example 999 * 50 /
                                    // 100 = 499.5. With CreditLimitPercentage 0 the proposal is 0.
                                    customer.CreditLimitProposal = creditLimit * CreditLimitPercentage / 100;
                                    StoringProcessor.HandleStorable(customer);
                                }
                            }
                        }
                    }
                }
            }
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }
    }
}
