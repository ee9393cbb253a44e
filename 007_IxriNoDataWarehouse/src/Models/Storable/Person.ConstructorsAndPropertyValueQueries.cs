/*
 * Builds the SQL text that writes property value rows to sys_propertyvalues, loads those rows back
 * as PropertyValue objects, and sets up new Person instances. The two Prepare methods each append
 * one statement to a caller-owned StringBuilder, so several statements can be collected and sent
 * in one batch. Loading either reads every row through a stored procedure or reads the rows of
 * given owners in chunks. Both constructors run Init, which gives the Person a fresh hashcode, its
 * configuration and client, and empty relation lists.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Person : StorableBase, IPopupStorable, IExportable, IImportable, IPostalAddress, IProcessTemplateList
    {
        /// <summary>
        /// Appends one INSERT for a property value. The typed columns are filled only when the
        /// property and its type are known. Otherwise ValueInteger and ValueDecimal are written as
        /// NULL and ValueText as an empty quoted string, because appending a null string adds
        /// nothing.
        /// </summary>
        private static void PrepareStoreDefinition(StringBuilder queryBuilder, PropertyValue propertyValue)
        {
            try
            {
                // Fixes the decimal separator to a dot so the literal is valid SQL under any
                // current culture, for example 12.5 is written as 12.5 and not 12,5.
                var culture = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "." };

                int? valueInteger = null;
                decimal? valueDecimal = null;
                string valueText = null;

                // SetDatabaseValuesFromObjectValue splits the object value into the integer,
                // decimal or text column according to the property type.
                if (propertyValue.Property != null && propertyValue.Property.PropertyType != null)
                    PropertyValue.SetDatabaseValuesFromObjectValue(propertyValue.Property.PropertyType, propertyValue.Value, out valueInteger, out valueDecimal, out valueText);

                queryBuilder.Append("INSERT INTO sys_propertyvalues ( Hashcode, OwnerHashcode, OwnerType, PropertyHashcode, ValueInteger, ValueDecimal, ValueText, CreatedByHashcode, LastModifiedByHashcode, Created, Changed ) ");
                queryBuilder.Append("VALUES ( '");
                queryBuilder.Append(propertyValue.Hashcode);

                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.OwnerHashcode);

                queryBuilder.Append("','");
                // The owner type is stored as its numeric value inside quotes, or as 0 when no
                // owner type is set.
                queryBuilder.Append(propertyValue.OwnerType != null ? propertyValue.OwnerType.NumericValue : 0);

                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.Property != null ? propertyValue.Property.Hashcode : string.Empty);

                queryBuilder.Append("',");
                // Integer and decimal values are written without quotes so the database reads them
                // as numbers.
                queryBuilder.Append(valueInteger.HasValue ? valueInteger.Value.ToString() : "NULL");

                queryBuilder.Append(",");
                queryBuilder.Append(valueDecimal.HasValue ? valueDecimal.Value.ToString(culture) : "NULL");

                queryBuilder.Append(",'");
                // Doubling single quotes keeps the literal closed, so text such as it's becomes
                // it''s.
                queryBuilder.Append(valueText?.Replace("'", "''"));

                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.CreatedByHashcode);

                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.LastModifiedByHashcode);

                queryBuilder.Append("',");
                // Created and Changed both take the database clock, not the client clock.
                queryBuilder.Append("CURRENT_TIMESTAMP,");

                queryBuilder.Append("CURRENT_TIMESTAMP");
                queryBuilder.Append(" );");
            }
            catch (Exception ex)
            {
                // Logs the exception, then rethrows it with throw; so the caller still receives
                // the original stack trace.
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Appends one UPDATE that rewrites only the three value columns, LastModifiedByHashcode
        /// and Changed of the row with this Hashcode. Owner, property, creator and Created stay as
        /// stored.
        /// </summary>
        private static void PrepareUpdateDefinition(StringBuilder queryBuilder, PropertyValue propertyValue)
        {
            try
            {
                var culture = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "." };

                int? valueInteger = null;
                decimal? valueDecimal = null;
                string valueText = null;

                if (propertyValue.Property != null && propertyValue.Property.PropertyType != null)
                    PropertyValue.SetDatabaseValuesFromObjectValue(propertyValue.Property.PropertyType, propertyValue.Value, out valueInteger, out valueDecimal, out valueText);

                queryBuilder.Append("UPDATE sys_propertyvalues SET ");

                queryBuilder.Append("ValueInteger = ");
                queryBuilder.Append(valueInteger.HasValue ? valueInteger.Value.ToString() : "NULL");

                queryBuilder.Append(", ValueDecimal = ");
                queryBuilder.Append(valueDecimal.HasValue ? valueDecimal.Value.ToString(culture) : "NULL");

                queryBuilder.Append(", ValueText ='");
                // Quotes are escaped as in the INSERT, and a null text again becomes an empty
                // string.
                queryBuilder.Append(valueText?.Replace("'", "''"));

                queryBuilder.Append("', LastModifiedByHashcode ='");
                queryBuilder.Append(propertyValue.LastModifiedByHashcode);

                queryBuilder.Append("', Changed =");
                queryBuilder.Append("CURRENT_TIMESTAMP");

                queryBuilder.Append(" WHERE Hashcode = '");
                queryBuilder.Append(propertyValue.Hashcode);

                queryBuilder.Append("';");
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Reads every row returned by SYS_PROPERTY_VALUE_GET_ALL. The list is filled inside the
        /// callback handed to the client, and that same list object is returned.
        /// </summary>
        public static List<PropertyValue> BulkLoadPropertyValues(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            var propertyValues = new List<PropertyValue>();

            client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_ALL", command =>
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var newStoreObject = new PropertyValue(configuration, client);

                        // Marks the object as already persisted, so a later save can treat it as
                        // an existing row and not a new one.
                        newStoreObject.IsLoaded = true;
                        newStoreObject.IsStored = true;

                        // Reading the columns into the object is left to PropertyValueHolder.
                        PropertyValueHolder.DefinitionReadDataReader(configuration, client, newStoreObject, reader);

                        propertyValues.Add(newStoreObject);
                    }
                }
            });

            return propertyValues;
        }

        /// <summary>
        /// Loads the non-deleted property values of the given owners. Owners are queried CHUNK_SIZE
        /// at a time so that each IN list stays bounded. Results from all chunks are collected in
        /// one list.
        /// </summary>
        public static List<PropertyValue> BulkLoadPropertyValues(Configuration configuration, DatabaseApi.Adapter.Database client, List<string> ownerHashcodes)
        {
            var propertyValues = new List<PropertyValue>();
            var hashcodesToLoad = new List<string>();
            // Works on its own list, so the loop's Skip reassignments never touch the caller's
            // list.
            hashcodesToLoad.AddRange(ownerHashcodes);

            while (hashcodesToLoad.Any())
            {
                // The loop only runs while owners remain, so each chunk holds at least one
                // hashcode.
                var toLoad = hashcodesToLoad.Take(CHUNK_SIZE).ToList();

                var csvHashcodes = new StringBuilder();
                if (toLoad != null && toLoad.Count > 0)
                {
                    for (int i = 0; i < toLoad.Count; i++)
                    {
                        // Leaves the separator off the last item, so the hashcodes a and b give
                        // 'a', 'b'.
                        if (i == toLoad.Count - 1)
                            csvHashcodes.Append(string.Format("'{0}'", toLoad[i]?.Replace("'", "''")));
                        else
                            csvHashcodes.Append(string.Format("'{0}', ", toLoad[i]?.Replace("'", "''")));
                    }
                }

                // Rows flagged Deleted are excluded. The {0} placeholder receives the quoted
                // hashcode list.
                string queryString = @"SELECT Hashcode, OwnerHashcode, OwnerType, PropertyHashcode, ValueInteger, ValueDecimal, ValueText, CreatedByHashcode, LastModifiedByHashcode, Created, Changed
                           FROM sys_propertyvalues
                           WHERE Deleted = 0
                           AND OwnerHashcode IN (
                             {0}
                           );";

                queryString = string.Format(queryString, csvHashcodes.ToString());

                client.QueueDbCommand(queryString, command =>
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var newStoreObject = new PropertyValue(configuration, client);

                            newStoreObject.IsLoaded = true;
                            newStoreObject.IsStored = true;

                            PropertyValueHolder.DefinitionReadDataReader(configuration, client, newStoreObject, reader);

                            propertyValues.Add(newStoreObject);
                        }
                    }
                });

                // Drops the chunk just queued. The loop ends once no hashcodes remain. An empty
                // input list runs no query and returns an empty list.
                hashcodesToLoad = hashcodesToLoad.Skip(CHUNK_SIZE).ToList();
            }

            return propertyValues;
        }


        /// <summary>
        /// New persons default to the Immediately reminder valuta.
        /// </summary>
        private SpecialDateRelativeDayOfMonth _reminderValuta = SpecialDateRelativeDayOfMonth.Immediately;

        // Bereichte, welche zu Auftragsnachlass und Auftragsgutschriften anrechenbar sind
        private bool _undefinedArticleIsKickbackable = true;
        private bool _rentalArticleIsKickbackable = true;
        private bool _sellingArticleIsKickbackable = true;
        private bool _crewArticleIsKickbackable = true;
        private bool _transportArticleIsKickbackable = true;
        private bool _consumableArticleIsKickbackable = true;
        private bool _stocklessArticleIsKickbackable = true;

        /// <summary>
        /// Backing list for documents, initialised here and replaced again by Init.
        /// </summary>
        private List<Document> _documents = new List<Document>();

        /// <summary>
        /// Marked as an external relation that can hold several PersonClient entries. It starts as
        /// an empty list, so it is never null after construction.
        /// </summary>
        [GenericStorableRelation(IsExternal = true, IsMultipleRelation = true)]
        public List<PersonClient> PersonClients { get; set; } = new List<PersonClient>();

        /// <summary>
        /// Takes configuration and client from DataCollection.CurrentInstance, so that instance
        /// must exist before this constructor runs.
        /// </summary>
        public Person()
        {
            Init(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client);
        }

        public Person(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            Init(configuration, client);
        }

        /// <summary>
        /// Shared by both constructors so that every Person starts from the same state whichever
        /// constructor built it.
        /// </summary>
        private void Init(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            // Format "N" gives 32 hex digits with no hyphens. Each new Person therefore gets a
            // unique key before it is stored.
            Hashcode = Guid.NewGuid().ToString("N");

            Configuration = configuration;
            _client = client;


            #region --> Listen und Conns die mit der Instanz anfangen

            // Each collection is paired with a Removed list that tracks entries taken away from
            // it.
            Notices = new List<Notice>();
            RemovedNotices = new List<Notice>();
            Images = new List<Image>();
            RemovedImages = new List<Image>();
            Documents = new List<Document>();
            RemovedDocuments = new List<Document>();
            PersonAddressRelations = new List<PersonAddressRelation>();
            RemovedPersonAddressRelations = new List<PersonAddressRelation>();
            PersonContactRelations = new List<PersonContactRelation>();
            RemovedPersonContactRelations = new List<PersonContactRelation>();
            PersonDefaultAddresses = new List<PersonDefaultAddress>();
            RemovedPersonDefaultAddresses = new List<PersonDefaultAddress>();
            PersonWarehouses = new List<PersonWarehouse>();

            #endregion

            // A new instance counts as a plain person until its variation is changed.
            PersonVariation = PersonVariation.Person;

            PropertyValues = new List<PropertyValue>();

            SupplierVehicles = new List<PersonVehicle>();
            ProcessTemplates = new List<ProcessTemplate>();

            // Each link of the chain is checked, so a missing instance or missing settings just
            // skips this step. The customer class is set only when data warehouse export is
            // enabled, and otherwise keeps its default.
            if (DataCollection.CurrentInstance != null
                && DataCollection.CurrentInstance.IxriNoSettings != null
                && DataCollection.CurrentInstance.IxriNoSettings.DataWarehouseExport)
            {
                DataWarehouseCustClass = DataWarehouseCustClass.NormalCustomer;
            }
        }
    }
}
