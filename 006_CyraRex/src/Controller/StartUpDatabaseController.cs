/*
 * Runs the startup database gate: it reads the schema version stored in the database, compares it
 * with the application's, checks the current user's administration right, and then updates the
 * database, ends the process, or lets startup go on. An update runs the deployment controller's
 * own update, then this class's chain of versioned patch steps, each of which stores its new
 * version and writes an update log, then a normalisation pass over the MySQL or MariaDB schema.
 * That pass fixes column character sets, database and table defaults, column types and defaults
 * derived by reflection from storable classes, missing hashcode indexes and table statistics. Most
 * steps log and swallow their own failures, so one failing statement does not stop the rest.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace CyraRex.Controller
{
    /// <summary>
    /// Holds no fields apart from the splitter constant; deployment controllers and connections are
    /// created locally inside each method that needs them.
    /// </summary>
    public class StartUpDatabaseController
    {
        /// <summary>
        /// Call once at startup after a session exists; dataCollection must carry Client,
        /// Configuration, CurrentUser and Session, all of which are dereferenced here.
        /// maxAllowedDatabaseVersion is compared with the application's database version part, and
        /// if it is lower the update is refused. skipQuestion runs an update without the
        /// confirmation dialog. The method returns only when no update was needed or the user
        /// accepted it; every refusal path calls Environment.Exit.
        /// </summary>
        public static void CheckDatabaseVersionAndUpdate(DataCollection dataCollection, int maxAllowedDatabaseVersion, bool skipQuestion = false)
        {
            // Logging comes first and never throws, so the server version is recorded even when
            // the check below ends the process.
            LogDatabaseServerVersion(dataCollection.Client);
            var databaseDeploymentController = new DatabaseDeploymentController();

            // The stored version goes through GetVersionDatabasePart, the same conversion applied
            // to AppDataFiles.VERSION on the next line, so both sides of the comparison are on one
            // scale.
            var dataVersion = DatabaseDeploymentController.GetVersionDatabasePart(DatabaseDeploymentController.GetDatabaseVersion(dataCollection.Client));
            // True when the database is at least as new as the application needs; a database newer
            // than the application also counts as current here.
            var versionDataOk = DatabaseDeploymentController.GetVersionDatabasePart(AppDataFiles.VERSION) <= dataVersion;
            // rightsOk only matters when an update is needed, where it decides between offering
            // the update and refusing with an error.
            var rightsOk = UserRightsController.ProoveUserRight(dataCollection.Configuration,
                dataCollection.CurrentUser.CombinedRightsBitMask, "ADMINISTRATION", "ADMINISTRATE");
            // A stored version of 0 is treated as a database without a version yet, so any user
            // may run the first update.
            if (dataVersion == 0)
            {
                rightsOk = true;
            }

            // Stays false unless VersionCheck sets it; it is later passed to UpdateDatabase as
            // runPreviousScript for the beta path.
            var betaUpdateOfficial = false;
            // From stored version 131 on, beta numbers are compared too: VersionCheck receives the
            // application major version (VERSION / 1000, integer division) and both beta numbers,
            // and may overwrite versionDataOk and betaUpdateOfficial through ref. Example: a
            // VERSION of 132005 gives a major of 132.
            if (dataVersion >= 131)
            {
                var appVersionMajor = AppDataFiles.VERSION / 1000;
                var dbVersionBetaVersion = DatabaseDeploymentController.GetBetaVersion(dataCollection.Client);
                var appVersionBetaVersion = AppDataFiles.BETA_VERSION;
                DatabaseDeploymentController.VersionCheck(dataVersion, appVersionMajor, dbVersionBetaVersion, appVersionBetaVersion, ref versionDataOk, ref betaUpdateOfficial);
            }

            // Three outcomes: update needed and allowed (this branch), update needed but not
            // allowed (the else-if), or no update needed, which falls straight through to
            // SpecialUpdate.
            if (!versionDataOk && rightsOk)
            {
                // The caller's ceiling is below what this build needs, so the dialog is shown in
                // its blocking mode (second argument true) and the process ends whatever the user
                // clicks.
                if (maxAllowedDatabaseVersion < DatabaseDeploymentController.GetVersionDatabasePart(AppDataFiles.VERSION))
                {
                    var updateNotificationHandler =
                        new UpdateNotificationHandler(dataCollection, true);
                    updateNotificationHandler.ShowDialog();
                    // The session is destroyed before Environment.Exit because nothing after Exit
                    // runs; every exit path in this method does the same.
                    SessionController.DestroySession(dataCollection.Client, dataCollection.Session);
                    Environment.Exit(0);
                }

                var executeUpdate = false;
                // skipQuestion treats the update as confirmed without showing the dialog;
                // otherwise the dialog opens with false as its second argument and its Ok flag
                // decides.
                if (skipQuestion)
                {
                    executeUpdate = true;
                }
                else
                {
                    var updateNotificationHandler =
                        new UpdateNotificationHandler(dataCollection, false);
                    updateNotificationHandler.ShowDialog();
                    executeUpdate = updateNotificationHandler.Ok;
                }

                if (executeUpdate)
                {
                    // The splash covers the deployment controller's own update; it is stopped
                    // before the patch chain because each patch step shows and stops its own
                    // splash.
                    SplashScreenFactory.ShowSplashScreen();

                    // The adapter's concrete class tells UpdateDatabase which database flavour it
                    // talks to; an adapter of any other class passes false for both flags.
                    var mySqlClient = dataCollection.Client is DevartMySqlApi.Adapter.MySQLDatabase;
                    var sqLiteClient = dataCollection.Client is SqliteApi.Adapter.SQLiteDatabase;

                    databaseDeploymentController.UpdateDatabase(dataCollection.Configuration, dataCollection.Client, mySqlClient, sqLiteClient);

                    SplashScreenFactory.StopSplashScreen();
                    // Order matters here: the deployment update runs first, then the versioned
                    // patch chain, then collation and schema normalisation over whatever tables
                    // exist after the patches.
                    UpdateDatabase(dataCollection, betaUpdateOfficial);
                    UpdateCollations(dataCollection.Client, dataCollection.Configuration);
                }
                else
                {
                    // Declining the update does not let startup continue on an outdated schema:
                    // the session is dropped and the application exits.
                    SessionController.DestroySession(dataCollection.Client, dataCollection.Session);
                    Environment.Exit(0);
                }
            }
            else if (!versionDataOk && !rightsOk)
            {
                // A user without the administration right cannot update, so the translated error
                // is shown in a WinForms message box and the process exits after dropping the
                // session.
                System.Windows.Forms.MessageBox.Show(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDatabaseUpdate"),
                    dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionDatabaseUpdate"),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                SessionController.DestroySession(dataCollection.Client, dataCollection.Session);
                Environment.Exit(0);
            }

            // Reached only when no exit happened, that is when the database was current or the
            // accepted update has run, so SpecialUpdate always follows any update.
            databaseDeploymentController.SpecialUpdate(dataCollection.Client);
        }

        /// <summary>
        /// Applies the patch steps in ascending version order. Each normal step runs only if
        /// UpdateDatabaseGetSQLCommands returns true for its version pair, so calling this on an
        /// already updated database runs only the steps that produce commands. runPreviousScript is
        /// forwarded only to the beta path of step 1.32.
        /// </summary>
        public static void UpdateDatabase(DataCollection dataCollection, bool runPreviousScript)
        {
            var versionBeforeUpdate = 0;
            var versionAfterUpdate = 0;
            var patchScript = "";

            //Update 1.31
            versionBeforeUpdate = 130000;
            // Step 1.31 moves from 130000 to 131000 with a single script, identified by its
            // resource name string.
            versionAfterUpdate = 131000;
            patchScript = "IxriNo.DataWarehouse.Resources.patch-script-mysql-1.31.000.sql";
            UpdateDatabase(dataCollection, versionBeforeUpdate, versionAfterUpdate, new List<string> { patchScript });

            //Update 1.32
            var lastPatchScript = patchScript;
            // lastPatchScript keeps the 1.31 script name so the beta path can hand it on as
            // previousPatchScript.
            versionBeforeUpdate = 131000;
            versionAfterUpdate = 132000;
            // Step 1.32 consists of two scripts, passed on in list order.
            var patchScripts = new List<string>();
            patchScripts.Add("IxriNo.DataWarehouse.Resources.patch-script-mysql-1.32.000.sql");
            patchScripts.Add("IxriNo.DataWarehouse.Resources.patch-script-mysql-1.32.000.1.sql");
            // A release build (BETA_VERSION 0) runs 1.32 as a normal step; a beta build runs
            // UpdateBetaDatabase, which executes whatever batches it receives and stores the
            // application's beta number.
            if (AppDataFiles.BETA_VERSION == 0)
            {
                UpdateDatabase(dataCollection, versionBeforeUpdate, versionAfterUpdate, patchScripts);
            }
            else
            {
                UpdateBetaDatabase(dataCollection, versionBeforeUpdate, versionAfterUpdate, patchScripts, lastPatchScript, runPreviousScript);
            }

            // Every step in between
            versionBeforeUpdate = 132000;
            // The post-script step uses 132000 for both versions and runs after every update;
            // resetBetaVersion false keeps the beta number the beta path just stored.
            versionAfterUpdate = 132000;
            patchScript = "IxriNo.DataWarehouse.Resources.patch-script-mysql-post-script.sql";
            UpdateDatabase(dataCollection, versionBeforeUpdate, versionAfterUpdate, new List<string> { patchScript }, false);

            var databaseDeploymentController = new DatabaseDeploymentController();
            // Augments are applied last, after all patch scripts and the post-script.
            databaseDeploymentController.UpdateDatabaseAugments(dataCollection);
        }

        /// <summary>
        /// One patch step: UpdateDatabaseGetSQLCommands fills batches and returns whether the step
        /// should run; when it returns false nothing is executed, no version is written and no log
        /// file is produced. Batches run strictly in list order and the version is written only
        /// after the loop, so if ExecuteSqlScript throws, the exception reaches the caller before
        /// the stored version changes.
        /// </summary>
        public static void UpdateDatabase(DataCollection dataCollection, int versionBeforeUpdate, int versionAfterUpdate, List<string> patchScripts, bool resetBetaVersion = true)
        {
            var executionLog = new StringBuilder();
            var batches = new List<string>();
            var databaseDeploymentController = new DatabaseDeploymentController();
            if (databaseDeploymentController.UpdateDatabaseGetSQLCommands(dataCollection.Client, executionLog, versionBeforeUpdate, versionAfterUpdate, patchScripts, ref batches))
            {
                executionLog.AppendLine("Execute update script..");
                SplashScreenFactory.ShowSplashScreen();
                // The splash label shows the target version, for example 131000 for the 1.31 step.
                SplashScreenFactory.SetCurrentStateInfo(versionAfterUpdate.ToString());
                for (var i = 0; i < batches.Count; i++)
                {
                    // Progress is reported before each batch as (index, count), so the last report
                    // for two batches is 1 of 2.
                    SplashScreenFactory.SetProgress(i, batches.Count);
                    databaseDeploymentController.ExecuteSqlScript(dataCollection.Client, batches[i], executionLog);
                }

                // The version is stored only after every batch ran, so the next startup sees the
                // new version only for a completed step.
                databaseDeploymentController.UpdateDatabaseVersion(dataCollection.Client, versionAfterUpdate);
                if (resetBetaVersion)
                {
                    databaseDeploymentController.UpdateBetaVersion(dataCollection.Client, 0);
                }
                // Reset beta version when we finished the beta database -> resetBetaVersion = true.
                // Do not reset beta version for routine sql scripts at the end of a beta update -> resetBetaVersion = false.

                executionLog.AppendLine($"*Update database to v{versionAfterUpdate} finished!*");
                // Log text gathered from command building, every batch and the summary line is
                // written to the application folder in one call at the end.
                DatabaseDeploymentController.WriteUpdateLog(AppDataFiles.APPLICATION_FOLDER, executionLog.ToString());

                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Beta variant of a patch step: the return value of UpdateBetaDatabaseGetSQLCommands is
        /// not used, so the batches it yields always run; afterwards the target version and the
        /// application's beta number are stored. previousPatchScript and runPreviousScript are
        /// handed to the command builder unchanged.
        /// </summary>
        public static void UpdateBetaDatabase(DataCollection dataCollection, int versionBeforeUpdate, int versionAfterUpdate, List<string> patchScripts, string previousPatchScript, bool runPreviousScript)
        {
            var executionLog = new StringBuilder();
            var batches = new List<string>();
            var databaseDeploymentController = new DatabaseDeploymentController();
            databaseDeploymentController.UpdateBetaDatabaseGetSQLCommands(dataCollection.Client, executionLog, versionBeforeUpdate, versionAfterUpdate, patchScripts, previousPatchScript, runPreviousScript, ref batches);
            executionLog.AppendLine("Execute update script..");
            executionLog.AppendLine("BETA UPDATE!!! DUPLICATE ENTRIES ARE OK!!!");
            SplashScreenFactory.ShowSplashScreen();
            // The splash label combines target version and application beta number, for example
            // "132000 B3" for beta 3.
            SplashScreenFactory.SetCurrentStateInfo(versionAfterUpdate.ToString() + " B" + AppDataFiles.BETA_VERSION.ToString());
            // Read once before the loop, so every batch sees the beta number stored before this
            // run, not the one written at its end.
            var currentBetaVersion = DatabaseDeploymentController.GetBetaVersion(dataCollection.Client);
            for (var i = 0; i < batches.Count; i++)
            {
                SplashScreenFactory.SetProgress(i, batches.Count);
                // Passing the stored beta number to ExecuteSqlScript is the only difference from
                // the batch call of the normal step.
                databaseDeploymentController.ExecuteSqlScript(dataCollection.Client, batches[i], executionLog, currentBetaVersion);
            }

            executionLog.AppendLine("Update done!");
            databaseDeploymentController.UpdateDatabaseVersion(dataCollection.Client, versionAfterUpdate);
            // Unlike the normal step, which writes 0, this records the application's BETA_VERSION,
            // which GetBetaVersion returns to the version check on the next start.
            databaseDeploymentController.UpdateBetaVersion(dataCollection.Client, AppDataFiles.BETA_VERSION);

            executionLog.AppendLine($"*Update beta database finished!*");
            DatabaseDeploymentController.WriteUpdateLog(AppDataFiles.APPLICATION_FOLDER, executionLog.ToString());

            SplashScreenFactory.StopSplashScreen();
        }

        /// <summary>
        /// Writes the server's version string to the exception log using MySQL's SHOW VARIABLES
        /// syntax. Any failure, such as another server dialect, a failed connection or an empty
        /// result where reader["Value"] is read after a false Read, is swallowed so startup is
        /// never blocked here.
        /// </summary>
        public static void LogDatabaseServerVersion(DatabaseApi.Adapter.Database client)
        {
            try
            {
                using (var cnn = client.CreateOpenConnection())
                {
                    using (var cmd = client.CreateCommand("SHOW VARIABLES LIKE 'version';", cnn))
                    {
                        var reader = cmd.ExecuteReader();
                        reader.Read();
                        ExceptionLog.Log("Database Server Version: " + reader["Value"]);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Normalises the connected schema in five splash-labelled phases on one connection: column
        /// character sets, database and table defaults, the reflection-derived type script,
        /// hashcode indexes and ANALYZE. Each phase, and each table or statement inside phases 1, 3
        /// and 4, has its own try/catch that logs and continues, so one failing table does not stop
        /// the others; the outer catch covers opening the connection and listing tables.
        /// </summary>
        private static void UpdateCollations(DatabaseApi.Adapter.Database client, Configuration configuration)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen();
                SplashScreenFactory.SetCurrentStateInfo("DB-Optimierung");

                //Check for database collation issues
                string sql = @"SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_SCHEMA = '{0}' ORDER BY TABLE_NAME;";
                // tables is filled once and reused by phases 1, 2 and 5.
                var tables = new List<string>();
                using (var cnn = client.CreateOpenConnection())
                {
                    // The schema name comes from the open connection's Database, so only tables of
                    // the schema the client is connected to are touched.
                    sql = string.Format(sql, cnn.Database);
                    using (var cmd = client.CreateCommand(sql, cnn))
                    {
                        // 25 * 60 * 60 + 1 = 90001 seconds, just over 25 hours, so long ALTERs on
                        // big tables are not cut off by the command timeout; every command here
                        // uses this value except those of phase 3.
                        cmd.CommandTimeout = 25 * 60 * 60 + 1;
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                tables.Add(ReaderConversion.ToString(reader, "TABLE_NAME"));
                            }
                        }
                    }

                    // Per-table column query, filled in with schema and table name; its columns
                    // are read by name below.
                    var sqlTable = @"SELECT COLUMN_NAME, COLUMN_TYPE, CHARACTER_SET_NAME, COLLATION_NAME, IS_NULLABLE, COLUMN_DEFAULT, EXTRA
                                                FROM information_schema.columns
                                                WHERE TABLE_SCHEMA = '{0}'
                                                AND TABLE_NAME = '{1}';";

                    // MariaDB reports COLUMN_DEFAULT as SQL (quoted literal, NULL or expression),
                    // MySQL as the bare value.
                    bool mariaDb;
                    // A server counts as MariaDB when its VERSION() string contains "MariaDB"; any
                    // other server is treated as MySQL.
                    using (var cmd = client.CreateCommand("SELECT VERSION();", cnn))
                    {
                        mariaDb = Convert.ToString(cmd.ExecuteScalar()).Contains("MariaDB");
                    }

                    // progress starts at -1 and is incremented before each report, so the first
                    // table reports 0 of tables.Count.
                    var progress = -1;
                    // Each phase closes the splash and opens it again before setting its own
                    // label.
                    SplashScreenFactory.StopSplashScreen();
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo("DB-Optimierung 1/5");
                    foreach (var table in tables)
                    {
                        try
                        {
                            progress++;
                            SplashScreenFactory.SetProgress(progress, tables.Count);
                            var alters = new List<string>();
                            var sqlWorkingTable = string.Format(sqlTable, cnn.Database, table);
                            using (var cmd = client.CreateCommand(sqlWorkingTable, cnn))
                            {
                                cmd.CommandTimeout = 25 * 60 * 60 + 1;
                                using (var reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        var column = ReaderConversion.ToString(reader, "COLUMN_NAME");
                                        var type = ReaderConversion.ToString(reader, "COLUMN_TYPE");
                                        var characterSet = ReaderConversion.ToString(reader, "CHARACTER_SET_NAME");
                                        var collation = ReaderConversion.ToString(reader, "COLLATION_NAME");
                                        var nullable = ReaderConversion.ToString(reader, "IS_NULLABLE");
                                        var columnDefault = ReaderConversion.ToString(reader, "COLUMN_DEFAULT");
                                        var extra = ReaderConversion.ToString(reader, "EXTRA");
                                        // MODIFY replaces the whole column definition, so
                                        // nullability and default are rebuilt here to survive the
                                        // charset change. && binds before ||, so no DEFAULT is
                                        // written when the default is null or MariaDB reports the
                                        // text NULL. MariaDB defaults and MySQL expression
                                        // defaults (EXTRA contains DEFAULT_GENERATED) are already
                                        // SQL and go inside DEFAULT ( ); plain MySQL values are
                                        // quoted, with backslashes and single quotes doubled.
                                        // Example: MySQL, IS_NULLABLE NO, default it's gives " NOT
                                        // NULL DEFAULT 'it''s'".
                                        var keepDefinition = (nullable == "NO" ? " NOT NULL" : "")
                                            + (columnDefault == null || mariaDb && columnDefault == "NULL" ? ""
                                                : mariaDb || extra != null && extra.Contains("DEFAULT_GENERATED") ? $" DEFAULT ({columnDefault})"
                                                : $" DEFAULT '{columnDefault.Replace("\\", "\\\\").Replace("'", "''")}'");

                                        // IsDeleted columns are always skipped, and a Deleted
                                        // column is skipped unless its type is exactly tinyint(1).
                                        if (column == "IsDeleted") continue;
                                        if (column == "Deleted" && type != "tinyint(1)") continue;

                                        // Only columns with a character set are considered;
                                        // numeric and date columns have none in information_schema
                                        // and are left alone.
                                        if (!string.IsNullOrEmpty(characterSet))
                                        {
                                            // Any column whose name contains Hashcode but does not
                                            // end with Hashcodes is forced to CHAR(40) ascii,
                                            // replacing its original type; it is left alone only
                                            // when it is already ascii char(40). Example:
                                            // ObjHashcode varchar(255) utf8mb4 becomes CHAR(40)
                                            // CHARACTER SET ascii.
                                            if (column.Contains("Hashcode")
                                                && !column.EndsWith("Hashcodes"))
                                            {
                                                if (characterSet != "ascii" || type != "char(40)")
                                                {
                                                    alters.Add($"MODIFY `{column}` CHAR(40) CHARACTER SET ascii{keepDefinition}");
                                                }
                                            }
                                            else if (characterSet != "utf8mb4" || collation != "utf8mb4_0900_ai_ci")
                                            {
                                                // All other text columns keep their type and move to
                                                // utf8mb4 with utf8mb4_0900_ai_ci, unless both
                                                // charset and collation already match.
                                                alters.Add($"MODIFY `{column}` {type} CHARACTER SET utf8mb4 COLLATE utf8mb4_0900_ai_ci{keepDefinition}");
                                            }
                                        }
                                    }
                                }
                            }

                            if (alters.Count > 0)
                            {
                                // All changes of one table go into a single ALTER TABLE with
                                // comma-separated MODIFY clauses, so each table gets exactly one
                                // statement.
                                var sqlAlter = $"ALTER TABLE `{table}` \n{string.Join(",\n", alters)}; ";
                                using (var cmdAlter = client.CreateCommand(sqlAlter, cnn))
                                {
                                    cmdAlter.CommandTimeout = 25 * 60 * 60 + 1;
                                    cmdAlter.ExecuteNonQuery();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing table is logged and the loop moves on to the next table;
                            // its progress count has already advanced.
                            ex.Log();
                        }
                    }
                    SplashScreenFactory.StopSplashScreen();
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo("DB-Optimierung 2/5");

                    try
                    {
                        // Phase 2 sets the database default charset and collation (two statements
                        // in one command), then in a separate try every table's default charset,
                        // so a failure in one does not skip the other. Both change only defaults
                        // for future tables and columns; existing columns were handled in phase 1.
                        var sqlDb = $"ALTER DATABASE `{cnn.Database}` CHARSET utf8mb4; ALTER DATABASE `{cnn.Database}` CHARACTER SET = utf8mb4 COLLATE utf8mb4_0900_ai_ci;";
                        using (var cmd = client.CreateCommand(sqlDb, cnn))
                        {
                            cmd.CommandTimeout = 25 * 60 * 60 + 1;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }


                    try
                    {
                        // One command carries the ALTER for every table, so a failure is logged
                        // once for the whole batch.
                        var sql2 = new StringBuilder();
                        foreach (var table in tables)
                        {
                            sql2.AppendLine($"ALTER TABLE `{table}` DEFAULT CHARSET utf8mb4;");
                        }
                        using (var cmd = client.CreateCommand(sql2.ToString(), cnn))
                        {
                            cmd.CommandTimeout = 25 * 60 * 60 + 1;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }

                    SplashScreenFactory.StopSplashScreen();
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo("DB-Validierung");

                    try
                    {
                        // The DB-Validierung label stays up while the script is built, which
                        // queries the schema once per mapped property; phase 3 runs only when the
                        // returned script is non-empty.
                        var scriptSmooth = CreateSmoothDatabaseScript(client, configuration);
                        if (!string.IsNullOrEmpty(scriptSmooth))
                        {
                            SplashScreenFactory.StopSplashScreen();
                            SplashScreenFactory.ShowSplashScreen();
                            SplashScreenFactory.SetCurrentStateInfo("DB-Optimierung 3/5");
                            // The splitter contains no regex metacharacters, so Regex.Split cuts
                            // on it literally, giving one chunk per storable class needing changes
                            // plus the remainder after the last splitter; each chunk runs as one
                            // command.
                            var smoothSqlCommands = Regex.Split(scriptSmooth, SMOOTH_SPLITTER).ToList();
                            progress = -1;
                            foreach (var smoothSqlCommand in smoothSqlCommands)
                            {
                                try
                                {
                                    progress++;
                                    SplashScreenFactory.SetProgress(progress, smoothSqlCommands.Count);
                                    using (var cmd = client.CreateCommand(smoothSqlCommand, cnn))
                                    {
                                        // This phase allows 250 * 60 * 60 + 1 = 900001 seconds,
                                        // ten times the other commands, since a chunk can hold
                                        // several table-wide UPDATEs plus an ALTER.
                                        cmd.CommandTimeout = 250 * 60 * 60 + 1;
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing chunk is logged and the next chunk still runs.
                                    ex.Log();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }

                    
                    // progress restarts at -1 for phase 4, which reports against the number of
                    // index statements found.
                    progress = -1;
                    SplashScreenFactory.StopSplashScreen();
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo("DB-Optimierung 4/5");

                    //create hashcode indices
                    var createIndices = new List<string>();
                    try
                    {
                        // Generates one CREATE INDEX statement for each table in the current
                        // schema that has a Hashcode column together with a Deleted or IsDeleted
                        // column but no index containing both. The LEFT JOIN against per-index
                        // column lists from STATISTICS with IS NULL keeps only uncovered pairs,
                        // and FIND_IN_SET accepts the two columns at any position in an index.
                        // Example: a table Item with Hashcode and Deleted and no such index yields
                        // CREATE INDEX `Hashcode_Deleted` ON `Item` (`Hashcode`, `Deleted`);
                        var sqlIndices = @"
                            SELECT CONCAT( 'CREATE INDEX `Hashcode_Deleted` ON `', c1.Table_Name,'` (`',c1.Column_Name,'`, `',c2.Column_Name,'`);') AS CI
                            FROM INFORMATION_SCHEMA.Columns c1
                            INNER JOIN INFORMATION_SCHEMA.Columns c2
	                            ON c1.Table_Name = c2.Table_Name
                                AND c1.Table_Schema = c2.Table_Schema
                            LEFT JOIN (
	                            SELECT Table_Schema, Table_Name, Index_Name, GROUP_CONCAT( Column_Name ) as Columns
	                            FROM INFORMATION_SCHEMA.STATISTICS
	                            GROUP BY Table_Schema, Table_Name, Index_Name
	                            ORDER BY SEQ_IN_INDEX
                            ) AS i
	                            ON i.Table_Name = c1.Table_Name
                                AND i.Table_Schema = c1.Table_Schema
                                AND FIND_IN_SET(c1.Column_Name, i.Columns)
                                AND FIND_IN_SET(c2.Column_Name, i.Columns)
                            WHERE c1.Table_Schema = DATABASE()
                            AND c1.Column_Name = 'Hashcode'
	                            AND ( c2.Column_Name = 'Deleted'
                                OR c2.Column_Name = 'IsDeleted'
                            )
                            AND i.Table_Name IS NULL;";

                        using (var cmd = client.CreateCommand(sqlIndices, cnn))
                        {
                            cmd.CommandTimeout = 25 * 60 * 60 + 1;
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Only the generated statement text (column CI) is kept; the
                                    // reader must be closed before another command runs on the
                                    // same connection, so statements are collected first and
                                    // executed afterwards.
                                    createIndices.Add(ReaderConversion.ToString(reader, "CI"));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    
                    // Each index is created in its own command and try, so one failure, for
                    // example a name already used on that table, does not stop the others.
                    foreach (var indexCommand in createIndices)
                    {
                        try
                        {
                            progress++;
                            SplashScreenFactory.SetProgress(progress, createIndices.Count);
                            using (var cmd = client.CreateCommand(indexCommand, cnn))
                            {
                                cmd.CommandTimeout = 25 * 60 * 60 + 1;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.Log();
                        }
                    }
                    
                    SplashScreenFactory.StopSplashScreen();
                    SplashScreenFactory.ShowSplashScreen();
                    SplashScreenFactory.SetCurrentStateInfo("DB-Optimierung 5/5");
                    // Phase 5 refreshes statistics for every listed table in one ANALYZE TABLE;
                    // the names are joined with ", " without backquotes.
                    var analyzeTable = $"ANALYZE TABLE {string.Join(", ", tables)} ;";
                    try
                    {
                        using (var cmd = client.CreateCommand(analyzeTable, cnn))
                        {
                            cmd.CommandTimeout = 25 * 60 * 60 + 1;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-phase handlers, such as opening the connection
                // or listing tables; CheckDatabaseVersionAndUpdate then goes on to SpecialUpdate.
                ex.Log();
            }
        }

        /// <summary>
        /// Each storable class's block in the generated script ends with this line; it starts with
        /// "-- ", MySQL's comment marker, so the script remains valid SQL if run whole, and
        /// UpdateCollations splits on it to run blocks separately.
        /// </summary>
        private const string SMOOTH_SPLITTER = "-- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- --";

        /// <summary>
        /// Builds a migration script that aligns column types, nullability and defaults with the
        /// default values of storable classes. For each class whose assembly-qualified name
        /// contains DataWarehouse and which has a parameterless constructor, a fresh instance
        /// supplies the expected default of each mapped bool, int, enum, decimal and DateTime
        /// property (and their nullable forms), and information_schema supplies the actual column.
        /// Returns one transaction block per class needing changes, separated by SMOOTH_SPLITTER,
        /// or an empty string when nothing differs or the scan failed; nothing is executed here.
        /// </summary>
        public static string CreateSmoothDatabaseScript(DatabaseApi.Adapter.Database client, Configuration configuration)
        {
            var result = "";

            // Set only when the current account has Super_priv = 'Y'; then every block opens with
            // SET SESSION SQL_LOG_BIN = 0, which keeps the changes out of the binary log.
            var dropGtidExecutedTableScript = false;
            try
            {
                // With a read replica configured the privilege query is skipped and the flag stays
                // false.
                if (!configuration.MySqlUseReadReplica)
                {
                    // Looks up the current account's row in mysql.user by splitting CURRENT_USER()
                    // at '@' into user and host; any failure, including lacking access to
                    // mysql.user, leaves the flag false through the catch below.
                    var sql = @"SELECT 
    Super_priv 
FROM 
    mysql.user 
WHERE 
    user = SUBSTRING_INDEX(CURRENT_USER(), '@', 1) 
    AND host = SUBSTRING_INDEX(CURRENT_USER(), '@', -1);";
                    using (var cnn = client.CreateOpenConnection())
                    {
                        using (var cmd = client.CreateCommand(sql, cnn))
                        {
                            cmd.CommandTimeout = 25 * 60 * 60 + 1;
                            var value = cmd.ExecuteScalar();
                            // Only the exact string Y counts; no row (null) or N leaves binary
                            // logging on.
                            if (value != null && value.ToString() == "Y")
                            {
                                dropGtidExecutedTableScript = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            try
            {
                // The first three lists collect diagnostics during the scan; sbSql accumulates the
                // script itself.
                var missingConstructor = new List<string>();
                var undefinedColumns = new List<string>();
                var logDatabaseChanges = new List<string>();
                var sbSql = new StringBuilder();

                // Only assemblies already loaded into the AppDomain are scanned, so a storable
                // class in an assembly not yet loaded is not covered.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (var type in TryGetTypes(assembly))
                    {
                        // AssemblyQualifiedName includes the assembly name, so this test matches
                        // either a DataWarehouse namespace or a DataWarehouse assembly.
                        if (type.AssemblyQualifiedName.Contains("DataWarehouse"))
                        {
                            var storableClassAttribute = type.GetCustomAttribute<StorableClass>();
                            if (storableClassAttribute != null)
                            {
                                // GetConstructor(Type.EmptyTypes) finds only a public
                                // parameterless constructor; a class without one cannot supply
                                // defaults and is skipped after being recorded.
                                var constructorInfo = type.GetConstructor(Type.EmptyTypes);
                                object objNew = null;
                                if (constructorInfo != null)
                                {
                                    // The fresh instance's property values are the defaults set by
                                    // initialisers and the constructor; they become the column
                                    // DEFAULT values.
                                    objNew = Activator.CreateInstance(type);
                                }
                                else
                                {
                                    missingConstructor.Add(type.ToString());
                                    continue;
                                }

                                // columnsNeedingNotNull holds UPDATEs that replace NULLs before a
                                // column becomes NOT NULL, columnsNeedingDefinitionChange holds
                                // CHANGE COLUMN clauses for one ALTER TABLE, and
                                // columnsNeedingVarcharChange holds ROUND updates for former float
                                // columns that run after the ALTER.
                                var columnsNeedingNotNull = new List<string>();
                                var columnsNeedingDefinitionChange = new List<string>();
                                var columnsNeedingVarcharChange = new List<string>();
                                foreach (var property in type.GetProperties())
                                {
                                    var storableProperty = property.GetCustomAttribute<StorableProperty>();
                                    if (storableProperty != null)
                                    {
                                        // Only plain scalar properties stored as a column of the
                                        // class's own table qualify: Type Normal, no collection
                                        // type and no separate TableName.
                                        if (storableProperty.Type == StorableProperty.StorableType.Normal
                                            && storableProperty.CollectionType == StorableProperty.CollectionDataType.None
                                            && string.IsNullOrEmpty(storableProperty.TableName))
                                        {
                                            // Inherited properties count only when declared on a
                                            // type whose name starts with StorableBase; properties
                                            // inherited from any other base class are skipped.
                                            if (property.DeclaringType == type
                                                || property.DeclaringType.Name.StartsWith("StorableBase"))
                                            {
                                                var columnName = property.Name;
                                                if (!string.IsNullOrEmpty(storableProperty.ColumnOverrideName))
                                                {
                                                    columnName = storableProperty.ColumnOverrideName;
                                                }
                                                // Matches either the column name or that name with
                                                // Hashcode appended, in the connection's current
                                                // schema; table and column names are placed directly
                                                // into the SQL text.
                                                var sql = @"
                                        SELECT DATA_TYPE, COLUMN_DEFAULT, IS_NULLABLE
                                        FROM information_schema.columns
                                        WHERE TABLE_SCHEMA = DATABASE()
                                        AND TABLE_NAME = '" + storableClassAttribute.TableName + @"'
                                        AND (COLUMN_NAME = '" + columnName + @"' OR COLUMN_NAME = '" + columnName + "Hashcode" + @"') ;";
                                                var sql1 = "";
                                                var sql2 = "";
                                                var sql3 = "";
                                                // A new connection is opened for every mapped
                                                // property, so the scan's cost grows with the number
                                                // of mapped properties.
                                                using (var cnn = client.CreateOpenConnection())
                                                {
                                                    using (var cmd = client.CreateCommand(sql, cnn))
                                                    {
                                                        cmd.CommandTimeout = 25 * 60 * 60 + 1;
                                                        using (var reader = cmd.ExecuteReader())
                                                        {
                                                            // Only the first row is read: DATA_TYPE,
                                                            // COLUMN_DEFAULT and IS_NULLABLE land in sql1, sql2
                                                            // and sql3. If both the plain and the Hashcode
                                                            // column exist, the query has no ORDER BY to fix
                                                            // which one comes first.
                                                            if (reader.Read())
                                                            {
                                                                sql1 = ReaderConversion.ToString(reader, "DATA_TYPE");
                                                                sql2 = ReaderConversion.ToString(reader, "COLUMN_DEFAULT");
                                                                sql3 = ReaderConversion.ToString(reader, "IS_NULLABLE");
                                                            }
                                                            else
                                                            {
                                                                undefinedColumns.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName);
                                                                // No matching column: the property is recorded as
                                                                // undefined, and continue leaves the using blocks
                                                                // and moves on to the next property.
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }
                                                // Each branch below compares type (sql1), default
                                                // (sql2) and nullability (sql3) with what the
                                                // property type demands and adds a CHANGE COLUMN
                                                // when any of them differs; a property type matches
                                                // at most one branch.
                                                var objValue = property.GetValue(objNew);
                                                // bool maps to TINYINT NOT NULL with default 0 or 1
                                                // from the instance. Example: default false and a
                                                // column tinyint NULL DEFAULT NULL give UPDATE … SET
                                                // `Col` = '0' WHERE `Col` IS NULL; plus CHANGE
                                                // COLUMN `Col` `Col` TINYINT NOT NULL DEFAULT 0.
                                                if (property.PropertyType == typeof(bool))
                                                {
                                                    var newValue = Convert.ToInt32((bool)objValue).ToString();

                                                    var hasChangedDataType = false;
                                                    if (sql1 != "tinyint")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != newValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        // A changed default is logged only when the column
                                                        // had one before; a missing default still forces the
                                                        // change.
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + newValue);
                                                        }
                                                    }

                                                    // A nullable column needs its NULLs filled before
                                                    // NOT NULL can be applied, so the UPDATE is queued
                                                    // and the CHANGE is forced.
                                                    if (sql3 != "NO")
                                                    {
                                                        hasChangedDataType = true;
                                                        columnsNeedingNotNull.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = '{newValue}' WHERE `{columnName}` IS NULL;");
                                                    }

                                                    if (hasChangedDataType)
                                                    {
                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` TINYINT NOT NULL DEFAULT {newValue}");
                                                    }
                                                }

                                                // bool? maps to nullable TINYINT; a null instance
                                                // value expects no default, so a tinyint column with
                                                // IS_NULLABLE YES and no default already matches.
                                                if (property.PropertyType == typeof(bool?))
                                                {
                                                    string boolValueConverted = "";
                                                    if (objValue == null)
                                                    {
                                                        boolValueConverted = null;
                                                    }
                                                    else
                                                    {
                                                        boolValueConverted = Convert.ToInt32((bool)objValue).ToString();
                                                    }
                                                    var hasChangedDataType = false;
                                                    if (sql1 != "tinyint")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != boolValueConverted)
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql3 != "YES")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (hasChangedDataType)
                                                    {
                                                        // The C# null becomes the SQL keyword NULL only
                                                        // after the comparison, so it was compared as null
                                                        // against a missing default.
                                                        if (boolValueConverted == null)
                                                        {
                                                            boolValueConverted = "NULL";
                                                        }
                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` TINYINT NULL DEFAULT {boolValueConverted}");
                                                    }
                                                }

                                                // int and every CLR enum map to INT NOT NULL with
                                                // the numeric default; an enum default is read
                                                // through Convert.ToInt32. Example: an enum default
                                                // with value 2 gives INT NOT NULL DEFAULT 2.
                                                if (property.PropertyType == typeof(int) || property.PropertyType.IsEnum)
                                                {
                                                    var intValue = "";
                                                    if (property.PropertyType == typeof(int))
                                                    {
                                                        intValue = Convert.ToInt32(objValue).ToString();
                                                    }
                                                    else if (property.PropertyType.IsEnum)
                                                    {
                                                        intValue = Convert.ToInt32((Enum)property.GetValue(objNew)).ToString();
                                                    }

                                                    var hasChangedDataType = false;
                                                    if (sql1 != "int")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != intValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + intValue);
                                                        }
                                                    }
                                                    if (sql3 != "NO")
                                                    {
                                                        hasChangedDataType = true;
                                                        columnsNeedingNotNull.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = '{intValue}' WHERE `{columnName}` IS NULL;");

                                                    }

                                                    if (hasChangedDataType)
                                                    {
                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` INT NOT NULL DEFAULT {intValue}");
                                                    }
                                                }

                                                // Only types whose direct base class is
                                                // TranslatableEnum count; they share this branch
                                                // with int? and are read through NumericValue.
                                                var isTranslatableEnum = property.PropertyType.BaseType == typeof(TranslatableEnum);
                                                if (property.PropertyType == typeof(int?) || isTranslatableEnum)
                                                {
                                                    var intValue = "";
                                                    if (objValue == null)
                                                    {
                                                        intValue = null;
                                                    }
                                                    else if (property.PropertyType == typeof(int?))
                                                    {
                                                        intValue = Convert.ToInt32(objValue).ToString();
                                                    }
                                                    else if (isTranslatableEnum)
                                                    {
                                                        intValue = ((TranslatableEnum)objValue).NumericValue.ToString();
                                                    }

                                                    var hasChangedDataType = false;
                                                    // A TranslatableEnum with a default, stored in a
                                                    // nullable int-like column, is made NOT NULL after
                                                    // its NULLs are filled. Example: NumericValue 3 in
                                                    // int NULL DEFAULT NULL gives UPDATE … = '3' WHERE …
                                                    // IS NULL and CHANGE … INT NOT NULL DEFAULT 3.
                                                    if (isTranslatableEnum && intValue != null && sql3 == "YES" && sql1.Contains("int"))
                                                    {
                                                        hasChangedDataType = true;
                                                        columnsNeedingNotNull.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = '{intValue}' WHERE `{columnName}` IS NULL;");
                                                    }
                                                    // A NOT NULL column is accepted for a
                                                    // TranslatableEnum that has a default, but forces a
                                                    // change for int? and for a null default, both of
                                                    // which need a nullable column.
                                                    if (sql3 != "YES")
                                                    {
                                                        if (intValue == null || isTranslatableEnum == false)
                                                        {
                                                            hasChangedDataType = true;
                                                        }
                                                    }

                                                    if (sql1 != "int")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != intValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + intValue);
                                                        }
                                                    }

                                                    if (hasChangedDataType)
                                                    {
                                                        var not = " ";
                                                        if (intValue == null)
                                                        {
                                                            intValue = "NULL";
                                                        }
                                                        else if (isTranslatableEnum)
                                                        {
                                                            not = " NOT ";
                                                        }
                                                        // The CHANGE is emitted only for int or tinyint
                                                        // columns or int? properties; a TranslatableEnum
                                                        // kept in any other column type is not converted
                                                        // even when the flags above were set.
                                                        if (sql1 == "int"
                                                            || sql1 == "tinyint" || property.PropertyType == typeof(int?))
                                                        {
                                                            columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` INT{not}NULL DEFAULT {intValue}");
                                                        }
                                                    }
                                                }

                                                // decimal maps to DECIMAL(25,15) NOT NULL.
                                                if (property.PropertyType == typeof(decimal))
                                                {
                                                    if (sql2 != null)
                                                    {
                                                        // A DECIMAL default comes back with its scale
                                                        // digits, so trailing zeros and then a trailing dot
                                                        // are trimmed before comparing. Example:
                                                        // "1.500000000000000" becomes "1.5" and
                                                        // "0.000000000000000" becomes "0", matching 1.5m and
                                                        // 0m as printed below.
                                                        sql2 = sql2.TrimEnd("0".ToCharArray()).TrimEnd(".".ToCharArray());
                                                    }

                                                    var decimalValue = Convert.ToDecimal(objValue).ToString();
                                                    // decimal.ToString uses the current culture, so a
                                                    // comma separator such as "1,5" is turned into "1.5"
                                                    // to match SQL notation.
                                                    decimalValue = decimalValue.Replace(",", ".");

                                                    var hasChangedDataType = false;
                                                    if (sql1 != "decimal")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != decimalValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + decimalValue);
                                                        }
                                                    }
                                                    if (sql3 != "NO")
                                                    {
                                                        hasChangedDataType = true;
                                                        columnsNeedingNotNull.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = '{decimalValue}' WHERE `{columnName}` IS NULL;");
                                                    }

                                                    if (hasChangedDataType)
                                                    {
                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` DECIMAL(25,15) NOT NULL DEFAULT {decimalValue}");
                                                    }
                                                    // A former float column gets its values rounded to
                                                    // five places; this UPDATE sits in the third list
                                                    // and runs after the ALTER, on values already
                                                    // converted to decimal.
                                                    if (sql1 == "float")
                                                    {
                                                        columnsNeedingVarcharChange.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = ROUND( `{columnName}`, 5 );");
                                                    }
                                                }

                                                // decimal? follows the decimal rules but maps to a
                                                // nullable column; a null instance value is compared
                                                // as null against a missing default and written as
                                                // DEFAULT NULL.
                                                if (property.PropertyType == typeof(decimal?))
                                                {
                                                    if (sql2 != null)
                                                    {
                                                        sql2 = sql2.TrimEnd("0".ToCharArray()).TrimEnd(".".ToCharArray());
                                                    }

                                                    var decimalValue = "";
                                                    if (objValue == null)
                                                    {
                                                        decimalValue = null;
                                                    }
                                                    else
                                                    {
                                                        decimalValue = Convert.ToDecimal(objValue).ToString();
                                                        decimalValue = decimalValue.Replace(",", ".");
                                                    }
                                                    var hasChangedDataType = false;
                                                    if (sql1 != "decimal")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != decimalValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + decimalValue);
                                                        }
                                                    }
                                                    if (sql3 != "YES")
                                                    {
                                                        hasChangedDataType = true;

                                                    }
                                                    if (hasChangedDataType)
                                                    {
                                                        if (decimalValue == null)
                                                        {
                                                            decimalValue = "NULL";
                                                        }

                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` DECIMAL(25,15) NULL DEFAULT {decimalValue}");
                                                    }

                                                    if (sql1 == "float")
                                                    {
                                                        columnsNeedingVarcharChange.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = ROUND( `{columnName}`, 5 );");
                                                    }
                                                }

                                                // DateTime maps to a NOT NULL DATETIME column; the
                                                // default is first formatted as yyyy-MM-dd HH:mm:ss.
                                                if (property.PropertyType == typeof(DateTime))
                                                {
                                                    var dateTimeValue = ((DateTime)objValue).ToString("yyyy-MM-dd HH:mm:ss");
                                                    // When property.Name.In(...) returns true for the
                                                    // list Created, Changed, DateChanged, DateCreated,
                                                    // or the instance default falls on today's date, the
                                                    // default becomes CURRENT_TIMESTAMP; otherwise
                                                    // ".000000" is appended to match how a DATETIME(6)
                                                    // default is reported. Example: DateTime.MinValue
                                                    // gives 0001-01-01 00:00:00.000000.
                                                    if (property.Name.In(new[] { "Created", "Changed", "DateChanged", "DateCreated" })
                                                        || ((DateTime)objValue).Date == DateTime.Now.Date)
                                                    {
                                                        dateTimeValue = "CURRENT_TIMESTAMP";
                                                    }
                                                    else
                                                    {
                                                        dateTimeValue += ".000000";
                                                    }
                                                    var hasChangedDataType = false;
                                                    if (sql1 != "datetime")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != dateTimeValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + dateTimeValue);
                                                        }
                                                    }

                                                    // CURRENT_TIMESTAMP keeps plain DATETIME; a fixed
                                                    // default needs DATETIME(6) and is quoted only now,
                                                    // after the comparison with the unquoted server
                                                    // default.
                                                    var type2 = "DATETIME";
                                                    if (dateTimeValue != "CURRENT_TIMESTAMP" && dateTimeValue != "NULL")
                                                    {
                                                        type2 = "DATETIME(6)";
                                                        dateTimeValue = "'" + dateTimeValue + "'";
                                                    }

                                                    if (sql3 != "NO")
                                                    {
                                                        hasChangedDataType = true;
                                                        // NULLs are filled with the same expression, so for
                                                        // CURRENT_TIMESTAMP they get the time the UPDATE
                                                        // runs.
                                                        columnsNeedingNotNull.Add($"UPDATE {storableClassAttribute.TableName} SET `{columnName}` = {dateTimeValue} WHERE `{columnName}` IS NULL;");
                                                    }
                                                    if (hasChangedDataType)
                                                    {
                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` {type2} NOT NULL DEFAULT {dateTimeValue}");
                                                    }
                                                }

                                                // DateTime? follows the DateTime rules but maps to a
                                                // nullable column; a null instance default whose
                                                // name does not pass the name check becomes DEFAULT
                                                // NULL with plain DATETIME.
                                                if (property.PropertyType == typeof(DateTime?))
                                                {
                                                    var dateTimeValue = "";
                                                    if (objValue == null)
                                                    {
                                                        dateTimeValue = null;
                                                    }
                                                    else
                                                    {
                                                        dateTimeValue = ((DateTime)objValue).ToString("yyyy-MM-dd HH:mm:ss");
                                                    }
                                                    if (property.Name.In(new[] { "Created", "Changed", "DateChanged", "DateCreated" })
                                                        || (objValue != null && ((DateTime)objValue).Date == DateTime.Now.Date))
                                                    {
                                                        dateTimeValue = "CURRENT_TIMESTAMP";
                                                    }
                                                    else if (dateTimeValue != null)
                                                    {
                                                        dateTimeValue += ".000000";
                                                    }
                                                    var hasChangedDataType = false;
                                                    if (sql1 != "datetime")
                                                    {
                                                        hasChangedDataType = true;
                                                    }
                                                    if (sql2 != dateTimeValue)
                                                    {
                                                        hasChangedDataType = true;
                                                        if (sql2 != null)
                                                        {
                                                            logDatabaseChanges.Add(type + " - " + storableClassAttribute.TableName + " - " + columnName + " - " + sql2 + " to " + dateTimeValue);
                                                        }
                                                    }
                                                    if (sql3 != "YES")
                                                    {
                                                        hasChangedDataType = true;
                                                    }

                                                    if (hasChangedDataType)
                                                    {
                                                        if (dateTimeValue == null)
                                                        {
                                                            dateTimeValue = "NULL";
                                                        }

                                                        var type2 = "DATETIME";
                                                        if (dateTimeValue != "CURRENT_TIMESTAMP" && dateTimeValue != "NULL")
                                                        {
                                                            type2 = "DATETIME(6)";
                                                            dateTimeValue = "'" + dateTimeValue + "'";
                                                        }

                                                        columnsNeedingDefinitionChange.Add($"CHANGE COLUMN `{columnName}` `{columnName}` {type2} NULL DEFAULT {dateTimeValue}");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // A block is written for this class only if any list is non-empty:
                                // optional SQL_LOG_BIN off, START TRANSACTION, NULL-filling
                                // UPDATEs, one ALTER TABLE, ROUND updates, COMMIT and the
                                // splitter. This order fills NULLs before NOT NULL is imposed and
                                // rounds values only after conversion.
                                if (columnsNeedingNotNull.Count > 0 || columnsNeedingDefinitionChange.Count > 0 || columnsNeedingVarcharChange.Count > 0)
                                {
                                    if (dropGtidExecutedTableScript)
                                    {
                                        sbSql.AppendLine("SET SESSION SQL_LOG_BIN = 0;");
                                    }
                                    sbSql.AppendLine("START TRANSACTION;");
                                    sbSql.AppendLine();
                                }

                                if (columnsNeedingNotNull.Count > 0)
                                {
                                    var sqlTypedExec = string.Join("\n", columnsNeedingNotNull);
                                    sbSql.AppendLine(sqlTypedExec);
                                    sbSql.AppendLine();
                                }

                                if (columnsNeedingDefinitionChange.Count > 0)
                                {
                                    // All definition changes of the class's table go into one
                                    // ALTER TABLE, joined with ",\n".
                                    var sqlTypedExec = "ALTER TABLE " + storableClassAttribute.TableName + " \n"
                                        + string.Join(",\n", columnsNeedingDefinitionChange) + ";";
                                    sbSql.AppendLine(sqlTypedExec);
                                    sbSql.AppendLine();
                                }

                                if (columnsNeedingVarcharChange.Count > 0)
                                {
                                    var sqlTypedExec = string.Join("\n", columnsNeedingVarcharChange);
                                    sbSql.AppendLine(sqlTypedExec);
                                    sbSql.AppendLine();
                                }

                                if (columnsNeedingNotNull.Count > 0 || columnsNeedingDefinitionChange.Count > 0 || columnsNeedingVarcharChange.Count > 0)
                                {
                                    // COMMIT followed by SMOOTH_SPLITTER closes the block, so
                                    // splitting on the splitter yields whole transaction blocks.
                                    sbSql.AppendLine("COMMIT;");
                                    sbSql.AppendLine(SMOOTH_SPLITTER);
                                }
                            }
                        }
                    }
                }

                // An empty builder leaves result as the empty string, which UpdateCollations
                // treats as nothing to run; an exception anywhere in the scan jumps past this, so
                // a partial script is never returned.
                if (sbSql.Length > 0)
                {
                    result = sbSql.ToString();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return result;
        }

        /// <summary>
        /// Lists an assembly's types for the scan without letting a broken assembly end it.
        /// </summary>
        private static IEnumerable<Type> TryGetTypes(Assembly assembly)
        {
            try
            {
                // Assemblies whose full name starts with Microsoft are skipped outright.
                if (assembly.FullName.StartsWith("Microsoft")) return Enumerable.Empty<Type>();
                return assembly.GetLoadableTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, Types holds the loaded ones and null in place of
                // the others; the nulls are filtered out so the caller never dereferences a null
                // type.
                return e.Types.Where(t => t != null);
            }
            catch
            {
                // Any other failure yields no types for that assembly, and the scan goes on with
                // the next one.
                return Enumerable.Empty<Type>();
            }
        }
    }
}
