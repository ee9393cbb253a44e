/*
 * Holds one translated text entry, keyed by a language number and a code, and moves it between
 * memory and the database through stored procedures for load, create, update and delete. Each
 * persistence method takes the client from DataCollection.CurrentInstance. It then queues a
 * command whose delegate adds parameters from the current properties, and on any exception it logs
 * the exception and rethrows it. Load and the static DefinitionReadDataReader work together: the
 * reader loop hands each row to the static method, which fills the item's fields, its hashcode
 * included. Only Code and Content take part in XML serialization; every other public instance
 * property is marked XmlIgnore.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [Serializable()]
    public class LanguageItem : IStorable
    {
        /// <summary>
        /// Excluded from both binary and XML serialization, so a deserialized item comes back with
        /// this field null.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        Database _client;

        /// <summary>
        /// Static, so one value is shared by every LanguageItem; the two-argument constructor
        /// overwrites it for all instances, and Load passes it on to DefinitionReadDataReader.
        /// </summary>
        public static Configuration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Gives every new item its own identity: the "N" format yields 32 hex digits without
        /// hyphens. DefinitionReadDataReader later replaces it with the hashcode from a database
        /// row.
        /// </summary>
        public LanguageItem()
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Same identity rule as the parameterless constructor, plus setting the shared static
        /// Configuration and this instance's client.
        /// </summary>
        public LanguageItem(Configuration configuration, Database client)
        {
            Hashcode = System.Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }

        [XmlIgnore]
        public int LanguageID { get; set; }

        [XmlIgnore]
        public string LanguageNameColumn
        {
            get
            {
                string result = string.Empty;
                // Matches by NumericValue against the languages of the current DataCollection;
                // with no match, for example LanguageID still 0 and no language numbered 0, the
                // result stays empty.
                TranslationCollection tc = DataCollection.CurrentInstance.Languages.FirstOrDefault(Language => Language.NumericValue == LanguageID);
                if (tc != null)
                {
                    result = tc.Name;
                }
                return result;
            }
        }

        public string Code { get; set; }

        public string Content { get; set; }

        [XmlIgnore]
        public string OriginalContent { get; set; }


        /// <summary>
        /// Copies data and audit fields into an existing target but leaves its Hashcode, IsStored,
        /// HasChanged and IsLoaded alone, so the copy keeps its own identity and storage state. The
        /// ref is never reassigned, so the caller must pass a created instance; a null target
        /// throws.
        /// </summary>
        public void Clone(ref LanguageItem clonedLangPack)
        {
            clonedLangPack.LanguageID = LanguageID;
            clonedLangPack.Code = Code;
            clonedLangPack.Content = Content;
            clonedLangPack.OriginalContent = OriginalContent;
            clonedLangPack.CreatedByHashcode = CreatedByHashcode;
            clonedLangPack.LastModifiedByHashcode = LastModifiedByHashcode;
            clonedLangPack.Changed = Changed;
            clonedLangPack.Created = Created;
            clonedLangPack.IsDeleted = IsDeleted;
        }

        #region IStorable Members

        [XmlIgnore]
        public string Identification
        {
            // Returns the same fixed label for every instance.
            get { return "LanguageItem"; }
        }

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

        public void Load()
        {
            try
            {
                Database client = DataCollection.CurrentInstance.Client;

                // Every returned row is passed to DefinitionReadDataReader, so with several
                // matching rows the last one's values remain; with none, the item keeps its
                // current values.
                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGEITEM_GET_DEFINITION_BY_HASHCODE", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));

                    using (System.Data.IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            DefinitionReadDataReader(Configuration, client, this, reader);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // Logged with this item as context, then rethrown with a bare throw so the caller
                // keeps the original stack trace.
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Copies one row onto the given item, overwriting every data and audit field including
        /// Hashcode; the column names read here must exist in the result. The item's IsStored,
        /// IsLoaded and HasChanged flags are left as they were.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, LanguageItem langPack, System.Data.IDataReader reader)
        {
            langPack.Hashcode = reader.ToString(@"Hashcode");
            langPack.LanguageID = reader.ToInt32(@"LanguageID");
            langPack.Code = reader.ToString(@"Code");
            langPack.Content = reader.ToString(@"Content");
            langPack.OriginalContent = reader.ToString(@"OriginalContent");
            langPack.CreatedByHashcode = reader.ToString(@"CreatedByHashcode");
            langPack.LastModifiedByHashcode = reader.ToString(@"LastModifiedByHashcode");
            langPack.Created = reader.ToDateTime(@"Created");
            langPack.Changed = reader.ToDateTime(@"Changed");
            langPack.IsDeleted = reader.ToBool(@"IsDeleted");
        }

        public void Store()
        {
            try
            {
                Database client = DataCollection.CurrentInstance.Client;

                // Parameters are read from the current properties, so Created and Changed are sent
                // with whatever values they hold before this call.
                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGEITEM_CREATE_DEFINITION", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(client.CreateParameter("@id", LanguageID));
                    command.Parameters.Add(client.CreateParameter("@code", Code));
                    command.Parameters.Add(client.CreateParameter("@content", Content));
                    command.Parameters.Add(client.CreateParameter("@originalContent", OriginalContent));
                    command.Parameters.Add(client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.Parameters.Add(client.CreateParameter("@created", Created));
                    command.Parameters.Add(client.CreateParameter("@changed", Changed));
                    command.Parameters.Add(client.CreateParameter("@isDeleted", IsDeleted));

                    command.ExecuteNonQuery();
                });

                // Both timestamps take the local current time only after the queue call returns.
                Created = DateTime.Now;
                Changed = DateTime.Now;
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void Update()
        {
            try
            {
                // Set before the command is built, so @changed carries this time; it is set once
                // more after the queue call.
                Changed = DateTime.Now;

                Database client = DataCollection.CurrentInstance.Client;
                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGEITEM_UPDATE_DEFINITION", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(client.CreateParameter("@id", LanguageID));
                    command.Parameters.Add(client.CreateParameter("@code", Code));
                    command.Parameters.Add(client.CreateParameter("@content", Content));
                    command.Parameters.Add(client.CreateParameter("@originalContent", OriginalContent));
                    command.Parameters.Add(client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.Parameters.Add(client.CreateParameter("@created", Created));
                    command.Parameters.Add(client.CreateParameter("@changed", Changed));
                    command.Parameters.Add(client.CreateParameter("@isDeleted", IsDeleted));

                    command.ExecuteNonQuery();
                });

                Changed = DateTime.Now;
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        public void Delete()
        {
            try
            {
                Database client = DataCollection.CurrentInstance.Client;

                // Only the hashcode identifies the row; the in-memory fields, IsDeleted included,
                // are not changed here.
                client.QueueDbStoredProcCommand("PUBLIC_LANGUAGEITEM_DELETE_DEFINITION", delegate (System.Data.IDbCommand command)
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        [XmlIgnore]
        public DateTime Created { get; set; }

        [XmlIgnore]
        public DateTime Changed { get; set; }

        [XmlIgnore]
        public string CreatedByHashcode { get; set; }

        [XmlIgnore]
        public string LastModifiedByHashcode { get; set; }

        #endregion

        /// <summary>
        /// Returns Code as the display text, which is null while no code has been set.
        /// </summary>
        public override string ToString()
        {
            return Code;
        }
    }
}
