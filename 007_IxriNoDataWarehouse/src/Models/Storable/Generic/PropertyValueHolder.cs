/*
 * Holds the property values of one owner, identified by Hashcode, and moves them between memory
 * and the sys_propertyvalues table. Loading fills PropertyValue objects row by row through
 * DefinitionReadDataReader, which resolves each Property from DataCollection.CurrentInstance and
 * turns the integer, decimal and text columns into one value. Saving takes the values flagged
 * ValueChanged and writes them in batches of up to CHUNK_SIZE INSERT or UPDATE statements, one
 * command per batch, and clears flags only after that command succeeds. Static loaders read all
 * values, or the values of a list of owners, using the same chunk size.
 */
using System;
using System.Data;
using System.Collections.Generic;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using System.Text;
using System.Globalization;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable.Generic
{
    public class PropertyValueHolder: IPropertyValueHolder
    {
        /// <summary>
        /// Batch size for both saving and owner-filtered loading: 1200 items are handled as chunks
        /// of 499, 499 and 202.
        /// </summary>
        private const int CHUNK_SIZE = 499;
        
        protected Database _client;

        /// <summary>
        /// Static: each constructor call replaces this value for all holders.
        /// </summary>
        public static Configuration Configuration { get; set; }        

        public List<PropertyValue> PropertyValues { get; set; }                
        
        /// <summary>
        /// The getter returns the Value of the first entry whose PropertyHashcode matches. When
        /// there is no such entry, or its Value is null, it falls back to
        /// PropertyType.GetDefaultValue for the property found in DataCollection.CurrentInstance.
        /// An unset Integer property therefore reads as 0 and an unset Text property as null.
        /// </summary>
        public object this[string hashcode]
        {
            get
            {
                object value = PropertyValues?.FirstOrDefault( pv => pv.PropertyHashcode == hashcode )?.Value;
                
                if( value == null && DataCollection.CurrentInstance != null)
                {
                    var property = DataCollection.CurrentInstance.Properties[hashcode];
                    if (property != null)
                    {
                        value = PropertyType.GetDefaultValue(property.PropertyType);
                    }
                }

                return value;
            }
            // Assignments are discarded without error, so changing a value means changing its
            // entry in PropertyValues.
            set
            {
                // this[hashcode] can only be utilized through get
            }
        }

        public PropertyValueHolder(Configuration configuration, Database client) {
            Configuration = configuration;
            _client = client;
            PropertyValues = new List<PropertyValue>();
        }

        #region IKey

        public string Hashcode { get; set; }

        #endregion        

        public void LoadPropertyValues()
        {
            try
            {
                // Cleared first so that a reload replaces the current list instead of adding to
                // it.
                PropertyValues.Clear();

                _client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_DEFINITION", command =>
                {
                    
                    command.Parameters.Add(_client.CreateParameter("@ownerHashcode", Hashcode));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var currentPropertyValue = new PropertyValue(Configuration, _client);
                            currentPropertyValue.IsLoaded = true;
                            // Marked as stored so that a later BulkSavePropertyValues issues an
                            // UPDATE for this value instead of a second INSERT.
                            currentPropertyValue.IsStored = true;
                            DefinitionReadDataReader(Configuration, _client, currentPropertyValue, reader);

                            PropertyValues.Add(currentPropertyValue);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        public static void DefinitionReadDataReader(Configuration configuration,
            Database client, PropertyValue propertyValue,
            IDataReader reader)
        {
            propertyValue.Hashcode = reader.ToString("Hashcode");
            propertyValue.OwnerHashcode = reader.ToString("OwnerHashcode");
            propertyValue.OwnerType = OwnerType.GetType(reader.ToInt32("OwnerType"));
            propertyValue.PropertyHashcode = reader.ToString("PropertyHashcode");

            // retrieve Property instance
            if ( DataCollection.CurrentInstance != null)
            {
                // When there is no current DataCollection, Property stays unset.
                propertyValue.Property = DataCollection.CurrentInstance.GetProperty(propertyValue.PropertyHashcode);
            }

            int? X_valueInteger = reader.ToInt32("ValueInteger");
            decimal? X_valueDecimal = reader.ToDecimal("ValueDecimal");
            string X_valueText = reader.ToString("ValueText");

            // Without a Property, Value is left unset and ValueChanged is not touched.
            if (propertyValue.Property != null)
            {
                propertyValue.Value = PropertyValue.GetObjectValueFromDatabaseValues(propertyValue.Property.PropertyType, X_valueInteger, X_valueDecimal, X_valueText);
                // Reset after assigning Value so that a value just read from the database is not
                // picked up by the ValueChanged filter in BulkSavePropertyValues.
                propertyValue.ValueChanged = false;
            }

            propertyValue.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            propertyValue.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");

            propertyValue.Created = reader.ToDateTime("Created");
            propertyValue.Changed = reader.ToDateTime("Changed");
        }

        public void BulkSavePropertyValues()
        {
            BulkSavePropertyValues(_client, PropertyValues);
        }

        public static void BulkSavePropertyValues(Database client, List<PropertyValue> propertyValues)
        {
            try
            {
                // A separate list of the changed values, consumed one chunk at a time, so the
                // caller's list is not altered.
                var pendingPropertyValues = new List<PropertyValue>();

                pendingPropertyValues.AddRange(propertyValues.Where(pv => pv.ValueChanged));

                while (pendingPropertyValues.Any())
                {
                    var chunkedPropertyValues = pendingPropertyValues.Take(CHUNK_SIZE).ToList();

                    var queryBuilder = new StringBuilder();
                    var parameters = new List<object>();
                    var updatedPropertyValues = new List<PropertyValue>();
                    var storedPropertyValues = new List<PropertyValue>();

                    // A value that is stored but has HasChanged false matches neither branch. It
                    // writes nothing and keeps ValueChanged set, so the next save selects it
                    // again.
                    foreach (var propertyValue in chunkedPropertyValues)
                    {
                        if (propertyValue.IsStored && propertyValue.HasChanged)
                        {
                            PrepareUpdateDefinition(queryBuilder, propertyValue, client, parameters);
                            // The flags are reset only after the batch has executed.
                            updatedPropertyValues.Add(propertyValue);
                        }
                        else if (!propertyValue.IsStored)
                        {
                            PrepareStoreDefinition(queryBuilder, propertyValue, client, parameters);
                            storedPropertyValues.Add(propertyValue);
                        }
                    }

                    string queryString = queryBuilder.ToString();

                    // When every value in the chunk was skipped, no connection is opened.
                    if (!string.IsNullOrEmpty(queryString))
                    {
                        using (IDbConnection connection = client.CreateOpenConnection())
                        {
                            // All statements of the chunk share one command text and the collected
                            // parameters, so a single ExecuteNonQuery runs up to 499 statements.
                            using (IDbCommand command = client.CreateCommand(queryString, connection))
                            {
                                foreach (var parameter in parameters)
                                    command.Parameters.Add(parameter);

                                command.ExecuteNonQuery();
                            }
                        }
                    }
                    // Flags change only after the command succeeds. If it throws, chunks already
                    // sent keep their cleared flags, while this chunk and later ones keep theirs
                    // set, so saving again resends only those.
                    foreach (var propertyValue in updatedPropertyValues)
                    {
                        propertyValue.HasChanged = false;
                        propertyValue.ValueChanged = false;
                    }
                    foreach (var propertyValue in storedPropertyValues)
                    {
                        propertyValue.IsStored = true;
                        propertyValue.ValueChanged = false;
                    }
                    pendingPropertyValues = pendingPropertyValues.Skip(CHUNK_SIZE).ToList();
                }
            }
            catch (Exception ex)
            {
                // This is a static method, so no instance is passed to the logger.
                ex.Log(null);
                throw;
            }
        }

        /// <summary>
        /// Appends one INSERT and adds its text parameter to the shared list.
        /// SetDatabaseValuesFromObjectValue splits the value into the integer, decimal and text
        /// columns. Without a Property or type, both numbers are written as NULL and ValueText as
        /// an empty string. Created and Changed come from the database's CURRENT_TIMESTAMP.
        /// </summary>
        static void PrepareStoreDefinition(StringBuilder queryBuilder, PropertyValue propertyValue, Database client, List<object> parameters)
        {
            try 
            { 
                // A fresh NumberFormatInfo with '.' as the separator keeps decimal literals
                // independent of culture: 3.5 is written as 3.5, never 3,5.
                var numberformatinfo = new System.Globalization.NumberFormatInfo();
                numberformatinfo.NumberDecimalSeparator = ".";

                int? valueInteger = null;
                decimal? valueDecimal = null;
                string valueText = null;

                if (propertyValue.Property != null && propertyValue.Property.PropertyType != null)
                {
                    PropertyValue.SetDatabaseValuesFromObjectValue(propertyValue.Property.PropertyType, propertyValue.Value, out valueInteger, out valueDecimal, out valueText);
                }

                // The suffix is the number of parameters so far, which is unique within the batch:
                // the third statement of a chunk gets @valueText2.
                string valueTextParameter = "@valueText" + parameters.Count;
                parameters.Add(client.CreateParameter(valueTextParameter, valueText ?? string.Empty));

                queryBuilder.Append("INSERT INTO sys_propertyvalues ( Hashcode, OwnerHashcode, OwnerType, PropertyHashcode, ValueInteger, ValueDecimal, ValueText, CreatedByHashcode, LastModifiedByHashcode, Created, Changed ) ");
                queryBuilder.Append("VALUES ( '");
                queryBuilder.Append(propertyValue.Hashcode);
                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.OwnerHashcode);
                queryBuilder.Append("','");
                // A missing OwnerType is stored as 0, and the numeric code is quoted like the
                // hashcodes.
                queryBuilder.Append(propertyValue.OwnerType != null ? propertyValue.OwnerType.NumericValue : 0);
                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.Property != null ? propertyValue.Property.Hashcode : string.Empty);
                queryBuilder.Append("',");
                queryBuilder.Append(valueInteger.HasValue ? valueInteger.Value.ToString() : "NULL");
                queryBuilder.Append(",");
                queryBuilder.Append(valueDecimal.HasValue ? valueDecimal.Value.ToString(numberformatinfo) : "NULL");
                queryBuilder.Append(",");
                queryBuilder.Append(valueTextParameter);
                queryBuilder.Append(",'");
                queryBuilder.Append(propertyValue.CreatedByHashcode);
                queryBuilder.Append("','");
                queryBuilder.Append(propertyValue.LastModifiedByHashcode);
                queryBuilder.Append("',");
                queryBuilder.Append("CURRENT_TIMESTAMP,");
                queryBuilder.Append("CURRENT_TIMESTAMP");
                queryBuilder.Append(" );");
            }
            catch (Exception ex)
            {
                ex.Log(null);
                throw;
            }
        }

        /// <summary>
        /// Appends one UPDATE keyed by Hashcode that rewrites the three value columns, the last
        /// modifier and Changed. OwnerHashcode, PropertyHashcode, CreatedByHashcode and Created
        /// keep their stored values. The value split and the parameter naming work as in
        /// PrepareStoreDefinition.
        /// </summary>
        static void PrepareUpdateDefinition(StringBuilder queryBuilder, PropertyValue propertyValue, Database client, List<object> parameters)
        {
            try 
            { 
                var numberformatinfo = new System.Globalization.NumberFormatInfo();
                numberformatinfo.NumberDecimalSeparator = ".";

                int? valueInteger = null;
                decimal? valueDecimal = null;
                string valueText = null;

                if (propertyValue.Property != null && propertyValue.Property.PropertyType != null)
                {
                    PropertyValue.SetDatabaseValuesFromObjectValue(propertyValue.Property.PropertyType, propertyValue.Value, out valueInteger, out valueDecimal, out valueText);
                }

                string valueTextParameter = "@valueText" + parameters.Count;
                parameters.Add(client.CreateParameter(valueTextParameter, valueText ?? string.Empty));

                queryBuilder.Append("UPDATE sys_propertyvalues SET ");
                queryBuilder.Append("ValueInteger = ");
                queryBuilder.Append(valueInteger.HasValue ? valueInteger.Value.ToString() : "NULL");
                queryBuilder.Append(", ValueDecimal = ");
                queryBuilder.Append(valueDecimal.HasValue ? valueDecimal.Value.ToString(numberformatinfo) : "NULL");
                queryBuilder.Append(", ValueText = ");
                queryBuilder.Append(valueTextParameter);
                queryBuilder.Append(", LastModifiedByHashcode ='");
                queryBuilder.Append(propertyValue.LastModifiedByHashcode);
                queryBuilder.Append("', Changed =");
                queryBuilder.Append("CURRENT_TIMESTAMP");
                queryBuilder.Append(" WHERE Hashcode = '");
                queryBuilder.Append(propertyValue.Hashcode);
                queryBuilder.Append("';");
            }
            catch (Exception ex)
            {
                ex.Log(null);
                throw;
            }
        }
        
        /// <summary>
        /// Reads every row returned by SYS_PROPERTY_VALUE_GET_ALL and marks each result as loaded
        /// and stored.
        /// </summary>
        public static List<PropertyValue> BulkLoadPropertyValues(Configuration configuration, Database client)
        {
            var propertyValues = new List<PropertyValue>();

            client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_ALL", command =>
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var currentPropertyValue = new PropertyValue(configuration, client);
                        currentPropertyValue.IsLoaded = true;
                        currentPropertyValue.IsStored = true;
                        DefinitionReadDataReader(configuration, client, currentPropertyValue, reader);

                        propertyValues.Add(currentPropertyValue);
                    }
                }
            });

            return propertyValues;
        }

        /// <summary>
        /// Loads the values of many owners with one query per chunk of owner hashcodes. An empty
        /// list runs no query and returns an empty list. The caller's list is copied, not modified.
        /// </summary>
        public static List<PropertyValue> BulkLoadPropertyValues(Configuration configuration, Database client, List<string> ownerHashcodes)
        {
            var propertyValues = new List<PropertyValue>();

            var tempOwnerHashcodes = new List<string>();
            tempOwnerHashcodes.AddRange(ownerHashcodes);

            while (tempOwnerHashcodes.Any())
            {

                // obtengo un chunk de los 'ownerHashcodes'
                var chunkedOwnerhashcodes = tempOwnerHashcodes.Take(CHUNK_SIZE).ToList();

                // For 3 owners the clause text is "@ownerHashcode0, @ownerHashcode1,
                // @ownerHashcode2". Names restart at 0 in every chunk because each chunk is a
                // separate command.
                var ownerHashcodesString = new StringBuilder();

                // lo acomodo a un formato adecuado para la clausula 'IN'
                for (int i = 0; i < chunkedOwnerhashcodes.Count; i++)
                {
                    if (i == chunkedOwnerhashcodes.Count - 1)
                    {
                        ownerHashcodesString.Append($"@ownerHashcode{i}");
                    }
                    else
                    {
                        ownerHashcodesString.Append($"@ownerHashcode{i}, ");
                    }
                }

                string query = @"SELECT Hashcode, OwnerHashcode, OwnerType, PropertyHashcode, ValueInteger, ValueDecimal, ValueText, CreatedByHashcode, LastModifiedByHashcode, Created, Changed
                           FROM sys_propertyvalues
                           WHERE Deleted = 0
                           AND OwnerHashcode IN (
                             {0}
                           );";

                // Only the placeholder names go into the SQL text; the hashcodes themselves are
                // bound below as parameters with the same names.
                query = string.Format(query, ownerHashcodesString.ToString());

                client.QueueDbCommand(query, command =>
                {
                    for (int i = 0; i < chunkedOwnerhashcodes.Count; i++)
                    {
                        command.Parameters.Add(client.CreateParameter($"@ownerHashcode{i}", chunkedOwnerhashcodes[i]));
                    }

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var currentPropertyValue = new PropertyValue(configuration, client);
                            currentPropertyValue.IsLoaded = true;
                            currentPropertyValue.IsStored = true;
                            DefinitionReadDataReader(configuration, client, currentPropertyValue, reader);

                            propertyValues.Add(currentPropertyValue);
                        }
                    }
                });

                // Elimino de la lista los hashcodes que ya fueron consultados
                tempOwnerHashcodes = tempOwnerHashcodes.Skip(CHUNK_SIZE).ToList();

            }

            return propertyValues;
        }
    }

}
