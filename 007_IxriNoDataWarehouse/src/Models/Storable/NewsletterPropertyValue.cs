/*
 * Stores one named property value of a newsletter, holding its type, raw Value and display names,
 * and writes it as a row of the newsletterpropertyvalues table keyed by the parent's Hashcode. The
 * instance IStorable methods are empty; reading and writing go through the static BulkLoad,
 * BulkSave and BulkDelete, which Newsletter calls for its whole NewsletterPropertyValues list.
 * BulkLoad refills that list from a stored procedure. BulkSave deletes every stored row of the
 * newsletter, then inserts the current list in one batch of INSERT statements. PropertyValue's
 * helpers convert Value to and from the ValueInteger, ValueDecimal and ValueText columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class NewsletterPropertyValue : IStorable
    {
        #region Attributes ..


        /// <summary>
        /// Client passed in by the constructor. The static bulk methods use their own client
        /// parameter instead.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client;

        /// <summary>
        /// Backing field for Newsletter. Setting Newsletter keeps NewsletterHashcode in step, but
        /// setting NewsletterHashcode directly leaves this field unchanged.
        /// </summary>
        private Newsletter _newsletter;

        private string _valueDisplayName;

        #endregion

        #region Properties ..

        public DataWarehouse.Models.Config.Configuration Configuration { get; set; }

        /// <summary>
		/// Foreign key to a Newsletter
		/// </summary>
		public string NewsletterHashcode { get; set; }

        public Newsletter Newsletter
        {
            get
            {
                return _newsletter;
            }
            set
            {
                _newsletter = value;
                // A null parent, or one with an empty Hashcode, clears the key to null.
                if (_newsletter != null && !string.IsNullOrEmpty(_newsletter.Hashcode))
                {
                    NewsletterHashcode = _newsletter.Hashcode;
                }
                else
                {
                    NewsletterHashcode = null;
                }
            }
        }
        /// <summary>
        /// PropertyType is passed to both PropertyValue conversion helpers together with the value,
        /// so it must already be set whenever Value is converted for loading or saving.
        /// </summary>
        public PropertyType PropertyType { get; set; }

        public PropertyValueType PropertyValueType { get; set; }

        public string Property { get; set; }

        public string PropertyDisplayName { get; set; }

        /// <summary>
        /// Untyped. It reaches the database only after SetDatabaseValuesFromObjectValue splits it
        /// into the integer, decimal and text outputs during the bulk insert.
        /// </summary>
        public object Value { get; set; }

        public string ValueDisplayName
        {
            get
            {
                // Falls back to the text of Value when no display name is set or it is empty. For
                // example, Value 42 with no display name reads as "42".
                var result = _valueDisplayName;
                if (string.IsNullOrEmpty(result))
                {
                    result = Value.ToString();
                }
                return result;
            }
            set
            {
                _valueDisplayName = value;
            }
        }
        #endregion

        #region Constructor ..

        /// <summary>
        /// Constructor
        /// </summary>
        public NewsletterPropertyValue(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            // Starts with a new 32-digit hexadecimal key. BulkLoad overwrites it with the stored
            // key for each row read.
            Hashcode = Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }

        #endregion

        #region Methods ..

        /// <summary>
        /// Clone
        /// </summary>
        public void Clone(ref NewsletterPropertyValue clone)
        {
            // Copies the parent reference as it is; Newsletter.Clone reassigns Newsletter
            // afterwards so the copy belongs to the new newsletter. Hashcode, the audit fields and
            // the timestamps are not copied, so the clone keeps the key from its own constructor.
            clone.Newsletter = Newsletter;
            // Assigned after Newsletter, so the source's key replaces whatever the setter derived,
            // even a null.
            clone.NewsletterHashcode = NewsletterHashcode;
            clone.Property = Property;
            clone.PropertyDisplayName = PropertyDisplayName;
            clone.PropertyType = PropertyType;
            clone.PropertyValueType = PropertyValueType;
            clone.Value = Value;
            // Reads through the getter, so the clone gets an explicit display name even when the
            // source only had Value; this throws if Value is null and no display name is set.
            clone.ValueDisplayName = ValueDisplayName;
        }

        #endregion

        #region IStorable implementation ..



        #region Identification ..

        public string Identification { get { return "NewsletterPropertyValue"; } }

        #endregion
        #region Hashcode ..

        public string Hashcode { get; set; }

        #endregion
        #region IsStored ..

        /// <summary>
        /// IsStored, IsLoaded, HasChanged and IsDeleted are set by Newsletter.Clone on copies;
        /// nothing in this class reads them.
        /// </summary>
        public bool IsStored { get; set; }

        #endregion
        #region IsLoaded ..

        public bool IsLoaded { get; set; }

        #endregion
        #region HasChanged ..

        public bool HasChanged { get; set; }

        #endregion
        #region IsDeleted ..

        public bool IsDeleted { get; set; }

        #endregion
        #region Created ..

        /// <summary>
        /// Created and Changed are filled by BulkLoad. The bulk insert does not send them; the
        /// database stamps both with CURRENT_TIMESTAMP.
        /// </summary>
        public DateTime Created { get; set; }

        #endregion
        #region Changed ..

        public DateTime Changed { get; set; }

        #endregion
        #region CreatedByHashcode ..

        public string CreatedByHashcode { get; set; }

        #endregion
        #region LastModifiedByHashcode ..

        public string LastModifiedByHashcode { get; set; }

        #endregion
        #region Load ..

        

        /// <summary>
        /// Empty, because loading happens for a whole newsletter at once through BulkLoad.
        /// </summary>
        public void Load() { }

        #region BulkLoad ..

        public static void BulkLoad(Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {
                // The list is emptied before the query, so after a successful call it holds only
                // the rows returned, and an empty result leaves it empty. Exceptions are logged
                // with no instance as context and rethrown.
                newsletter.NewsletterPropertyValues.Clear();

                client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERPROPERTYVALUE_GET_FOR_NEWSLETTER", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var newsletterPropertyValue = new NewsletterPropertyValue(configuration, client);
                            newsletterPropertyValue.Hashcode = reader.ToString("Hashcode");
                            newsletterPropertyValue.NewsletterHashcode = reader.ToString("NewsletterHashcode");
                            // Overrides the key just read with the passed newsletter's Hashcode
                            // through the setter, or with null when that Hashcode is empty.
                            newsletterPropertyValue.Newsletter = newsletter;
                            // PropertyType is resolved before Value because the conversion below
                            // takes it together with the integer, decimal and text columns.
                            newsletterPropertyValue.PropertyType = PropertyType.GetType(reader.ToInt32("PropertyType"));
                            newsletterPropertyValue.PropertyValueType = PropertyValueType.GetType(reader.ToInt32("PropertyValueType"));
                            newsletterPropertyValue.Property = reader.ToString("Property");
                            newsletterPropertyValue.PropertyDisplayName = reader.ToString("PropertyDisplayName");
                            newsletterPropertyValue.Value = Generic.PropertyValue.GetObjectValueFromDatabaseValues(newsletterPropertyValue.PropertyType, reader.ToInt32("ValueInteger"), reader.ToDecimal("ValueDecimal"), reader.ToString("ValueText"));
                            newsletterPropertyValue.ValueDisplayName = reader.ToString("ValueDisplayName");
                            newsletterPropertyValue.CreatedByHashcode = reader.ToString("CreatedByHashcode");
                            newsletterPropertyValue.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
                            newsletterPropertyValue.Created = reader.ToDateTime("Created");
                            newsletterPropertyValue.Changed = reader.ToDateTime("Changed");
                            newsletter.NewsletterPropertyValues.Add(newsletterPropertyValue);
                        }
                    }
                });
            }
            catch (Exception exception)
            {
                exception.Log(null);
                throw;
            }
        }

        #endregion

        #endregion
        #region Store ..

        

        /// <summary>
        /// Empty; values are written through BulkSave, which Newsletter.Store and Newsletter.Update
        /// call.
        /// </summary>
        public void Store() { }

        #endregion
        #region Update ..

        

        /// <summary>
        /// Empty for the same reason; updates also go through BulkSave, which replaces every stored
        /// row.
        /// </summary>
        public void Update() { }

        #endregion
        #region Delete ..

        

        /// <summary>
        /// Empty; rows are removed through BulkDelete, which Newsletter.Delete and BulkSave call.
        /// </summary>
        public void Delete() { }

        #endregion


        #region Delete ..

        #endregion


        #endregion

        #region Bulk methods

        #region BulkSave ..

        public static void BulkSave(Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            // Replaces rather than merges. Every stored row of the newsletter is deleted first,
            // then each value in the list is inserted, so values removed from the list disappear
            // from the database and every saved row gets a new Created time.
            BulkDelete(configuration, client, newsletter);

            BulkSaveNewsletterPropertyValuesForNewsletter(configuration, client, newsletter);
        }

        #region BulkSaveNewsletterPropertyValuesForNewsletter ..

        private static void BulkSaveNewsletterPropertyValuesForNewsletter(Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {
                // Builds one command text holding an INSERT per value, plus a matching parameter
                // list. Each parameter name carries the row index as a suffix so it stays unique
                // within the batch: the second value uses @hashcode1 and @valueText1, and two
                // values give two INSERT statements and 24 parameters.
                var sqlCommandText = new StringBuilder();
                var parameters = new List<object>();
                var index = 0;
                foreach (var newsletterPropertyValue in newsletter.NewsletterPropertyValues)
                {
                    // The converted Value lands in whichever of these outputs the helper fills. A
                    // null integer or decimal is sent as DBNull, and a null text as an empty
                    // string.
                    int? integerValue = null;
                    decimal? decimalValue = null;
                    string textValue = null;

                    PropertyValue.SetDatabaseValuesFromObjectValue(newsletterPropertyValue.PropertyType, newsletterPropertyValue.Value, out integerValue, out decimalValue, out textValue);

                    var suffix = index.ToString();
                    index++;

                    sqlCommandText.Append("INSERT INTO newsletterpropertyvalues");
                    sqlCommandText.Append("( ");
                    sqlCommandText.Append("Hashcode, ");
                    sqlCommandText.Append("NewsletterHashcode, ");
                    sqlCommandText.Append("PropertyType, ");
                    sqlCommandText.Append("PropertyValueType, ");
                    sqlCommandText.Append("Property, ");
                    sqlCommandText.Append("PropertyDisplayName, ");
                    sqlCommandText.Append("ValueInteger, ");
                    sqlCommandText.Append("ValueDecimal, ");
                    sqlCommandText.Append("ValueText, ");
                    sqlCommandText.Append("ValueDisplayName, ");
                    sqlCommandText.Append("CreatedByHashcode, ");
                    sqlCommandText.Append("LastModifiedByHashcode, ");
                    sqlCommandText.Append("Created, ");
                    sqlCommandText.Append("Changed ");
                    sqlCommandText.Append(") ");
                    sqlCommandText.Append("VALUES ( ");
                    sqlCommandText.Append("@hashcode").Append(suffix).Append(",");
                    // Writes each value's own NewsletterHashcode, which the Newsletter setter
                    // keeps equal to the parent's Hashcode, while BulkDelete deletes by the
                    // parent's Hashcode directly.
                    sqlCommandText.Append("@newsletterHashcode").Append(suffix).Append(",");
                    sqlCommandText.Append("@propertyType").Append(suffix).Append(",");
                    sqlCommandText.Append("@propertyValueType").Append(suffix).Append(",");
                    sqlCommandText.Append("@property").Append(suffix).Append(",");
                    sqlCommandText.Append("@propertyDisplayName").Append(suffix).Append(",");
                    sqlCommandText.Append("@valueInteger").Append(suffix).Append(",");
                    sqlCommandText.Append("@valueDecimal").Append(suffix).Append(",");
                    sqlCommandText.Append("@valueText").Append(suffix).Append(",");
                    sqlCommandText.Append("@valueDisplayName").Append(suffix).Append(",");
                    sqlCommandText.Append("@createdByHashcode").Append(suffix).Append(",");
                    sqlCommandText.Append("@lastModifiedByHashcode").Append(suffix).Append(",");
                    // Created and Changed come from the database clock, so the object's own
                    // Created and Changed are never written.
                    sqlCommandText.Append("CURRENT_TIMESTAMP").Append(",");
                    sqlCommandText.Append("CURRENT_TIMESTAMP");
                    sqlCommandText.Append(" );");

                    // Null strings are written as empty strings, and a null PropertyType or
                    // PropertyValueType is written as 0.
                    parameters.Add(client.CreateParameter("@hashcode" + suffix, newsletterPropertyValue.Hashcode ?? string.Empty));
                    parameters.Add(client.CreateParameter("@newsletterHashcode" + suffix, newsletterPropertyValue.NewsletterHashcode ?? string.Empty));
                    parameters.Add(client.CreateParameter("@propertyType" + suffix, newsletterPropertyValue.PropertyType != null ? newsletterPropertyValue.PropertyType.NumericValue : 0));
                    parameters.Add(client.CreateParameter("@propertyValueType" + suffix, newsletterPropertyValue.PropertyValueType != null ? newsletterPropertyValue.PropertyValueType.NumericValue : 0));
                    parameters.Add(client.CreateParameter("@property" + suffix, newsletterPropertyValue.Property ?? string.Empty));
                    parameters.Add(client.CreateParameter("@propertyDisplayName" + suffix, newsletterPropertyValue.PropertyDisplayName ?? string.Empty));
                    parameters.Add(client.CreateParameter("@valueInteger" + suffix, integerValue.HasValue ? integerValue.Value : DBNull.Value));
                    parameters.Add(client.CreateParameter("@valueDecimal" + suffix, decimalValue.HasValue ? decimalValue.Value : DBNull.Value));
                    parameters.Add(client.CreateParameter("@valueText" + suffix, textValue ?? string.Empty));
                    // Uses the getter, so a value with no display name saves the text of Value,
                    // and a null Value with no display name throws here.
                    parameters.Add(client.CreateParameter("@valueDisplayName" + suffix, newsletterPropertyValue.ValueDisplayName ?? string.Empty));
                    parameters.Add(client.CreateParameter("@createdByHashcode" + suffix, newsletterPropertyValue.CreatedByHashcode ?? string.Empty));
                    parameters.Add(client.CreateParameter("@lastModifiedByHashcode" + suffix, newsletterPropertyValue.LastModifiedByHashcode ?? string.Empty));
                }

                // An empty list leaves the text empty, so no connection is opened and nothing is
                // inserted.
                if (!string.IsNullOrEmpty(sqlCommandText.ToString()))
                {
                    // The batch runs on a connection from CreateOpenConnection rather than through
                    // QueueDbStoredProcCommand. The using blocks dispose the command and the
                    // connection.
                    using (var dbConnection = client.CreateOpenConnection())
                    {
                        using (var dbCommand = client.CreateCommand(sqlCommandText.ToString(), dbConnection))
                        {
                            foreach (var parameter in parameters)
                            {
                                dbCommand.Parameters.Add(parameter);
                            }
                            // Every insert of the batch runs in this single ExecuteNonQuery call.
                            dbCommand.ExecuteNonQuery();
                        }
                    }
                }

            }
            catch (Exception exception)
            {
                exception.Log(null);
                throw;
            }
        }

        #endregion

        #endregion

        #region BulkDelete ..

        /// <summary>
        /// Removes every stored value of the newsletter by its Hashcode, whatever the list
        /// currently holds. BulkSave calls it before inserting, and Newsletter.Delete calls it
        /// after removing the newsletter row.
        /// </summary>
        public static void BulkDelete(Configuration configuration, DatabaseApi.Adapter.Database client, Newsletter newsletter)
        {
            try
            {
                client.QueueDbStoredProcCommand("PUBLIC_NEWSLETTERPROPERTYVALUE_DELETE_FOR_NEWSLETTER", command =>
                {
                    command.Parameters.Add(client.CreateParameter("@newsletterHashcode", newsletter.Hashcode));
                    command.ExecuteNonQuery();
                });
            }
            catch (Exception exception)
            {
                exception.Log(null);
                throw;
            }
        }

        #endregion

        #endregion
    }
}
