/*
 * Converts one template's transport export settings between three forms: in-memory parts, grid
 * rows and database rows. Each template has a temporary and a permanent part, and each part holds
 * a carrier-template flag, an export-images flag and one three-state value per language. Loading
 * fills both parts from a stored procedure. Saving deletes all of the template's rows and
 * re-inserts them in one parameterised script. All methods share the data collection and template
 * given to the constructor.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public class TransportExportSettingsPartController
    {
        /// <summary>
        /// Supplies the translations, the language list, the database client and the current user.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Owns the two parts that loading replaces and saving writes.
        /// </summary>
        private TransportExportSettingsTemplate _template;
        public TransportExportSettingsPartController(DataCollection dataCollection, TransportExportSettingsTemplate template)
        {
            _dataCollection = dataCollection;

            _template = template;
        }
        /// <summary>
        /// Returns two fixed rows, for carrier template and export images, followed by one row per
        /// language. The part is gap-filled first, so every known language gets a row even without
        /// a stored value.
        /// </summary>
        public List<TransportExportSettingsPartDataSourceHelper> GenerateDataSource(TransportExportSettingsPart transportExportSettingpart)
        {
            var result = new List<TransportExportSettingsPartDataSourceHelper>();

            var carrierTemplate = new TransportExportSettingsPartDataSourceHelper();
            carrierTemplate.Identifier = TransportExportSettingsPart.CARRIERTEMPLATE;
            carrierTemplate.Value = transportExportSettingpart.CarrierTemplate;
            carrierTemplate.TranslatedName = _dataCollection.Configuration.TranslationCollection.GetTranslation(TransportExportSettingsPart.CARRIERTEMPLATE);
            result.Add(carrierTemplate);

            var exportImages = new TransportExportSettingsPartDataSourceHelper();
            exportImages.Identifier = TransportExportSettingsPart.EXPORTIMAGES;
            exportImages.Value = transportExportSettingpart.ExportImages;
            exportImages.TranslatedName = _dataCollection.Configuration.TranslationCollection.GetTranslation(TransportExportSettingsPart.EXPORTIMAGES);
            result.Add(exportImages);

            FillExportLanguageGaps(transportExportSettingpart);

            // Used as a format string: each language's Name is inserted as argument {0}.
            var translationPattern = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExportLanguage");
            foreach (var exportLanguage in transportExportSettingpart.ExportLanguages)
            {
                var exportLanguagePart = new TransportExportSettingsPartDataSourceHelper();
                var key = exportLanguage.Key;
                // Language rows are identified by the language's Hashcode, while the fixed rows
                // use the property-name constants.
                exportLanguagePart.Identifier = key.Hashcode;
                exportLanguagePart.Value = exportLanguage.Value;
                exportLanguagePart.TranslatedName = string.Format(translationPattern, key.Name);

                result.Add(exportLanguagePart);
            }

            return result;
        }

        /// <summary>
        /// Adds each language the part lacks with Undefined and keeps existing values. When the
        /// argument is null, the new part is filled but not returned.
        /// </summary>
        public void FillExportLanguageGaps(TransportExportSettingsPart transportExportSettingpart)
        {
            if (transportExportSettingpart == null)
            {
                transportExportSettingpart = new TransportExportSettingsPart();
            }

            foreach (TranslationCollection language in _dataCollection.Languages)
            {
                if (!transportExportSettingpart.ExportLanguages.ContainsKey(language))
                {
                    transportExportSettingpart.ExportLanguages.Add(language, ThreeStateBool.Undefined);
                }
            }
        }

        public void LoadTransportExportSettingsParts()
        {
            // Fresh parts are assigned before reading, so values from an earlier load or edit
            // don't survive a reload.
            _template.TemporaryExport = new TransportExportSettingsPart();
            _template.PermanentExport = new TransportExportSettingsPart();
            try
            {
                _dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_TRANSPORTEXPORTSETTINGSPARTS_GET_ALL_FOR_TRANSPORTEXPORTSETTING", (command) =>
                {
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@transportExportSettingsTemplateHashcode", _template.Hashcode));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Rows with an empty TranslationCollectionHashcode are property rows
                            // and are matched by PropertyName. Any other row is a language row.
                            // BuildInsert writes the same split, with empty strings standing in
                            // for null.
                            var translationCollectionHashcode = ReaderConversion.ToString(reader, "TranslationCollectionHashcode");
                            ThreeStateBool states = StaticTranslatableEnumCollection<ThreeStateBool>.GetObject(ReaderConversion.ToInt32(reader, "ThreeStateBool"));
                            string propertyName = ReaderConversion.ToString(reader, "PropertyName");
                            if (ReaderConversion.ToBool(reader, "IsTemporaryExport"))
                            {
                                if (string.IsNullOrEmpty(translationCollectionHashcode))
                                {
                                    // A property row whose name matches neither constant is
                                    // ignored.
                                    if (propertyName == TransportExportSettingsPart.CARRIERTEMPLATE)
                                    {
                                        _template.TemporaryExport.CarrierTemplate = states;
                                    }
                                    else if (propertyName == TransportExportSettingsPart.EXPORTIMAGES)
                                    {
                                        _template.TemporaryExport.ExportImages = states;
                                    }
                                }
                                else
                                {
                                    // The stored code must exist as a key in Languages.
                                    var exportLanguage = _dataCollection.Languages[translationCollectionHashcode];
                                    _template.TemporaryExport.ExportLanguages.Add(exportLanguage, states);
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(translationCollectionHashcode))
                                {
                                    if (propertyName == TransportExportSettingsPart.CARRIERTEMPLATE)
                                    {
                                        _template.PermanentExport.CarrierTemplate = states;
                                    }
                                    else if (propertyName == TransportExportSettingsPart.EXPORTIMAGES)
                                    {
                                        _template.PermanentExport.ExportImages = states;
                                    }
                                }
                                else
                                {
                                    var exportLanguage = _dataCollection.Languages[translationCollectionHashcode];
                                    _template.PermanentExport.ExportLanguages.Add(exportLanguage, states);
                                }
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Logs the error and rethrows it, so the gap-filling below runs only after a load
                // that succeeds.
                ex.Log();
                throw;
            }

            // Languages with no stored row still appear, set to Undefined.
            FillExportLanguageGaps(_template.TemporaryExport);
            FillExportLanguageGaps(_template.PermanentExport);
        }

        /// <summary>
        /// Builds one script: a DELETE of this template's rows, then an INSERT for each flag and
        /// language of both parts. The script runs as a single command, so nothing is sent to the
        /// database until all of it is built.
        /// </summary>
        public void BulkSaveTransportExportSettingsParts()
        {
            try
            {
                StringBuilder queryBuilder = new StringBuilder();
                var parameters = new List<object>();
                queryBuilder.Append("DELETE FROM transportexportsettingsparts WHERE ");
                queryBuilder.Append("TransportExportSettingsTemplateHashcode = ");
                // The DELETE takes @p0, so the first INSERT uses @p1 to @p8 and the second uses
                // @p9 to @p16.
                queryBuilder.Append(AddParameter(parameters, _template.Hashcode));
                queryBuilder.Append(";");

                BuildInsert(queryBuilder, parameters, null, TransportExportSettingsPart.CARRIERTEMPLATE, _template.TemporaryExport.CarrierTemplate, true);
                BuildInsert(queryBuilder, parameters, null, TransportExportSettingsPart.EXPORTIMAGES, _template.TemporaryExport.ExportImages, true);
                foreach (var pair in _template.TemporaryExport.ExportLanguages)
                {
                    // Language rows pass a null property name, which BuildInsert stores as an
                    // empty string.
                    BuildInsert(queryBuilder, parameters, pair.Key.Hashcode, null, pair.Value, true);
                }

                BuildInsert(queryBuilder, parameters, null, TransportExportSettingsPart.CARRIERTEMPLATE, _template.PermanentExport.CarrierTemplate, false);
                BuildInsert(queryBuilder, parameters, null, TransportExportSettingsPart.EXPORTIMAGES, _template.PermanentExport.ExportImages, false);
                foreach (var pair in _template.PermanentExport.ExportLanguages)
                {
                    BuildInsert(queryBuilder, parameters, pair.Key.Hashcode, null, pair.Value, false);
                }


                // Uses a connection of its own and opens it before the command is created.
                using (IDbConnection dbConnection = _dataCollection.Client.CreateOpenConnection())
                {
                    using (IDbCommand dbCommand = _dataCollection.Client.CreateCommand(queryBuilder.ToString(), dbConnection))
                    {
                        foreach (var parameter in parameters)
                        {
                            // Added in the order they were built, matching the @p names in the
                            // script text.
                            dbCommand.Parameters.Add(parameter);
                        }

                        dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        private string AddParameter(List<object> parameters, object value)
        {
            var name = "@p" + parameters.Count;
            parameters.Add(_dataCollection.Client.CreateParameter(name, value));
            return name;
        }

        /// <summary>
        /// Adds exactly eight parameters per row. Both timestamps are left to the database.
        /// </summary>
        private void BuildInsert(StringBuilder queryBuilder, List<object> parameters, string translationCollectionHashcode, string propertyName, ThreeStateBool threeStateBool, bool isTemporaryExport)
        {
            queryBuilder.Append("INSERT INTO transportexportsettingsparts( ");
            queryBuilder.Append("Hashcode, ");
            queryBuilder.Append("TransportExportSettingsTemplateHashcode, ");
            queryBuilder.Append("TranslationCollectionHashcode, ");
            queryBuilder.Append("PropertyName, ");
            queryBuilder.Append("ThreeStateBool, ");
            queryBuilder.Append("IsTemporaryExport, ");
            queryBuilder.Append("CreatedByHashcode, ");
            queryBuilder.Append("LastModifiedByHashcode, ");
            queryBuilder.Append("Created, ");
            queryBuilder.Append("Changed ");
            queryBuilder.Append(") VALUES ( ");

            // Each row gets a new 32-digit hex key.
            queryBuilder.Append(AddParameter(parameters, Guid.NewGuid().ToString("N")));
            queryBuilder.Append(",");

            queryBuilder.Append(AddParameter(parameters, _template.Hashcode));
            queryBuilder.Append(",");

            // Null becomes an empty string, which loading reads back as "no language".
            queryBuilder.Append(AddParameter(parameters, translationCollectionHashcode ?? string.Empty));
            queryBuilder.Append(",");

            queryBuilder.Append(AddParameter(parameters, propertyName ?? string.Empty));
            queryBuilder.Append(",");

            // Stores the enum's NumericValue, which loading turns back into a ThreeStateBool.
            queryBuilder.Append(AddParameter(parameters, threeStateBool.NumericValue));
            queryBuilder.Append(",");

            // Convert.ToInt32 turns true into 1 and false into 0.
            queryBuilder.Append(AddParameter(parameters, Convert.ToInt32(isTemporaryExport)));
            queryBuilder.Append(",");

            // The current user is recorded as both creator and last modifier, because every save
            // re-creates all rows.
            queryBuilder.Append(AddParameter(parameters, _dataCollection.CurrentUser.Hashcode));
            queryBuilder.Append(",");

            queryBuilder.Append(AddParameter(parameters, _dataCollection.CurrentUser.Hashcode));
            queryBuilder.Append(",");

            queryBuilder.Append("CURRENT_TIMESTAMP, CURRENT_TIMESTAMP);");
        }
    }
}
