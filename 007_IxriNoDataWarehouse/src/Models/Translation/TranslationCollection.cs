/*
 * Represents one language: a display name, an ISO code, a numeric id and a list of code-to-text
 * entries, with a lazily built dictionary that GetTranslation reads. The static accessors look
 * languages up by numeric id in DataCollection.CurrentInstance.Languages, and that collection is
 * also what SerializeTranslationCollection walks. Persistence runs two ways. Every language of the
 * current collection is written as an XML file under a static lock shared by all instances. Load,
 * Store, Update and Delete instead queue stored-procedure commands on the collection's database
 * client. Flag images exist only at runtime and are filled in on the UI dispatcher.
 */
using System.Linq;
using System.Xml.Serialization;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Translation
{
    [Serializable]
    [ReferencableClass(Identifier = "NumericValue")]
    public class TranslationCollection : IStorable
    {
        /// <summary>
        /// Looks up the language whose NumericValue is 1 in the current data collection on every
        /// read. It returns null when there is no current collection or no language with that
        /// number, so callers must check for null.
        /// </summary>
        public static TranslationCollection DEDE
        {
            get
            {
                TranslationCollection language = null;
                if (DataCollection.CurrentInstance != null)
                    language = DataCollection.CurrentInstance.Languages.FirstOrDefault(tc => tc.NumericValue == 1);
                return language;
            }
        }

        /// <summary>
        /// Same lookup as DEDE with NumericValue 2; nothing is cached, so a language added later is
        /// found on the next read.
        /// </summary>
        public static TranslationCollection ENGB
        {
            get
            {
                TranslationCollection language = null;
                if (DataCollection.CurrentInstance != null)
                    language = DataCollection.CurrentInstance.Languages.FirstOrDefault(tc => tc.NumericValue == 2);
                return language;
            }
        }

        /// <summary>
        /// Same lookup with NumericValue 3.
        /// </summary>
        public static TranslationCollection ENUS
        {
            get
            {
                TranslationCollection language = null;
                if (DataCollection.CurrentInstance != null)
                    language = DataCollection.CurrentInstance.Languages.FirstOrDefault(tc => tc.NumericValue == 3);
                return language;
            }
        }

        public string DisplayName { get; set; }
        public string IsoCode { get; set; }
        public int NumericValue { get; set; }

        /// <summary>
        /// BaseLanguageID is still written to the language file, because XmlSerializer reads it
        /// through the public property below.
        /// </summary>
        [XmlIgnore]
        private int _baseLanguageID;
        public int BaseLanguageID
        {
            get { return _baseLanguageID; }
            set { _baseLanguageID = value; }
        }
        [XmlIgnore]
        public string Name { get { return DisplayName; } }

        /// <summary>
        /// The flag images are excluded from both binary and XML serialization, so a language read
        /// back from its file has no images until SetupLanguageImages or a constructor supplies
        /// them.
        /// </summary>
        [NonSerialized, XmlIgnore]
        private BitmapImage _smallFlag = null;
        [XmlIgnore]
        public BitmapImage SmallFlag { get { return _smallFlag; } set { _smallFlag = value; } }

        [NonSerialized, XmlIgnore]
        private BitmapImage _flag = null;
        [XmlIgnore]
        public BitmapImage Flag { get { return _flag; } set { _flag = value; } }

        [NonSerialized, XmlIgnore]
        private IxriNo.DataWarehouse.Models.Storable.Image _flagInfo = null;
        [XmlIgnore]
        public IxriNo.DataWarehouse.Models.Storable.Image FlagInfo { get { return _flagInfo; } set { _flagInfo = value; } }
        /// <summary>
        /// The translation entries, serialized to the language file. GetTranslation reads them only
        /// through NotificationCache, so entries added after the cache exists are not seen until
        /// BuildCache runs again.
        /// </summary>
        public List<LanguageItem> Notifications = new List<LanguageItem>();
        /// <summary>
        /// Not serialized, so it is null after deserialization and the first GetTranslation call
        /// rebuilds it.
        /// </summary>
        [NonSerialized, XmlIgnore]
        public Dictionary<string, string> NotificationCache;

        #region IStorable Members
        public string Identification { get { return "Language"; } }

        [XmlIgnore]
        public string Hashcode { get; set; }

        [XmlIgnore]
        public bool IsStored { get; set; }

        [XmlIgnore]
        public bool HasChanged { get; set; }

        [XmlIgnore]
        public bool IsLoaded { get; set; }

        [XmlIgnore]
        public bool IsDeleted { get; set; }

        [XmlIgnore]
        public bool IsDeletable { get; set; }

        [XmlIgnore]
        public DateTime Created { get; set; }

        [XmlIgnore]
        public DateTime Changed { get; set; }

        [XmlIgnore]
        public string CreatedByHashcode { get; set; }

        [XmlIgnore]
        public string LastModifiedByHashcode { get; set; }

        #endregion IStorable Members

        /// <summary>
        /// Scans the raw entry list, not the cache, so it also sees entries added since BuildCache
        /// ran.
        /// </summary>
        public bool ContainsCode(string code)
        {
            return Notifications.Any(lpi => lpi.Code == code);
        }


        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Because Hashcode is XmlIgnore, an
        /// object read from a file keeps the fresh 32-hex-digit GUID made here rather than any
        /// stored value.
        /// </summary>
        public TranslationCollection()
        {
            Hashcode = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Here the display name comes from translating the ISO code through the configuration's
        /// translation collection; Hashcode is not assigned by this overload or the public one
        /// below.
        /// </summary>
        TranslationCollection(int numericValue, string stringValue, BitmapImage smallFlag = null, BitmapImage flag = null)
        {
            NumericValue = numericValue;
            IsoCode = stringValue;
            DisplayName = Configuration.Instance.TranslationCollection.GetTranslation(stringValue);
            SmallFlag = smallFlag;
            Flag = flag;
        }

        /// <summary>
        /// Takes the display name as given instead of translating the ISO code.
        /// </summary>
        public TranslationCollection(int numericValue, string stringValue, string langname, BitmapImage smallFlag = null, BitmapImage flag = null)
        {
            NumericValue = numericValue;
            IsoCode = stringValue;
            DisplayName = langname;
            SmallFlag = smallFlag;
            Flag = flag;
        }

        public override string ToString()
        {
            return DisplayName;
        }


        /// <summary>
        /// Yields elements lazily and keeps the first element for each key, because HashSet.Add
        /// returns false for a key already seen. Example: entries with codes A, B, A yield the
        /// first A and then B only.
        /// </summary>
        public IEnumerable<TSource> DistinctBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// ToDictionary throws on duplicate keys, so the entries are first reduced to one per Code,
        /// and the earliest in the list wins. With a null entry list the cache is left as it was.
        /// </summary>
        public void BuildCache()
        {
            if (this.Notifications != null)
            {
                this.NotificationCache = new Dictionary<string, string>();
                this.NotificationCache = this.DistinctBy(Notifications, n => n.Code).ToDictionary(n => n.Code, n => n.Content);
            }
        }

        /// <summary>
        /// Returns the cached content for code, or code itself when the code is unknown, its
        /// content is null or no cache could be built. Example: with the single entry OK→Okay,
        /// GetTranslation("OK") gives "Okay" and GetTranslation("Exit") gives "Exit".
        /// </summary>
        public string GetTranslation(string code)
        {
            if (this.NotificationCache == null)
            {
                this.BuildCache();
            }
            return this.NotificationCache?.GetValueOrDefault(code) ?? code;
        }

        /// <summary>
        /// Static, so every instance shares it and only one SerializeTranslationCollection call
        /// writes language files at a time.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Writes every language of the current data collection, not just this one, each to its own
        /// file named from the folder and the ISO code. Example: IsoCode en gives
        /// &lt;folder&gt;\lang.en.lang.
        /// </summary>
        public void SerializeTranslationCollection()
        {
            var folder = AppDataFiles.LANG_FILES_PATH;
            var filename = "{0}\\lang.{1}{2}";
            lock (_lock)
            {
                foreach (var language in DataCollection.CurrentInstance.Languages)
                {
                    var serializer = new XmlSerializer(typeof(TranslationCollection));
                    // Runs before the write, so the file holds the language as it stands after
                    // this comparison.
                    TranslationController.CompareLanguage(language, DataCollection.CurrentInstance);

                    // A failure for one language is logged and the loop goes on with the next, so
                    // one bad file does not stop the rest.
                    try
                    {
                        var file = new FileInfo(string.Format(filename, folder, language.IsoCode, ".lang"));
                        if (file.Exists)
                        {
                            // FileInfo.Delete fails on a read-only file, so the read-only bit is
                            // cleared first and the old file is removed before the new one is
                            // written.
                            file.Attributes &= ~FileAttributes.ReadOnly;
                            file.Delete();
                        }

                        using (TextWriter writer = new StreamWriter(string.Format(filename, folder, language.IsoCode, ".lang")))
                        {
                            serializer.Serialize(writer, language);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                }
            }
        }

        /// <summary>
        /// Copies name, ISO code, base language and flags into an existing object, which must not
        /// be null. NumericValue is not copied; a new number for UILanguage is reserved from the
        /// given collection's number assignments, so the copy gets its own id. Hashcode and entries
        /// stay as the target has them.
        /// </summary>
        public void Clone(ref TranslationCollection clonedLanguage, DataCollection dataCollection)
        {
            clonedLanguage.DisplayName = DisplayName;
            clonedLanguage.IsoCode = IsoCode;
            clonedLanguage.BaseLanguageID = BaseLanguageID;

            clonedLanguage.NumericValue = GenericNumberAssignment.
                GetGenericNumber(dataCollection.GenericNumberAssignments, Models.Enum.GenericNumberTargetType.UILanguage, null).ReserveNumber().ToInt();

            clonedLanguage.SmallFlag = SmallFlag;
            clonedLanguage.Flag = Flag;
        }

        /// <summary>
        /// Fills this object from the row matching its Hashcode inside the queued callback.
        /// IsLoaded becomes true only when that callback reads at least one row. Errors raised
        /// while queuing are logged and rethrown.
        /// </summary>
        public void Load()
        {
            try
            {
                var client = DataCollection.CurrentInstance.Client;
                var configuration = DataCollection.CurrentInstance.Configuration;

                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGE_GET_DEFINITION_BY_HASHCODE", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DefinitionReadDataReader(configuration, client, this, reader);
                            IsLoaded = true;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Copies the current reader row into the given language, so the reader must already be
        /// positioned on a row. The ID column becomes NumericValue, and Hashcode is overwritten
        /// with the stored value.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, TranslationCollection Language, System.Data.IDataReader reader)
        {
            Language.NumericValue = reader.ToInt32("ID");
            Language.BaseLanguageID = reader.ToInt32("BaseLanguageID");
            Language.Hashcode = reader.ToString("Hashcode");
            Language.IsoCode = reader.ToString("IsoCode");
            Language.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            Language.DisplayName = reader.ToString("LanguageName");
            Language.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
            Language.Created = reader.ToDateTime("Created");
            Language.Changed = reader.ToDateTime("Changed");
            Language.IsDeleted = reader.ToBool("IsDeleted");
            Language.IsDeletable = reader.ToBool("IsDeletable");
        }

        /// <summary>
        /// Queues an insert carrying every persisted field; the parameter values are read from this
        /// object when the callback runs. After queuing, Created and Changed on this object are set
        /// to the local current time.
        /// </summary>
        public void Store()
        {
            try
            {
                var client = DataCollection.CurrentInstance.Client;

                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGE_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));

                    command.Parameters.Add(client.CreateParameter("@id", NumericValue));
                    command.Parameters.Add(client.CreateParameter("@baseLanguageId", BaseLanguageID));
                    command.Parameters.Add(client.CreateParameter("@isoCode", IsoCode));
                    command.Parameters.Add(client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(client.CreateParameter("@languageName", DisplayName));
                    command.Parameters.Add(client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.Parameters.Add(client.CreateParameter("@created", Created));
                    command.Parameters.Add(client.CreateParameter("@changed", Changed));
                    command.Parameters.Add(client.CreateParameter("@isDeleted", IsDeleted));
                    command.Parameters.Add(client.CreateParameter("@isDeletable", IsDeletable));

                    command.ExecuteNonQuery();
                });

                Changed = DateTime.Now;
                Created = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Queues the same field set as Store, but only Changed is restamped afterwards, so Created
        /// keeps its loaded value.
        /// </summary>
        public void Update()
        {
            try
            {
                var client = DataCollection.CurrentInstance.Client;

                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGE_UPDATE_DEFINITION", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));

                    command.Parameters.Add(client.CreateParameter("@id", NumericValue));
                    command.Parameters.Add(client.CreateParameter("@baseLanguageId", BaseLanguageID));
                    command.Parameters.Add(client.CreateParameter("@isoCode", IsoCode));
                    command.Parameters.Add(client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(client.CreateParameter("@LanguageName", DisplayName));
                    command.Parameters.Add(client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));

                    command.Parameters.Add(client.CreateParameter("@created", Created));
                    command.Parameters.Add(client.CreateParameter("@changed", Changed));
                    command.Parameters.Add(client.CreateParameter("@isDeleted", IsDeleted));
                    command.Parameters.Add(client.CreateParameter("@isDeletable", IsDeletable));
                    command.ExecuteNonQuery();
                });

                Changed = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Queues two commands in order: first the definition is removed by Hashcode, then its
        /// language items by NumericValue. Both values must be set before calling.
        /// </summary>
        public void Delete()
        {
            try
            {
                var client = DataCollection.CurrentInstance.Client;

                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGE_DELETE_DEFINITION", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));
                    command.ExecuteNonQuery();
                });

                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGEITEM_DELETE_DEFINITIONS_BY_LANGUAGEID", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@id", NumericValue));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Loads each language's flag image on the calling thread. The small bitmap is then built
        /// on the main dispatcher, because WPF images belong to the thread that creates them. With
        /// no dispatcher SmallFlag stays unset, and Flag is never set here.
        /// </summary>
        public static void SetupLanguageImages(DataCollection dataCollection)
        {
            var client = dataCollection.Client;
            foreach (var language in dataCollection.Languages)
            {
                // Flag Image
                Models.Storable.Image flagImage = Models.Storable.Image.LoadImageForOwner(dataCollection.Configuration, client, language.Hashcode);

                language.FlagInfo = flagImage;
                // Each loop pass has its own language variable in C# 5 and later, so every queued
                // callback updates the language it was created for.
                dataCollection.MainThreadDispatcher?.BeginInvoke(new Action(() =>
                {
                    language.SmallFlag = flagImage.ByteArrayToImage(flagImage.ImagePreview);
                }));
            }
        }
    }
}
