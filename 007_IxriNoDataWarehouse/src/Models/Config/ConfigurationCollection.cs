/*
 * Builds the in-memory list of configurations from the application folder when constructed. It
 * first migrates legacy ".jtconfig" files: each is backed up under a timestamped name, converted,
 * saved through ConfigurationHandler and then deleted. It then deserializes each ".jtconfig2" file
 * in parallel, retrying on locked files and falling back to a copy in the backup folder. Loaded
 * configurations are added under a lock, their weekly backup is refreshed, and the list is finally
 * sorted by Name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using IxriNo.DataWarehouse.Controller;
using CyraRex.DataWarehouse.Config;

namespace IxriNo.DataWarehouse.Models.Config
{
    public class ConfigurationCollection
    {
        public List<Configuration> Configurations { get; set; }

        public ConfigurationCollection()
        {
            this.Configurations = new List<Configuration>();

            // Convert old configurations to the new configuration file format
            var fileInfos = Directory.GetFiles(AppDataFiles.APPLICATION_FOLDER);
            var configurationFiles = new List<string>();
            for (int i = 0; i < fileInfos.Length; i++)
            {
                // Path.GetExtension returns only the last extension, so ".jtconfig2" files are not
                // picked up here. The comparison is case-sensitive, so ".JTCONFIG" is skipped too.
                if (String.Compare(Path.GetExtension(fileInfos[i]), ".jtconfig") == 0)
                    configurationFiles.Add(fileInfos[i]);
            }
            for (int i = 0; i < configurationFiles.Count; i++)
            {
                // The backup is written before conversion and deletion, so the legacy file
                // survives if a later step throws. Its name has the form
                // "yyyyMMddHHmmss_name.jtconfig".
                ConfigurationConverter.BackupConfiguration(configurationFiles[i], Path.Combine(AppDataFiles.BACKUP_PATH, string.Format("{0}_{1}", DateTime.Now.ToString("yyyyMMddHHmmss"), Path.GetFileName(configurationFiles[i]))));
                var cyraRex = ConfigurationConverter.DeserializeCyraRexConfiguration(configurationFiles[i]);
                var conf = ConfigurationConverter.ConvertConfiguration(cyraRex);
                ConfigurationHandler.Save(conf, conf.FileName, null, null);
                ConfigurationConverter.DeleteConfiguration(configurationFiles[i]);
            }

            // Load all configurations
            fileInfos = Directory.GetFiles(AppDataFiles.APPLICATION_FOLDER);
            var configurations = new List<string>();
            for (int i = 0; i < fileInfos.Length; i++)
            {
                if (String.Compare(Path.GetExtension(fileInfos[i]), ".jtconfig2") == 0)
                    configurations.Add(fileInfos[i]);
            }
            // At most 10 files are read at once. Because completion order is not fixed, the list
            // is sorted after the loop.
            Parallel.For(0, configurations.Count, new ParallelOptions() { MaxDegreeOfParallelism = 10 }, i =>
            {
                try
                {
                    var conf = this.Deserialize(configurations[i]);
                    if(conf != null)
                    {
                        // List<T> is not thread-safe, so concurrent Adds from parallel iterations
                        // must be serialized.
                        lock (this.Configurations)
                        {
                            this.Configurations.Add(conf);
                        }
                        // A backup is refreshed only for files that produced a non-null
                        // configuration.
                        this.CreateConfigurationBackup(configurations[i]);
                    }
                    
                }
                catch (Exception ex)
                {
                    // LogPath is the static override. When it is unset, ExceptionLog.Log handles
                    // the error instead.
                    if (LogPath != null)
                        new ExceptionLog(ex.Message, LogPath, null);
                    else
                        ExceptionLog.Log(ex, null);
                }
            });
            // The null-conditional access keeps the sort from throwing on a null entry.
            this.Configurations = this.Configurations.OrderBy(c => c?.Name).ToList();
        }

        /// <summary>
        /// Reads one file. It waits 1, 3 and then 5 seconds between retries on IOException, up to 9
        /// seconds in all, and returns null after the fourth failure. Any other exception triggers
        /// a restore from the file of the same name in the backup folder.
        /// </summary>
        private Configuration Deserialize(string filePath)
        {
            Configuration configuration = null;
            try
            {
                configuration = DeserializeConfig(filePath);
            }
            catch (IOException) // Catch that the configuration file is already in use
            {
                // An exception thrown inside a catch block is not caught by its sibling catch
                // clauses. A non-IO failure during a retry therefore propagates to the caller's
                // handler.
                try
                {
                    Thread.Sleep(1000);
                    configuration = DeserializeConfig(filePath);
                }
                catch (IOException)
                {
                    try
                    {
                        Thread.Sleep(3000);
                        configuration = DeserializeConfig(filePath);
                    }
                    catch (IOException)
                    {
                        try
                        {
                            Thread.Sleep(5000);
                            configuration = DeserializeConfig(filePath);
                        }
                        catch (IOException)
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex) // Restore backup config when deserialization fails
            {
                new ExceptionLog(ex.Message, AppDataFiles.LOG_FILE_PATH, null);
                new ExceptionLog("Restore backup config", AppDataFiles.LOG_FILE_PATH, null);
                try
                {
                    // This deserializes the same way as DeserializeConfig, but the stream is
                    // opened on the backup copy.
                    IFormatter formatter = new BinaryFormatter { Binder = new KnownTypesBinder(typeof(Configuration)) };
                    var file = new FileInfo(filePath);
                    using (Stream stream = new FileStream(Path.Combine(file.DirectoryName, AppDataFiles.BACKUP_PATH, file.Name), FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        configuration = (Configuration)formatter.Deserialize(stream);
                        configuration.LogPath = AppDataFiles.LOG_FILE_PATH;
                        stream.Close();
                        new ExceptionLog("Success", AppDataFiles.LOG_FILE_PATH, null);
                    }
                }
                catch (Exception e)
                {
                    new ExceptionLog(e.Message, AppDataFiles.LOG_FILE_PATH, null);
                    new ExceptionLog("Not successful", AppDataFiles.LOG_FILE_PATH, null);
                    new ExceptionLog(filePath, AppDataFiles.LOG_FILE_PATH, null);
                }
            }
            // && binds tighter than ||. The flat fields are therefore migrated when MySql is null,
            // or when MySql.Database is blank while the legacy MySqlDatabase is filled. Example:
            // MySql set with an empty Database and MySqlDatabase "dw" causes a rebuild.
            if (configuration.MySql == null || string.IsNullOrWhiteSpace(configuration.MySql.Database) && !string.IsNullOrWhiteSpace(configuration.MySqlDatabase))
            {
                configuration.MySql = new MySqlConnectionData
                {
                    Server = configuration.MySqlServer,
                    Port = configuration.MySqlPort,
                    Database = configuration.MySqlDatabase,
                    User = configuration.MySqlUser,
                    Password = configuration.MySqlPassword,
                    UseSsl = configuration.MySqlUseSsl,
                    SslCaCertFilePath = configuration.MySqlSslCaCertFilePath,
                    SslClientCertFilePath = configuration.MySqlSslClientCertFilePath,
                    SslClientKeyFilePath = configuration.MySqlSslClientKeyFilePath,
                };
                // The read replica is replaced with empty connection data whenever the primary
                // connection is rebuilt from legacy fields.
                configuration.MySqlReadReplica = new MySqlConnectionData();
            }
            return configuration;
        }

        /// <summary>
        /// Opens the file read-only with FileShare.Read, so other readers can open it at the same
        /// time while writers get an IOException. The caller's retry loop handles that case.
        /// LogPath is set after deserialization.
        /// </summary>
        private static Configuration DeserializeConfig(string filePath)
        {
            Configuration configuration;
            IFormatter formatter = new BinaryFormatter { Binder = new KnownTypesBinder(typeof(Configuration)) };
            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                configuration = (Configuration)formatter.Deserialize(stream);
                configuration.LogPath = AppDataFiles.LOG_FILE_PATH;
                stream.Close();
            }
            return configuration;
        }

        /// <summary>
        /// The backup is overwritten only when its creation time is older than seven days. A
        /// missing backup file reports a very early default creation time, so it is always created.
        /// Errors are logged and never thrown.
        /// </summary>
        private void CreateConfigurationBackup(string filePath)
        {
            try
            {
                var file = new FileInfo(filePath);
                var backupPath = Path.Combine(file.DirectoryName, AppDataFiles.BACKUP_PATH, file.Name);
                var backup = new FileInfo(backupPath);
                if (backup.CreationTime < DateTime.Now.AddDays(-7))
                    File.Copy(filePath, backupPath, true);
            }
            catch (Exception e)
            {
                new ExceptionLog(e.Message, AppDataFiles.LOG_FILE_PATH, null);
            }
        }

        /// <summary>
        /// This is static, so it is shared by all instances. Only the constructor's error handler
        /// reads it.
        /// </summary>
        public static string LogPath { get; set; }
    }
}
