/*
 * Stores and loads a user's configuration, translation files, the current-language file and the
 * exportable template selections. All of it is done through static helpers of this partial class.
 * A configuration is binary-serialized and written either to a path or to a stream it already
 * holds, and it can also be pushed to the database for a user. Translations are read from XML
 * .lang files in the language folder and can later be merged by ISO code into the loaded
 * collections. The default configuration builder also changes the calling thread's UI culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data;

//Stage referrences
using IxriNo.DataWarehouse.Models.Translation;
using System.Runtime.Serialization.Formatters.Binary;
using DatabaseApi.Adapter;
using System.Collections.ObjectModel;
using IxriNo.DataWarehouse.Models.Storable;
using System.Threading;
using System.Globalization;
using IxriNo.DataWarehouse.Models;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using CyraRex.DataWarehouse.Config;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {

        #region Configuration
        /// <summary>
        /// Saves the configuration file for a user to his local system
        /// </summary>
        public static void Save(Configuration config, string filePath, Database client = null, PersonUser user = null)
        {
            // The lock on the class-level locker covers only serializing and writing the local
            // copy. The database update below runs outside it.
            lock (locker)
            { 
                // The configuration is serialized into memory first, so one byte image can go to
                // either a new file or the configuration's own stream.
                IFormatter formatter = new BinaryFormatter();
                using (Stream ms = new MemoryStream())
                {
                    formatter.Serialize(ms, config);
                    // The stream must be rewound after serializing, or CopyTo would start at the
                    // end and copy nothing.
                    ms.Position = 0;
                    if (config.FileStream == null)
                    {
                        // FileMode.Create replaces any existing file at filePath, and
                        // FileShare.None keeps other openers out while writing.
                        using (Stream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            ms.CopyTo(fileStream);
                            fileStream.Flush();
                        }
                    }
                    else
                    {
                        // An open stream held by the configuration takes precedence over filePath
                        // and is written from its start.
                        config.FileStream.Position = 0;
                        ms.CopyTo(config.FileStream);
                        config.FileStream.Flush();
                    }
                }
            }

            //We use stored procedure for this instead of regular sql query, because the amount of data can be huge and MySql would run out of memory with a normal client.ExecuteNonResultCommand. With the stored procedure we raise MySql's max_allowed_packet variable for the client.
            if (client != null && user != null)
            {
                // The database copy is made only when both client and user are given, and it is
                // keyed by the user's Hashcode.
                try
                {
                    client.QueueDbStoredProcCommand("PUBLIC_PERSON_USER_UPDATE_CONFIGURATION", command =>
                    {
                        command.Parameters.Add(client.CreateParameter("@personHashcode", user.Hashcode));
                        // The payload is produced by SerializationController.ObjectToByteArray,
                        // not by the formatter used for the file above.
                        command.Parameters.Add(client.CreateParameter("@configuration", SerializationController.ObjectToByteArray(config)));
                        command.ExecuteNonQuery();
                    });
                }

                catch (Exception ex)
                {
                    ex.Log();
                    // After logging, the original exception is replaced by one carrying only the
                    // translated "ErrorIncreaseMaxAllowedPacket" text. By then the local file has
                    // already been written.
                    throw new Exception(DataCollection.CurrentInstance.GetTranslation("ErrorIncreaseMaxAllowedPacket"));
                }
            }
        }

        #endregion

        #region Translation
        /// <summary>
        /// Initializes all translations from the lang files inside the translations
        /// folder and returns them as a list
        /// </summary>
        public static List<TranslationCollection> InitializeTranslations(string errorLogPath)
        {
            List<TranslationCollection> translationCollections = new List<TranslationCollection>();

            string path = AppDataFiles.LANG_FILES_PATH;
            List<string> translationFiles = new List<string>();
            // The lookup takes only the top level of the language folder, with no subdirectories.
            string[] files = Directory.GetFiles(path);
            for (int i = 0; i < files.Length; i++)
            {
                // string.Compare is case-sensitive here, so "de.lang" is taken but "de.LANG" is
                // skipped.
                if (string.Compare(Path.GetExtension(files[i]), ".lang") == 0)
                {
                    translationFiles.Add(files[i]);
                }
            }

            for (int i = 0; i < translationFiles.Count; i++)
            {
                try
                {
                    // An unreadable file yields null from DeserializeTranslationFile and is
                    // skipped. The catch here logs anything else, and loading goes on with the
                    // remaining files.
                    TranslationCollection t = DeserializeTranslationFile(translationFiles[i]);
                    if (t != null)
                    {
                        translationCollections.Add(t);
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }

            return translationCollections;
        }

        /// <summary>
        /// Deserializes the translation file into a translation collection
        /// </summary>
        public static TranslationCollection DeserializeTranslationFile(string filePath)
        {
            TranslationCollection translationCollection = null;
            XmlSerializer serializer = new XmlSerializer(typeof(TranslationCollection));

            try
            {
                // Any failure while reading or parsing is logged and leaves the result null.
                // Callers must check for null rather than catch.
                StreamReader reader = new StreamReader(filePath);
                translationCollection = (TranslationCollection)serializer.Deserialize(reader);
                reader.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return translationCollection;
        }

        /// <summary>
        /// Serializes a translation collection into a file
        /// </summary>
        public static void SerializeTranslationFile(TranslationCollection translationCollection, string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TranslationCollection));

            // StreamWriter without an append flag overwrites an existing file completely.
            using (TextWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, translationCollection);
                writer.Close();
            }
        }

        /// <summary>
        /// A configuration whose LanguageChosen was never set counts as "no language chosen".
        /// </summary>
        public static bool LanguageChosen(Configuration configuration)
        {
            if(configuration.LanguageChosen.HasValue)
            {
                return configuration.LanguageChosen.Value;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the language.txt file exists, that stores the current language
        /// </summary>
        public static bool LanguageFileExists()
        {
            // This is meant as a guard before ReadLanguageFile, whose StreamReader throws when the
            // file is absent.
            return File.Exists(AppDataFiles.LANGUAGE_FILEPATH);
        }

        /// <summary>
        /// Reads from the language.txt file, that stores the current language
        /// </summary>
        public static string ReadLanguageFile()
        {
            string language = string.Empty;
            using (StreamReader reader = new StreamReader(AppDataFiles.LANGUAGE_FILEPATH))
            {
                // The whole file content is returned unchanged, so a trailing newline written by
                // another tool would remain part of the language string.
                language = reader.ReadToEnd();
                reader.Close();
            }
            return language;
        }

        /// <summary>
        /// Writes to the language.txt file, that stores the current language
        /// </summary>
        public static void WriteLanguageFile(string language)
        {
            using (StreamWriter writer = new StreamWriter(AppDataFiles.LANGUAGE_FILEPATH, false))
            {
                writer.Write(language);
                writer.Close();
            }
        }

        /// <summary>
        /// Merges an arbitrary amount of TranslationCollections (Serialized Files with .lang extension) into the current Translations Collection. 
        /// With this, translations can be changed dynamically and quickly.
        /// </summary>
        /// <param name="translationCollectionsToMerge">The translation collections that are supposed to be merged.</param>
        public static List<TranslationCollection> MergeTranslationCollections(List<TranslationCollection> translationCollections, List<string> translationCollectionsToMerge)
        {
            // The returned list is new, but it holds the same TranslationCollection objects as the
            // input. Their Notifications are therefore changed in place, and the caller's
            // collections see the merge too.
            List<TranslationCollection> newTranslationCollections = new List<TranslationCollection>();

            if (translationCollections != null)
            {
                newTranslationCollections.AddRange(translationCollections);
            }

            // Files are applied in the given order, so for a code present in two files, the later
            // file's text ends up in the notifications.
            for (int i = 0; i < translationCollectionsToMerge.Count; i++)
            {
                TranslationCollection fileTranslationCollection = DeserializeTranslationFile(translationCollectionsToMerge[i]);
                if (fileTranslationCollection == null)
                {
                    // A file that failed to deserialize is ignored without stopping the merge.
                    continue;
                }
                for (int j = 0; j < newTranslationCollections.Count; j++)
                {
                    // A file whose IsoCode matches no loaded collection contributes nothing.
                    if (newTranslationCollections[j].IsoCode == fileTranslationCollection.IsoCode)
                    {
                        // The file's notifications are appended first. If a code already existed,
                        // the collection then holds two entries with that code.
                        newTranslationCollections[j].Notifications.AddRange(fileTranslationCollection.Notifications);
                        // Every entry, old or appended, whose code the file knows gets the file's
                        // content. Example: existing "Save"="Speichern" and file "Save"="Sichern"
                        // leave both entries reading "Sichern".
                        for (int k = 0; k < newTranslationCollections[j].Notifications.Count; k++)
                        {
                            if (fileTranslationCollection.ContainsCode(newTranslationCollections[j].Notifications[k].Code))
                            {
                                newTranslationCollections[j].Notifications[k].Content = fileTranslationCollection.GetTranslation(newTranslationCollections[j].Notifications[k].Code);
                            }
                        }
                    }
                }
            }

            return newTranslationCollections;
        }

        /// <summary>
        /// Saves the selected exportable template properties
        /// </summary>
        public static void SaveSelectedExportableTemplateProperties(Configuration config, Database client)
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                using (var ms = new MemoryStream())
                {
                    // Only the SelectedExportableTemplateProperties dictionary is serialized, not
                    // the whole configuration.
                    bf.Serialize(ms, config.SelectedExportableTemplateProperties);
                    client.QueueDbStoredProcCommand("PUBLIC_SYS_SETINGS_UPDATE_SELECTEDEXPORTABLETEMPLATEPROPERTIES", command =>
                    {
                        // The bytes are taken from the memory stream when the command delegate
                        // runs.
                        command.Parameters.Add(client.CreateParameter("@selectedExportableTemplateProperties", ms.ToArray()));
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception e)
            {
                // Unlike Save, a failure here is only logged, and the caller gets no exception.
                e.Log();
            }
        }

        /// <summary>
        /// Loads the selected exportable template properties
        /// </summary>
        public static void LoadSelectedExportableTemplateProperties(Configuration config, Database client)
        {
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_SYS_SETTINGS_GET_SELECTEDEXPORTABLETEMPLATEPROPERTIES", command =>
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        // Each row with data replaces the dictionary, so when several rows come
                        // back the last non-null one wins. If no row has data, the configuration
                        // keeps its current dictionary.
                        while (reader.Read())
                        {
                            var data = reader.ToByteArray("SelectedExportableTemplateProperties");
                            if (data != null)
                            {
                                using (var ms = new MemoryStream())
                                {
                                    // The formatter's binder is built from the one dictionary type
                                    // expected here. A payload of another type fails the cast
                                    // below, and that failure is only logged.
                                    BinaryFormatter formatter = new BinaryFormatter { Binder = new KnownTypesBinder(typeof(Dictionary<OwnerTypeExportableTemplateName, List<string>>)) };
                                    ms.Write(data, 0, data.Length);
                                    // The stream is rewound after the bytes are written, so
                                    // deserializing starts at the first byte.
                                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                                    object objectToDeserialize = formatter.Deserialize(ms);
                                    config.SelectedExportableTemplateProperties = (Dictionary<OwnerTypeExportableTemplateName, List<string>>)objectToDeserialize;
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception e)
            {
                e.Log();
            }
        }
        #endregion

        #region DateTime Format

        /// <summary>
        /// Generates a default configuration to begin with
        /// </summary>
        private static Configuration GenerateDefaultConfiguration(string path = null)
        {
            Configuration config = new Configuration(path);
            // The German, Unicode and US formats are registered in that order. German serves as
            // both the default and the active format.
            Date germanDateFormat = Date.GetDateFormatDe();
            Date unicodeDateFormat = Date.GetDateFormatUnicode();
            Date usDateFormat = Date.GetDateFormatUs();
            config.DateFormats.Add(germanDateFormat);
            config.DateFormats.Add(unicodeDateFormat);
            config.DateFormats.Add(usDateFormat);
            config.DefaultDateFormat = germanDateFormat;
            config.DateFormat = germanDateFormat;
            // An empty selection dictionary is created so later code can add to it without a null
            // check.
            config.SelectedExportableTemplateProperties = new Dictionary<OwnerTypeExportableTemplateName, List<string>>();
            // The culture is rebuilt from the current culture's name, and its date patterns are
            // overwritten with the active format's patterns and separator.
            CultureInfo culture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
            culture.DateTimeFormat.ShortDatePattern = config.DateFormat.ShortDateFormat;
            culture.DateTimeFormat.LongDatePattern = config.DateFormat.DateFormat;
            culture.DateTimeFormat.DateSeparator = config.DateFormat.DateSeparator;
            // Only the calling thread's CurrentUICulture is replaced. Its CurrentCulture and all
            // other threads keep their date formatting.
            Thread.CurrentThread.CurrentUICulture = culture;
            return config;
        }
        #endregion
    }
}
