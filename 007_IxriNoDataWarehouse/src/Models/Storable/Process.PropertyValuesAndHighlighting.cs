/*
 * Gives Process its property values and its screen highlighting. Property values are read in three
 * ways: per process through a stored procedure keyed by this process's Hashcode, in bulk for all
 * owners, or in bulk for a list of owner hashcodes. Each row becomes a PropertyValue marked loaded
 * and stored. Changed values are written back in chunks of CHUNK_SIZE as batched INSERT or UPDATE
 * statements, and their change flags are cleared afterwards. The highlighting part builds a set of
 * static brushes and picks a background brush from the process type, variation, status, working
 * days, change time and invoice reminder state, recomputing it on every read of
 * HighlightingBackGroundIsShown.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Interfaces;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IProcessTemplateList, IIdentifiable, IPropertyValueHolder
    {
        /// <summary>
        /// Returns the user's signature image, or null when the user is null, has no
        /// SignatureHashcode, or has no image with that hashcode even after loading.
        /// </summary>
        private Image GetUserSignature(PersonUser user)
        {
            if (user != null && !string.IsNullOrEmpty(user.SignatureHashcode))
            {
                // Images are loaded only when the signature is not already among them, so repeated
                // calls on an already-loaded user do not hit Load again.
                if (!user.Images.Any(i => i.Hashcode == user.SignatureHashcode))
                    user.Load(false, false, true, false, false);
                var returnImage = user.Images.FirstOrDefault(i => i.Hashcode == user.SignatureHashcode);
                // The matching image gets RtfWidth 2000 before it is returned.
                if (returnImage != null)
                    returnImage.RtfWidth = 2000;
                return returnImage;
            }
            return null;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the Value of the first property value whose PropertyHashcode matches. If there
        /// is no match, or the match's Value is null, it falls back to the default value for that
        /// property's PropertyType in the current DataCollection. If no collection is current or
        /// the collection has no such property, it returns null.
        /// </summary>
        public object this[string hashcode] { get => PropertyValues?.FirstOrDefault(pv => pv.PropertyHashcode == hashcode)?.Value ?? (DataCollection.CurrentInstance?.Properties[hashcode] is { } property ? PropertyType.GetDefaultValue(property.PropertyType) : null); set { } }

        /// <summary>
        /// Brings this process's property values in line with the latest Process property
        /// definitions, then reloads them from the database.
        /// </summary>
        public void AugmentAndLoadPropertyValues()
        {
            try
            {
                // Fetches the latest properties for the Process owner type from the current
                // DataCollection; the same list drives the augment and clean-up steps below.
                var propList = PropertyValue.GetLatestProperties(DataCollection.CurrentInstance, OwnerType.Process, -1, -1);
                PropertyValue.AugmentPropertyValuesForPropertyValueHolder(DataCollection.CurrentInstance, this, OwnerType.Process, propList);
                var toShow = PropertyValue.CleanUpDeletedProperties(this, propList);
                PropertyValues = PropertyValue.GetPropertyValuesToShow(DataCollection.CurrentInstance, toShow);
                // LoadPropertyValues clears the list assigned on the line above and refills it
                // from the database rows for this process.
                LoadPropertyValues();
            }
            catch (Exception exception)
            {
                // Errors are logged against this process and rethrown, so callers still see the
                // failure.
                exception.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Replaces the contents of PropertyValues with the rows the definition stored procedure
        /// returns for this process's Hashcode.
        /// </summary>
        public void LoadPropertyValues()
        {
            try
            {
                // Clearing before the command is queued means a failing command leaves the list
                // empty rather than holding the old values.
                PropertyValues.Clear();
                _dbClient.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_DEFINITION",
                                                   command =>
                                                   {
                                                       command.Parameters.Add(_dbClient.CreateParameter("@ownerHashcode", Hashcode));

                                                       using (var reader = command.ExecuteReader())
                                                       {
                                                           while (reader.Read())
                                                           {
                                                               // Rows come from the database, so they are flagged
                                                               // loaded and stored. A later BulkSavePropertyValues
                                                               // therefore takes the UPDATE path for them instead
                                                               // of inserting them again.
                                                               var propertyValue = new PropertyValue(Configuration, _dbClient) { IsLoaded = true, IsStored = true };
                                                               PropertyValueHolder.DefinitionReadDataReader(Configuration, _dbClient, propertyValue, reader);
                                                               PropertyValues.Add(propertyValue);
                                                           }
                                                       }
                                                   });
            }
            catch (Exception exception)
            {
                exception.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Copies one sys_propertyvalues row into the given PropertyValue and resolves its Property
        /// through the current DataCollection.
        /// </summary>
        public static void DefinitionReadDataReader(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, PropertyValue propertyValue, IDataReader reader)
        {
            propertyValue.Hashcode = reader.ToString("Hashcode");
            propertyValue.OwnerHashcode = reader.ToString("OwnerHashcode");
            propertyValue.OwnerType = OwnerType.GetType(reader.ToInt32("OwnerType"));
            propertyValue.PropertyHashcode = reader.ToString("PropertyHashcode");
            // When no DataCollection is current, Property stays unset, and the block below then
            // skips converting the raw columns into Value.
            if (DataCollection.CurrentInstance is { }) { propertyValue.Property = DataCollection.CurrentInstance.GetProperty(propertyValue.PropertyHashcode); }
            var integerValue = reader.ToInt32("ValueInteger");
            var decimalValue = reader.ToDecimal("ValueDecimal");
            var textValue = reader.ToString("ValueText");
            // Value is only set when the property definition is known, because its PropertyType
            // decides which of the integer, decimal or text columns holds the value.
            if (propertyValue.Property is {})
            {
                propertyValue.Value = PropertyValue.GetObjectValueFromDatabaseValues(propertyValue.Property.PropertyType, integerValue, decimalValue, textValue);
                // A value just read from the database is marked unchanged, so
                // BulkSavePropertyValues does not write it straight back.
                propertyValue.ValueChanged = false;
            }
            propertyValue.CreatedByHashcode = reader.ToString("CreatedByHashcode");
            propertyValue.LastModifiedByHashcode = reader.ToString("LastModifiedByHashcode");
            propertyValue.Created = reader.ToDateTime("Created");
            propertyValue.Changed = reader.ToDateTime("Changed");
        }

        /// <summary>
        /// Saves this process's own PropertyValues over its database client.
        /// </summary>
        public void BulkSavePropertyValues()
        {
            BulkSavePropertyValues(_dbClient, PropertyValues);
        }

        /// <summary>
        /// Writes every property value with ValueChanged set, CHUNK_SIZE at a time, each chunk as
        /// one multi-statement command on a fresh connection.
        /// </summary>
        public static void BulkSavePropertyValues(DatabaseApi.Adapter.Database client, List<PropertyValue> propertyValues)
        {
            try
            {
                var pvToSave = new List<PropertyValue>();
                // Copying into a new list means the chunking below does not alter the caller's
                // list.
                pvToSave.AddRange(propertyValues.Where(pv => pv.ValueChanged));
                while (pvToSave.Any())
                {
                    // If CHUNK_SIZE were 100, 250 changed values would go out as chunks of 100,
                    // 100 and 50, and the loop would end once Skip leaves nothing.
                    var toWriteChunk = pvToSave.Take(CHUNK_SIZE).ToList();
                    var queryBuilder = new StringBuilder();
                    var parameters = new Dictionary<string, object>();
                    var updatedPropertyValues = new List<PropertyValue>();
                    var storedPropertyValues = new List<PropertyValue>();
                    foreach (var propertyValue in toWriteChunk)
                    {
                        if (propertyValue.IsStored && propertyValue.HasChanged) // if the definition is already stored and has changed
                        {
                            PrepareUpdateDefinition(queryBuilder, parameters, propertyValue);
                            // The flags are reset only after the command for this chunk has run.
                            updatedPropertyValues.Add(propertyValue);
                        }
                        else if (!propertyValue.IsStored) // store the definition if it is not stored already
                        {
                            // New values get an INSERT, and the chunk collects them so they can be
                            // marked stored once the command has run.
                            PrepareStoreDefinition(queryBuilder, parameters, propertyValue);
                            storedPropertyValues.Add(propertyValue);
                        }
                    }
                    // Values that are stored but do not have HasChanged set go into neither list,
                    // so their ValueChanged stays set and they are picked up again on the next
                    // save. A chunk with no statements opens no connection.
                    var query = queryBuilder.ToString();
                    if (!string.IsNullOrEmpty(query))
                    {
                        using (var connection = client.CreateOpenConnection())
                        {
                            using (var command = client.CreateCommand(query, connection))
                            {
                                foreach (var parameter in parameters)
                                {
                                    // Each chunk builds its own parameters dictionary, so the
                                    // @valueText names only have to be unique within one command.
                                    command.Parameters.Add(client.CreateParameter(parameter.Key, parameter.Value));
                                }
                                command.ExecuteNonQuery();
                            }
                        }
                    }
                    // If ExecuteNonQuery throws, these flags stay set for this chunk. Earlier
                    // chunks have already been written and cleared.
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
                    // Advances past the chunk just handled.
                    pvToSave = pvToSave.Skip(CHUNK_SIZE).ToList();
                }
            }
            catch (Exception exception)
            {
                // Logged and rethrown so the failure still reaches the caller.
                exception.Log();
                throw;
            }
        }

        /// <summary>
        /// Appends one INSERT statement for a new property value to the chunk's query and registers
        /// its text value as a parameter.
        /// </summary>
        private static void PrepareStoreDefinition(StringBuilder queryBuilder, Dictionary<string, object> parameters, PropertyValue propertyValue)
        {
            try
            {
                // Decimals are written with a fixed "." separator, so the SQL text does not depend
                // on the current culture (a comma would otherwise split the value list).
                var numberFormat = new System.Globalization.NumberFormatInfo()
                {
                    NumberDecimalSeparator = "."
                };

                int? integerValue = null;
                decimal? decimalValue = null;
                string textValue = null;
                // Without a Property and its PropertyType, all three value columns stay null, and
                // the statement writes NULL, NULL and an empty text.
                if (propertyValue.Property is { PropertyType: { } })
                {
                    PropertyValue.SetDatabaseValuesFromObjectValue(propertyValue.Property.PropertyType, propertyValue.Value, out integerValue, out decimalValue, out textValue);
                }

                // The name comes from the dictionary's size: the first statement in a chunk gets
                // @valueText0, the second @valueText1.
                var textParameterName = "@valueText" + parameters.Count;
                // A null text is sent as an empty string, not as NULL.
                parameters.Add(textParameterName, textValue ?? string.Empty);

                queryBuilder.Append("INSERT INTO sys_propertyvalues ( Hashcode, OwnerHashcode, OwnerType, PropertyHashcode, ValueInteger, ValueDecimal, ValueText, CreatedByHashcode, LastModifiedByHashcode, Created, Changed ) ");
                queryBuilder.Append("VALUES ( ");
                queryBuilder.Append("'");
                queryBuilder.Append(propertyValue.Hashcode);
                queryBuilder.Append("'");
                queryBuilder.Append(",");
                queryBuilder.Append("'");
                queryBuilder.Append(propertyValue.OwnerHashcode);
                queryBuilder.Append("'");
                queryBuilder.Append(",");
                queryBuilder.Append("'");
                // A missing OwnerType is written as 0.
                queryBuilder.Append(propertyValue.OwnerType?.NumericValue ?? 0);
                queryBuilder.Append("'");
                queryBuilder.Append(",");
                queryBuilder.Append("'");
                queryBuilder.Append(propertyValue.Property?.Hashcode ?? string.Empty);
                queryBuilder.Append("'");
                queryBuilder.Append(",");
                queryBuilder.Append(integerValue.HasValue ? integerValue.Value.ToString() : "NULL");
                queryBuilder.Append(",");
                queryBuilder.Append(decimalValue.HasValue ? decimalValue.Value.ToString(numberFormat) : "NULL");
                queryBuilder.Append(",");
                queryBuilder.Append(textParameterName);
                queryBuilder.Append(",");
                queryBuilder.Append("'");
                queryBuilder.Append(propertyValue.CreatedByHashcode);
                queryBuilder.Append("'");
                queryBuilder.Append(",");
                queryBuilder.Append("'");
                queryBuilder.Append(propertyValue.LastModifiedByHashcode);
                queryBuilder.Append("'");
                queryBuilder.Append(",");
                // Created and Changed take the database's CURRENT_TIMESTAMP, not the Created and
                // Changed values held on the PropertyValue.
                queryBuilder.Append("CURRENT_TIMESTAMP");
                queryBuilder.Append(",");
                queryBuilder.Append("CURRENT_TIMESTAMP");
                queryBuilder.Append(" );");
            }
            catch (Exception exception)
            {
                exception.Log();
                throw;
            }
        }

        /// <summary>
        /// Appends one UPDATE statement that rewrites the three value columns,
        /// LastModifiedByHashcode and Changed of the row with this Hashcode. Created and
        /// CreatedByHashcode are left as stored.
        /// </summary>
        private static void PrepareUpdateDefinition(StringBuilder queryBuilder, Dictionary<string, object> parameters, PropertyValue propertyValue)
        {
            try
            {
                var numberFormat = new System.Globalization.NumberFormatInfo()
                {
                    NumberDecimalSeparator = "."
                };
                int? integerValue = null;
                decimal? decimalValue = null;
                string textValue = null;
                if (propertyValue.Property is { PropertyType: { } })
                {
                    PropertyValue.SetDatabaseValuesFromObjectValue(propertyValue.Property.PropertyType, propertyValue.Value, out integerValue, out decimalValue, out textValue);
                }
                // Uses the same naming as the insert path, so inserts and updates mixed in one
                // chunk still get distinct parameter names.
                var textParameterName = "@valueText" + parameters.Count;
                parameters.Add(textParameterName, textValue ?? string.Empty);
                queryBuilder.Append("UPDATE sys_propertyvalues SET ");
                queryBuilder.Append("ValueInteger = ");
                queryBuilder.Append(integerValue.HasValue ? integerValue.Value.ToString() : "NULL");
                queryBuilder.Append(", ValueDecimal = ");
                queryBuilder.Append(decimalValue.HasValue ? decimalValue.Value.ToString(numberFormat) : "NULL");
                queryBuilder.Append(", ValueText = ");
                queryBuilder.Append(textParameterName);
                queryBuilder.Append(", LastModifiedByHashcode ='");
                queryBuilder.Append(propertyValue.LastModifiedByHashcode);
                queryBuilder.Append("', Changed =");
                queryBuilder.Append("CURRENT_TIMESTAMP");
                // The row is matched on the property value's own Hashcode, not on owner and
                // property.
                queryBuilder.Append(" WHERE Hashcode = '");
                queryBuilder.Append(propertyValue.Hashcode);
                queryBuilder.Append("';");
            }
            catch (Exception exception)
            {
                exception.Log();
                throw;
            }
        }

        /// <summary>
        /// Reads every property value through the get-all stored procedure and returns them as
        /// loaded and stored.
        /// </summary>
        public static List<PropertyValue> BulkLoadPropertyValues(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            var propertyValues = new List<PropertyValue>();
            client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_ALL",
                                            command =>
                                            {
                                                using (var reader = command.ExecuteReader())
                                                {
                                                    while (reader.Read())
                                                    {
                                                        // As in LoadPropertyValues, these flags make a later
                                                        // bulk save update these rows rather than insert
                                                        // them.
                                                        var propertyValue = new PropertyValue(configuration, client) { IsLoaded = true, IsStored = true };
                                                        PropertyValueHolder.DefinitionReadDataReader(configuration, client, propertyValue, reader);
                                                        propertyValues.Add(propertyValue);
                                                    }
                                                }
                                            });
            return propertyValues;
        }

        /// <summary>
        /// Loads the property values of the given owners, querying CHUNK_SIZE owner hashcodes at a
        /// time. Only rows with Deleted = 0 are returned.
        /// </summary>
        public static List<PropertyValue> BulkLoadPropertyValues(Configuration configuration, DatabaseApi.Adapter.Database client, List<string> ownerHashcodes)
        {
            var propertyValues = new List<PropertyValue>();
            var ownHashcodes = new List<string>();
            // The copy is consumed chunk by chunk, leaving the caller's list intact. An empty list
            // runs no query and returns an empty result.
            ownHashcodes.AddRange(ownerHashcodes);
            while (ownHashcodes.Any())
            {
                var toWriteChunk = ownHashcodes.Take(CHUNK_SIZE).ToList();
                var queryBuilder = new StringBuilder();
                var parameters = new Dictionary<string, object>();
                for (var i = 0; i < toWriteChunk.Count; i++)
                {
                    var parameterName = $"@ownerHashcode{i}";
                    // A null owner hashcode is sent as an empty string.
                    parameters.Add(parameterName, toWriteChunk[i] ?? string.Empty);
                    // No comma follows the last name: three owners give "@ownerHashcode0,
                    // @ownerHashcode1, @ownerHashcode2".
                    if (i == toWriteChunk.Count - 1)
                    {
                        queryBuilder.Append(parameterName);
                    }
                    else
                    {
                        queryBuilder.Append($"{parameterName}, ");
                    }
                }
                // {0} is replaced by the parameter-name list; the owner hashcodes themselves only
                // travel as parameters.
                var query =
                    @"SELECT Hashcode, OwnerHashcode, OwnerType, PropertyHashcode, ValueInteger, ValueDecimal, ValueText, CreatedByHashcode, LastModifiedByHashcode, Created, Changed
                           FROM sys_propertyvalues
                           WHERE Deleted = 0
                           AND OwnerHashcode IN (
                             {0}
                           );";
                query = string.Format(query, queryBuilder.ToString());
                // The lambda captures this iteration's own parameters dictionary, because the
                // dictionary is declared inside the loop.
                client.QueueDbCommand(query,
                                      command =>
                                      {
                                          foreach (var parameter in parameters)
                                          {
                                              command.Parameters.Add(client.CreateParameter(parameter.Key, parameter.Value));
                                          }

                                          using (var reader = command.ExecuteReader())
                                          {
                                              while (reader.Read())
                                              {
                                                  var propertyValue = new PropertyValue(configuration, client) { IsLoaded = true, IsStored = true };
                                                  PropertyValueHolder.DefinitionReadDataReader(configuration, client, propertyValue, reader);
                                                  propertyValues.Add(propertyValue);
                                              }
                                          }
                                      });
                // Moves on to the next chunk of owner hashcodes.
                ownHashcodes = ownHashcodes.Skip(CHUNK_SIZE).ToList();
            }
            return propertyValues;
        }


        // HIGHLIGHTING ///////////////////
        public int HighlightingPriority { get { return _highlightingPriority; } set { this.SetPropertyField(ref _highlightingPriority, value, "HighlightingPriority"); } }
        /// <summary>
        /// Every read calls CalculateProcessScreenVisibility first, so the value returned reflects
        /// that calculation and not only what the setter last stored.
        /// </summary>
        public bool HighlightingIsShown
        {
            get
            {
                CalculateProcessScreenVisibility();
                return _highlitingIsShown;
            }
            set { _highlitingIsShown = value; }
        }
        public bool HighlightingBackGroundIsShown
        {
            get
            {
                // Every read reruns CalculateBackgroundColor, which also assigns
                // HighlightingBackColor. Reading the flag is therefore what keeps the back colour
                // current.
                CalculateBackgroundColor();
                return _highlitingBackGroundIsShown;
            }
        }
        public SolidColorBrush HighlightingColor { get { return _highlightingColor; } set { this.SetPropertyField(ref _highlightingColor, value, "HighlightingColor"); } }
        public SolidColorBrush HighlightingBackColor { get { return _highlightingBackColor; } set { this.SetPropertyField(ref _highlightingBackColor, value, "HighlightingBackColor"); } }

        /// <summary>
        /// Assigns the static brushes that CalculateBackgroundColor hands out, so it must have run
        /// before that calculation.
        /// </summary>
        public static void GenerateColorBrushes()
        {
            Color_d24242 = (SolidColorBrush)new BrushConverter().ConvertFrom("#d24242");
            Color_d47e38 = (SolidColorBrush)new BrushConverter().ConvertFrom("#d47e38");
            Color_eeeeee = (SolidColorBrush)new BrushConverter().ConvertFrom("#eeeeee");
            Color_000000 = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
            Color_eccc1d = (SolidColorBrush)new BrushConverter().ConvertFrom("#eccc1d");
            Color_7cd54c = (SolidColorBrush)new BrushConverter().ConvertFrom("#7cd54c");
            Color_b531a1 = (SolidColorBrush)new BrushConverter().ConvertFrom("#b531a1");
            Color_c6c6c6 = (SolidColorBrush)new BrushConverter().ConvertFrom("#c6c6c6");
        }

        /// <summary>
        /// Decides whether a background is shown and which brush it uses. The process type and
        /// variation block runs first, and the invoice block after it overrides that result when it
        /// matches.
        /// </summary>
        public void CalculateBackgroundColor()
        {
            // Resetting first means a process that matches no rule ends with no background and
            // Color_000000.
            _highlitingBackGroundIsShown = false;
            HighlightingBackColor = Color_000000;

            #region ProcessType Verfügung/AB

            // && binds tighter than ||, so this matches rental, installation or manufacturing
            // confirmations, or charter orders.
            if ((ProcessType == ProcessType.RentalProcess
                || ProcessType == ProcessType.InstallationProcess
                || ProcessType == ProcessType.ManufacturingProcess) && ProcessVariation == ProcessVariation.Confirmation
                || ProcessType == ProcessType.CharterProcess && ProcessVariation == ProcessVariation.Order)
            {
                // Without both working days no rule in this block applies, so the reset values
                // stand.
                if (FirstWorkingDay.HasValue
                    && LastWorkingDay.HasValue)
                {
                    DateTime from = FirstWorkingDay.Value;
                    DateTime till = LastWorkingDay.Value;

                    // Open statuses are judged by how near the first working day is.
                    if (ProcessStatus.ProcessScreenGetOpenStati().Contains(ProcessStatus?.Value))
                    {
                        // With "from" two days ahead the second branch gives Color_d47e38. With
                        // "from" ten days ahead no background is shown, and the same holds for any
                        // start more than three days ahead.
                        if (from < DateTime.Now)
                        {
                            _highlitingBackGroundIsShown = true;
                            HighlightingBackColor = Color_d24242;
                        }
                        else if (from <= DateTime.Now.AddDays(3))
                        {
                            _highlitingBackGroundIsShown = true;
                            HighlightingBackColor = Color_d47e38;
                        }
                        else if (from <= DateTime.Now.AddDays(14))
                        {
                            _highlitingBackGroundIsShown = false;
                            HighlightingBackColor = Color_000000;
                        }
                        else if (from > DateTime.Now.AddDays(14))
                        {
                            _highlitingBackGroundIsShown = false;
                            HighlightingBackColor = Color_000000;
                        }
                    }
                    else if (ProcessStatus.ProcessScreenGetDeliveredStati().Contains(ProcessStatus?.Value))
                    {
                        // This check comes first, so a delivered process ending within the next
                        // day gets Color_eccc1d even while it is running. Color_7cd54c is only
                        // used when more than a day remains.
                        if (till <= DateTime.Now.AddDays(1) && till > DateTime.Now)
                        {
                            _highlitingBackGroundIsShown = true;
                            HighlightingBackColor = Color_eccc1d;
                        }
                        else if (from <= DateTime.Now && till >= DateTime.Now)
                        {
                            _highlitingBackGroundIsShown = true;
                            HighlightingBackColor = Color_7cd54c;
                        }
                        else if (till < DateTime.Now)
                        {
                            // Once the last working day has passed, the return state decides:
                            // partial return gives Color_b531a1, full return gives Color_c6c6c6,
                            // and anything else gives Color_d24242.
                            if (RentalArticlesPartialReturned)
                            {
                                _highlitingBackGroundIsShown = true;
                                HighlightingBackColor = Color_b531a1;
                            }
                            else if (RentalArticlesFullyReturned)
                            {
                                _highlitingBackGroundIsShown = true;
                                HighlightingBackColor = Color_c6c6c6;
                            }
                            else
                            {
                                _highlitingBackGroundIsShown = true;
                                HighlightingBackColor = Color_d24242;
                            }
                        }
                    }
                    else
                    {
                        // Statuses that are neither open nor delivered only get Color_c6c6c6, and
                        // only once the last working day has passed.
                        if (till < DateTime.Now)
                        {
                            _highlitingBackGroundIsShown = true;
                            HighlightingBackColor = Color_c6c6c6;
                        }
                    }
                }
            }

            else if (ProcessType == ProcessType.SellingProcess)
            {
                // Selling processes never get a background from this block.
                _highlitingBackGroundIsShown = false;
                HighlightingBackColor = Color_000000;
            }

            else if (ProcessType == ProcessType.ServiceProcess
                     && (ProcessVariation == ProcessVariation.Offer
                         || ProcessVariation == ProcessVariation.Confirmation))
            {
                // Changes within the last five days give Color_eccc1d, and older ones
                // Color_d24242. A WAITING status gives Color_d47e38 either way.
                if (Changed >= DateTime.Now.AddDays(-5))
                {
                    if (ProcessStatus?.Value == "WAITING")
                    {
                        _highlitingBackGroundIsShown = true;
                        HighlightingBackColor = Color_d47e38;
                    }
                    else
                    {
                        _highlitingBackGroundIsShown = true;
                        HighlightingBackColor = Color_eccc1d;
                    }
                }
                else if (Changed < DateTime.Now.AddDays(-5))
                {
                    if (ProcessStatus?.Value == "WAITING")
                    {
                        _highlitingBackGroundIsShown = true;
                        HighlightingBackColor = Color_d47e38;
                    }
                    else
                    {
                        _highlitingBackGroundIsShown = true;
                        HighlightingBackColor = Color_d24242;
                    }
                }
                else
                {
                    _highlitingBackGroundIsShown = false;
                    HighlightingBackColor = Color_000000;
                }
            }

            else if (ProcessType == ProcessType.PurchaseProcess
                     && ProcessVariation == ProcessVariation.Order)
            {
                // The checks run in order, so a broken article wins over any delivery or
                // completion state.
                if (AtLeastOneBrokenArticle)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_d47e38;
                }
                else if (OrderDeliveryDateExceeded == true
                         && ProcessStatus.ProcessScreenGetOpenStati().Contains(ProcessStatus?.Value))
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_eccc1d;
                }
                else if (OrderCompletelyReceived && ProcessStatus == ProcessStatus.Finished)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_7cd54c;
                }
                else if (OrderCompletelyReceived == false && ProcessStatus == ProcessStatus.Finished)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_b531a1;
                }
                else if (OrderDeliveryDateExceeded == true && ProcessStatus.ProcessScreenGetOpenStati().Contains(ProcessStatus?.Value))
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_d24242;
                }
                else
                {
                    _highlitingBackGroundIsShown = false;
                    HighlightingBackColor = Color_000000;
                }
            }

            #endregion

            #region ProcessVariation Rechnung

            // Invoice and ReLi variations are checked after the block above and override it when
            // one of their conditions holds. Each match returns at once, so the first match wins.
            if (ProcessVariation == ProcessVariation.Invoice
                || ProcessVariation == ProcessVariation.ReLi)
            {
                // An active dunning block takes precedence over any reminder type.
                if (IsDunningBlockActive)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_b531a1;
                    return;
                }

                // Reminder levels are tried from the highest down: Encashment, then Reminder3,
                // then Reminder2. Any other reminder type keeps the colour from the block above.
                if (InvoiceReminderType == InvoiceReminderType.Encashment)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_d24242;
                    return;
                }

                if (InvoiceReminderType == InvoiceReminderType.Reminder3)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_d47e38;
                    return;
                }

                if (InvoiceReminderType == InvoiceReminderType.Reminder2)
                {
                    _highlitingBackGroundIsShown = true;
                    HighlightingBackColor = Color_eccc1d;
                    return;
                }
            }

            #endregion
        }
    }
}
