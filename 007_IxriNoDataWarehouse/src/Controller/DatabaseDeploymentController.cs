using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Webservice.Controller;
using IxriNo.DataWarehouse.Webservice.Models;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Creates, updates and registers the database. The schema ships as the embedded resources
    /// IxriNo.DataWarehouse.Resources.deploy-script-mysql.sql / deploy-script-sqlite.sql, the
    /// update steps as patch-script-*.sql next to them.
    /// Version and registration live in the one row of sys_settings: A = master key the database
    /// is registered with, B = database version (major * 1000 + minor, e.g. 132000), C = 1 while
    /// the registration is enabled, D = number of sessions allowed at a time, BetaVersion = beta
    /// number of the last beta update (0 after a release update).
    /// </summary>
    public class DatabaseDeploymentController
    {
        public const string RESOURCE_PREFIX = "IxriNo.DataWarehouse.Resources.";
        public const string DEPLOY_SCRIPT_MYSQL = RESOURCE_PREFIX + "deploy-script-mysql.sql";
        public const string DEPLOY_SCRIPT_SQLITE = RESOURCE_PREFIX + "deploy-script-sqlite.sql";
        public const string UPDATE_LOG_FILE = "database_update_log.txt";

        private const string BETA_MARKER = "-- BETA ";
        private const int SYNCHRONIZING_LOG_DAYS_KEPT = 7;

        #region Version

        /// <summary>
        /// Version of the database (e.g. 132000); 0 when there is no database, no schema or no
        /// settings row yet.
        /// </summary>
        public static int GetDatabaseVersion(Database client)
        {
            return ReadSettingsInt(client, "B");
        }

        /// <summary>
        /// The major part of a version, which is the part the schema depends on: 132000 gives 132.
        /// </summary>
        public static int GetVersionDatabasePart(int version)
        {
            return version / 1000;
        }

        public static int GetBetaVersion(Database client)
        {
            return ReadSettingsInt(client, "BetaVersion");
        }

        /// <summary>
        /// Compares the beta numbers of program and database of the same major version: a beta
        /// program needs an update while the database is behind its beta number, and a release
        /// program (beta 0) needs one while the database still carries a beta. betaUpdateOfficial
        /// tells that the update runs from or to a release, so the previous script is run again.
        /// </summary>
        public static void VersionCheck(int dataVersion, int appVersionMajor, int dbVersionBetaVersion, int appVersionBetaVersion, ref bool versionDataOk, ref bool betaUpdateOfficial)
        {
            if (dataVersion != appVersionMajor)
            {
                return;
            }

            if (appVersionBetaVersion > 0 && dbVersionBetaVersion < appVersionBetaVersion)
            {
                versionDataOk = false;
                betaUpdateOfficial = dbVersionBetaVersion == 0;
            }
            else if (appVersionBetaVersion == 0 && dbVersionBetaVersion > 0)
            {
                versionDataOk = false;
                betaUpdateOfficial = true;
            }
        }

        public void UpdateDatabaseVersion(Database client, int version)
        {
            WriteSettingsValue(client, "B", version);
        }

        public void UpdateBetaVersion(Database client, int betaVersion)
        {
            WriteSettingsValue(client, "BetaVersion", betaVersion);
        }

        #endregion

        #region Deployment

        public static bool DatabaseMySqlIsDeployed(Database client)
        {
            return CountRows(client, "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = @tableName;") > 0;
        }

        public static bool DatabaseSqliteIsDeployed(Database client)
        {
            return CountRows(client, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @tableName;") > 0;
        }

        public static bool ConnectionIsValid(Database client)
        {
            try
            {
                using (var connection = client.CreateOpenConnection())
                {
                    return connection.State == ConnectionState.Open;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Sets the server variables the program relies on (large packets for documents, stored
        /// functions with binary logging). Needs the SUPER privilege; false when the server refused.
        /// </summary>
        public bool SetServerVariables(Configuration configuration, Database client)
        {
            try
            {
                ExecuteNonQuery(client, "SET GLOBAL max_allowed_packet = 1073741824;");
                ExecuteNonQuery(client, "SET GLOBAL log_bin_trust_function_creators = 1;");
                return true;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Creates the schema in the database of the client and writes the settings row with the
        /// version of this program. The database itself must exist. The row starts unregistered
        /// and without sessions; registering (RegisterDatabase) and the licence service enable it.
        /// </summary>
        public bool DeployDatabaseMySql(Configuration configuration, Database client, string isoCode)
        {
            var log = new StringBuilder();
            log.AppendLine($"Deploy MySQL database ({isoCode})");
            var success = DeployDatabase(client, DEPLOY_SCRIPT_MYSQL, log, isoCode);
            WriteUpdateLog(AppDataFiles.APPLICATION_FOLDER, log.ToString());
            return success;
        }

        /// <summary>
        /// Creates the SQLite file at configuration.SqliteFilePath with the schema and the settings
        /// row.
        /// </summary>
        public void DeployDatabaseSqlite(Configuration configuration, string isoCode, StringBuilder log)
        {
            log.AppendLine($"Deploy SQLite database {configuration.SqliteFilePath} ({isoCode})");
            var directory = Path.GetDirectoryName(configuration.SqliteFilePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            Database client = new SqliteApi.Adapter.SQLiteDatabase(configuration.SqliteFilePath, AppDataFiles.PROCEDURE_FILE_PATH);
            if (!DeployDatabase(client, DEPLOY_SCRIPT_SQLITE, log, isoCode))
            {
                throw new Exception("Deployment of the SQLite database failed, see " + UPDATE_LOG_FILE);
            }
        }

        private bool DeployDatabase(Database client, string scriptResource, StringBuilder log, string isoCode)
        {
            var script = ReadResource(scriptResource);
            if (script == null)
            {
                log.AppendLine("Missing resource " + scriptResource);
                return false;
            }

            var success = true;
            foreach (var statement in SplitSqlScript(script))
            {
                try
                {
                    ExecuteNonQuery(client, statement);
                }
                catch (Exception ex)
                {
                    success = false;
                    log.AppendLine("Error: " + ex.Message);
                    log.AppendLine(statement);
                }
            }

            if (success && ReadSettingsCount(client) == 0)
            {
                // The settings the code reads without a check: the default country (that of the
                // language, e.g. DE for de-de), the default currency (euro, as SEPA pays) and the
                // SEPA reason (the invoice number).
                ExecuteNonQuery(client, "INSERT INTO sys_settings (A, B, C, D, BetaVersion, DefaultCountry, DefaultCurrency, SEPAReasonFormat) VALUES (@a, @b, @c, @d, @betaVersion, @defaultCountry, @defaultCurrency, @sepaReasonFormat);",
                    new Dictionary<string, object> { { "@a", string.Empty }, { "@b", AppDataFiles.VERSION }, { "@c", 0 }, { "@d", 0 }, { "@betaVersion", AppDataFiles.BETA_VERSION },
                        { "@defaultCountry", isoCode.Substring(isoCode.LastIndexOf('-') + 1).ToUpperInvariant() }, { "@defaultCurrency", Currency.Eur.NumericValue }, { "@sepaReasonFormat", "$Identifier" } });
                DeployExportableProperties(client);
            }

            log.AppendLine(success ? "Deployment finished" : "Deployment finished with errors");
            return success;
        }

        /// <summary>
        /// Fills the catalogue of exportable properties (sys_exportableproperties) that templates,
        /// the print dialog, the list exports and the SEPA reason resolve: for every owner type
        /// with a class, each stored property of the class holding a plain value and each text
        /// block (rich text), placeholder "$" + name, translated by its name; a list of exportables
        /// (the positions of a process) as a table, with the settable properties of its items as
        /// its columns.
        /// </summary>
        private static void DeployExportableProperties(Database client)
        {
            bool HoldsValue(PropertyInfo info) => info.PropertyType == typeof(string) || info.PropertyType.IsValueType;
            Property Entry(OwnerType ownerType, PropertyInfo info, string subObject, Property.PropertyContentType contentType) => new Property
            {
                OwnerType = ownerType, PropertyName = info.Name, SubObject = subObject, RtfPlaceholder = "$" + info.Name, PropertyTranslationCode = info.Name, ContentType = contentType,
            };

            var properties = new List<object>();
            var ownerTypes = typeof(OwnerType).GetFields(BindingFlags.Public | BindingFlags.Static).Select(field => field.GetValue(null)).OfType<OwnerType>();
            foreach (var ownerType in ownerTypes.Where(ownerType => ownerType.ForType != null).DistinctBy(ownerType => ownerType.ForType))
            {
                foreach (var info in ownerType.ForType.GetProperties())
                {
                    if (typeof(IEnumerable<IExportable>).IsAssignableFrom(info.PropertyType))
                    {
                        properties.Add(Entry(ownerType, info, null, Property.PropertyContentType.Storables));
                        properties.AddRange(info.PropertyType.GetGenericArguments().SelectMany(item => item.GetProperties()).Where(column => column.CanWrite && HoldsValue(column))
                            .Select(column => Entry(ownerType, column, info.Name, Property.PropertyContentType.String)));
                    }
                    else if (info.PropertyType == typeof(TextBlock) || HoldsValue(info) && info.IsDefined(typeof(StorableProperty), true))
                    {
                        properties.Add(Entry(ownerType, info, null, info.PropertyType == typeof(TextBlock) ? Property.PropertyContentType.RtfString : Property.PropertyContentType.String));
                    }
                }
            }
            new GenericStorableController { CommandProvider = new IxrinoDatabaseCommandProvider(() => client) }.Save(properties);
        }

        #endregion

        #region Registration

        /// <summary>
        /// True when the settings row carries a master key and is enabled.
        /// </summary>
        public static bool DatabaseIsRegistered(Database client)
        {
            try
            {
                var registered = false;
                RunCommand(client, "SELECT A, C FROM sys_settings LIMIT 1;", null, command =>
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            registered = !string.IsNullOrEmpty(reader.ToString("A")) && reader.ToInt32("C") == 1;
                        }
                    }
                });
                return registered;
            }
            catch (Exception ex)
            {
                ex.Log();
                return false;
            }
        }

        /// <summary>
        /// Registers the database with the master key. The key must be activated at the
        /// registration service first; otherwise nothing is written and an exception tells why.
        /// </summary>
        public static void RegisterDatabase(Configuration configuration, Database client, string masterKey)
        {
            if (string.IsNullOrEmpty(masterKey))
            {
                throw new ArgumentException("No master key given", nameof(masterKey));
            }

            if (!MasterKeyIsActivated(configuration, masterKey))
            {
                throw new Exception("The registration service did not confirm the master key; the database stays unregistered.");
            }

            if (ReadSettingsCount(client) == 0)
            {
                ExecuteNonQuery(client, "INSERT INTO sys_settings (A, B, C, D, BetaVersion) VALUES (@a, @b, 1, 0, @betaVersion);",
                    new Dictionary<string, object> { { "@a", masterKey }, { "@b", GetDatabaseVersion(client) }, { "@betaVersion", GetBetaVersion(client) } });
            }
            else
            {
                ExecuteNonQuery(client, "UPDATE sys_settings SET A = @a, C = 1;", new Dictionary<string, object> { { "@a", masterKey } });
            }
        }

        private static bool MasterKeyIsActivated(Configuration configuration, string masterKey)
        {
            var request = new HttpXmlRequest()
            {
                Action = "CheckMasterKeyActivationRequest",
                Parameters =
                {
                    new Parameter() { Key = "MasterKey", Value = masterKey }
                }
            };
            XmlDocument xmlRequest = HttpXmlController.ToXML(request);
            XmlDocument xmlResponse = HttpXmlController.PostXMLTransaction(configuration.RegistrationServiceUrl, xmlRequest);
            HttpXmlResponse response = null;
            HttpXmlController.FromXML(xmlResponse, out response);
            if (response == null || response.Action != "CheckMasterKeyActivationResponse")
            {
                return false;
            }
            return response.Parameters.Any(p => p.Key == "MasterKeyIsActivated" && p.Value == "1");
        }

        #endregion

        #region Update

        /// <summary>
        /// Runs the patch scripts of the client's kind (patch-script-mysql-x.yy.zzz.sql or
        /// patch-script-sqlite-x.yy.zzz.sql) whose version is above the database version, in
        /// version order, and sets the database version after each of them. Remembers the versions
        /// before the update for the migrations (MigrationController).
        /// </summary>
        public void UpdateDatabase(Configuration configuration, Database client, bool mySqlClient, bool sqLiteClient)
        {
            var log = new StringBuilder();
            var currentVersion = GetDatabaseVersion(client);
            MigrationController.DatabaseVersionBefore = GetVersionDatabasePart(currentVersion);
            MigrationController.DatabaseBetaVersionBefore = GetBetaVersion(client);

            var kind = mySqlClient ? "mysql" : sqLiteClient ? "sqlite" : null;
            if (kind == null)
            {
                return;
            }

            var versionPattern = new Regex("^" + Regex.Escape(RESOURCE_PREFIX + "patch-script-" + kind + "-") + @"(\d+)\.(\d+)\.(\d+)\.sql$");
            var patches = typeof(DatabaseDeploymentController).Assembly.GetManifestResourceNames()
                .Select(name => new { Name = name, Match = versionPattern.Match(name) })
                .Where(p => p.Match.Success)
                .Select(p => new { p.Name, Version = int.Parse(p.Match.Groups[1].Value) * 100000 + int.Parse(p.Match.Groups[2].Value) * 1000 + int.Parse(p.Match.Groups[3].Value) })
                .Where(p => p.Version > currentVersion && p.Version <= AppDataFiles.VERSION)
                .OrderBy(p => p.Version)
                .ToList();

            foreach (var patch in patches)
            {
                log.AppendLine($"Patch {patch.Name}");
                foreach (var statement in SplitSqlScript(ReadResource(patch.Name)))
                {
                    ExecuteSqlScript(client, statement, log);
                }
                UpdateDatabaseVersion(client, patch.Version);
            }

            if (patches.Any())
            {
                WriteUpdateLog(AppDataFiles.APPLICATION_FOLDER, log.ToString());
            }
        }

        /// <summary>
        /// Statements of the given patch scripts when the database is at versionBeforeUpdate;
        /// false when it is not (the step does not apply) or a script is missing.
        /// </summary>
        public bool UpdateDatabaseGetSQLCommands(Database client, StringBuilder executionLog, int versionBeforeUpdate, int versionAfterUpdate, List<string> patchScripts, ref List<string> batches)
        {
            var currentVersion = GetDatabaseVersion(client);
            if (currentVersion != versionBeforeUpdate)
            {
                return false;
            }

            executionLog.AppendLine($"Update database from v{versionBeforeUpdate} to v{versionAfterUpdate}");
            var statements = new List<string>();
            foreach (var patchScript in patchScripts)
            {
                var script = ReadResource(patchScript);
                if (script == null)
                {
                    executionLog.AppendLine("Missing resource " + patchScript);
                    return false;
                }
                statements.AddRange(SplitSqlScript(script));
            }

            batches.AddRange(statements);
            return true;
        }

        /// <summary>
        /// Statements of a beta update: the previous step's script first when asked for, then the
        /// given scripts. Applies while the database is between both versions.
        /// </summary>
        public void UpdateBetaDatabaseGetSQLCommands(Database client, StringBuilder executionLog, int versionBeforeUpdate, int versionAfterUpdate, List<string> patchScripts, string previousPatchScript, bool runPreviousScript, ref List<string> batches)
        {
            var currentVersion = GetDatabaseVersion(client);
            if (currentVersion < versionBeforeUpdate || currentVersion > versionAfterUpdate)
            {
                executionLog.AppendLine($"Beta update from v{versionBeforeUpdate} to v{versionAfterUpdate} does not apply to v{currentVersion}");
                return;
            }

            var scripts = new List<string>();
            if (runPreviousScript && !string.IsNullOrEmpty(previousPatchScript))
            {
                scripts.Add(previousPatchScript);
            }
            scripts.AddRange(patchScripts);

            foreach (var patchScript in scripts)
            {
                var script = ReadResource(patchScript);
                if (script == null)
                {
                    executionLog.AppendLine("Missing resource " + patchScript);
                    continue;
                }
                batches.AddRange(SplitSqlScript(script));
            }
        }

        /// <summary>
        /// Runs one statement. A failing statement is logged and the update goes on. A statement
        /// that starts with "-- BETA n" belongs to beta n and is skipped when the database already
        /// went through that beta (currentBetaVersion).
        /// </summary>
        public void ExecuteSqlScript(Database client, string sqlScript, StringBuilder executionLog, int currentBetaVersion = 0)
        {
            if (string.IsNullOrWhiteSpace(sqlScript))
            {
                return;
            }

            var betaMatch = Regex.Match(sqlScript.TrimStart(), "^" + Regex.Escape(BETA_MARKER) + @"(\d+)");
            if (currentBetaVersion > 0 && betaMatch.Success && int.Parse(betaMatch.Groups[1].Value) <= currentBetaVersion)
            {
                return;
            }

            try
            {
                ExecuteNonQuery(client, sqlScript);
            }
            catch (Exception ex)
            {
                executionLog.AppendLine("Error: " + ex.Message);
                executionLog.AppendLine(sqlScript);
            }
        }

        /// <summary>
        /// Data steps after the patch scripts: template documents get their owner, then the
        /// migrations run with the versions before and after the update.
        /// </summary>
        public void UpdateDatabaseAugments(DataCollection dataCollection)
        {
            var log = new StringBuilder();
            AugmentDocumentImagesForTemplates(dataCollection.Configuration, dataCollection.Client, log);

            MigrationController.DatabaseVersionAfter = GetVersionDatabasePart(GetDatabaseVersion(dataCollection.Client));
            MigrationController.DatabaseBetaVersionAfter = GetBetaVersion(dataCollection.Client);
            MigrationController.DoWork(dataCollection);

            WriteUpdateLog(AppDataFiles.APPLICATION_FOLDER, log.ToString());
        }

        /// <summary>
        /// Documents used by templates (RTF file, background images) that have no owner yet are
        /// assigned to their template, so they are loaded, copied and deleted with it.
        /// </summary>
        public void AugmentDocumentImagesForTemplates(Configuration configuration, Database client, StringBuilder log)
        {
            var count = 0;
            foreach (var column in new[] { "RtfFileDocumentHashcode", "BackgroundImageHashcode", "BackgroundImageSecondaryHashcode" })
            {
                var sql = $"UPDATE documents SET OwnerHashcode = (SELECT t.Hashcode FROM templates t WHERE t.{column} = documents.Hashcode LIMIT 1), OwnerType = @ownerType " +
                          $"WHERE (OwnerHashcode IS NULL OR OwnerHashcode = '') AND Hashcode IN (SELECT {column} FROM templates WHERE {column} IS NOT NULL);";
                count += ExecuteNonQuery(client, sql, new Dictionary<string, object> { { "@ownerType", OwnerType.Template.NumericValue } });
            }
            log.AppendLine($"Template documents assigned: {count}");
        }

        /// <summary>
        /// Runs at every start: drops synchronizing log entries older than a week. Clients only
        /// read the entries after the log id they started with, so old entries are never read
        /// again.
        /// </summary>
        public void SpecialUpdate(Database client)
        {
            try
            {
                ExecuteNonQuery(client, "DELETE FROM synchronizinglog WHERE Created < @before;",
                    new Dictionary<string, object> { { "@before", DateTime.Now.AddDays(-SYNCHRONIZING_LOG_DAYS_KEPT).ToString(DataCollection.DB_DATE_FORMAT) } });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Patch: formatted texts of positions that are still plain text become RTF blocks.
        /// </summary>
        public static void ConvertPositionFormattedText(Database client)
        {
            var controller = DataCollection.CurrentInstance?.GenericStorableController ?? GenericStorableController.Current;
            foreach (var positionText in controller.LoadAll<PositionText>())
            {
                var text = positionText.FormattedText;
                if (!string.IsNullOrEmpty(text) && !text.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal))
                {
                    positionText.FormattedText = Extensions.GetFormattedRtfString(text, true);
                    controller.Update(positionText);
                }
            }
        }

        /// <summary>
        /// Appends the text with a time stamp to the update log in the given folder; overwrite
        /// starts a new log.
        /// </summary>
        public static void WriteUpdateLog(string folder, string text, bool overwrite = false)
        {
            try
            {
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                var path = Path.Combine(folder ?? string.Empty, UPDATE_LOG_FILE);
                var entry = DateTime.Now.ToString(DataCollection.DB_DATE_FORMAT) + Environment.NewLine + text + Environment.NewLine;
                if (overwrite)
                {
                    File.WriteAllText(path, entry);
                }
                else
                {
                    File.AppendAllText(path, entry);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Splits a script into its statements at semicolons outside quotes and comments. A
        /// DELIMITER line changes the statement end, as in the mysql client. Comment lines
        /// directly before a statement stay with it.
        /// </summary>
        public static List<string> SplitSqlScript(string script)
        {
            var statements = new List<string>();
            if (string.IsNullOrEmpty(script))
            {
                return statements;
            }

            var delimiter = ";";
            var current = new StringBuilder();
            var i = 0;
            while (i < script.Length)
            {
                // DELIMITER at the start of a line
                if ((i == 0 || script[i - 1] == '\n') && string.Compare(script, i, "DELIMITER ", 0, 10, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var end = script.IndexOf('\n', i);
                    if (end < 0) end = script.Length;
                    delimiter = script.Substring(i + 10, end - i - 10).Trim();
                    i = end;
                    continue;
                }

                var c = script[i];
                if (c == '-' && i + 1 < script.Length && script[i + 1] == '-')
                {
                    var end = script.IndexOf('\n', i);
                    if (end < 0) end = script.Length;
                    current.Append(script, i, end - i);
                    i = end;
                    continue;
                }
                if (c == '#')
                {
                    var end = script.IndexOf('\n', i);
                    if (end < 0) end = script.Length;
                    i = end;
                    continue;
                }
                if (c == '/' && i + 1 < script.Length && script[i + 1] == '*')
                {
                    var end = script.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? script.Length : end + 2;
                    current.Append(script, i, end - i);
                    i = end;
                    continue;
                }
                if (c == '\'' || c == '"' || c == '`')
                {
                    var end = i + 1;
                    while (end < script.Length && script[end] != c)
                    {
                        // backslash escapes and doubled quotes keep the literal open
                        if (script[end] == '\\' && c != '`') end++;
                        else if (script[end] == c && end + 1 < script.Length && script[end + 1] == c) end++;
                        end++;
                    }
                    end = Math.Min(end + 1, script.Length);
                    current.Append(script, i, end - i);
                    i = end;
                    continue;
                }
                if (string.CompareOrdinal(script, i, delimiter, 0, delimiter.Length) == 0)
                {
                    AddStatement(statements, current.ToString());
                    current.Clear();
                    i += delimiter.Length;
                    continue;
                }

                current.Append(c);
                i++;
            }
            AddStatement(statements, current.ToString());
            return statements;
        }

        private static void AddStatement(List<string> statements, string statement)
        {
            // A part made of comments and white space only is no statement.
            var withoutComments = Regex.Replace(statement, @"--[^\n]*|/\*.*?\*/", string.Empty, RegexOptions.Singleline);
            if (!string.IsNullOrWhiteSpace(withoutComments))
            {
                statements.Add(statement.Trim() + ";");
            }
        }

        private static string ReadResource(string resourceName)
        {
            using (var stream = typeof(DatabaseDeploymentController).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private static int ExecuteNonQuery(Database client, string sql, Dictionary<string, object> parameters = null)
        {
            var affectedRows = 0;
            RunCommand(client, sql, parameters, command => affectedRows = command.ExecuteNonQuery());
            return affectedRows;
        }

        /// <summary>
        /// Runs the command on a connection of its own, without the retries of the client's
        /// queue: a missing table is an answer here, not a connection problem.
        /// </summary>
        private static void RunCommand(Database client, string sql, Dictionary<string, object> parameters, Action<IDbCommand> useCommand)
        {
            using (var connection = client.CreateOpenConnection())
            using (var command = client.CreateCommand(sql, connection))
            {
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(client.CreateParameter(parameter.Key, parameter.Value));
                    }
                }
                useCommand(command);
            }
        }

        private static int CountRows(Database client, string sql)
        {
            try
            {
                var count = 0;
                RunCommand(client, sql, new Dictionary<string, object> { { "@tableName", "sys_settings" } }, command => count = Convert.ToInt32(command.ExecuteScalar()));
                return count;
            }
            catch (Exception ex)
            {
                ex.Log();
                return 0;
            }
        }

        private static int ReadSettingsCount(Database client)
        {
            var count = 0;
            RunCommand(client, "SELECT COUNT(*) FROM sys_settings;", null, command => count = Convert.ToInt32(command.ExecuteScalar()));
            return count;
        }

        /// <summary>
        /// Reads an integer column of the settings row; 0 when there is no client, table or row.
        /// </summary>
        private static int ReadSettingsInt(Database client, string column)
        {
            if (client == null)
            {
                return 0;
            }

            try
            {
                var value = 0;
                RunCommand(client, $"SELECT {column} FROM sys_settings LIMIT 1;", null, command =>
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            value = reader.ToInt32(column);
                        }
                    }
                });
                return value;
            }
            catch (Exception ex)
            {
                ex.Log();
                return 0;
            }
        }

        private static void WriteSettingsValue(Database client, string column, int value)
        {
            var parameters = new Dictionary<string, object> { { "@value", value } };
            if (ExecuteNonQuery(client, $"UPDATE sys_settings SET {column} = @value;", parameters) == 0 && ReadSettingsCount(client) == 0)
            {
                ExecuteNonQuery(client, $"INSERT INTO sys_settings (A, C, D, {column}) VALUES ('', 0, 0, @value);", parameters);
            }
        }

        #endregion
    }
}
