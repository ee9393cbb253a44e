/*
 * Validation checks for a document's positions and its process, each of which builds and returns a
 * fresh list of ValidationError objects whose type and texts are looked up in the configuration by
 * key. The position-level checks also write each error back onto the position it concerns. They
 * append the description and a line break to StatusToolTip, OR a PositionValidationError flag into
 * ValidationErrorStatus, and add the error to position.ValidationErrors. A position therefore
 * gathers results across all checks, and running a check twice on the same positions records its
 * errors twice. The rental return, process document and shipping checks look at the process as a
 * whole and leave positions untouched.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static partial class ValidationController
    {
        /// <summary>
        /// Walks every position, then each article instance on it, then each device-check template
        /// of the instance's summary. It raises one error per instance and template whose check is
        /// missing or falls due before the position's last working day, so one instance with two
        /// overdue templates gets two errors on the same position.
        /// </summary>
        private static List<ValidationError> ValidateInstancesDeviceCheckDuringRuntime(Configuration configuration, Database client, Process process,IEnumerable<Position> positions)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            
            foreach (Position position in positions)
            {
                // Position articles with a null Article are dropped, and the list is materialized
                // once so that the lookup call and the loop below see the same instances.
                var instances = position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article).ToList();

                // One lookup per position gives the check articles for every instance on it.
                // Indexing an ILookup with an instance that has no checks returns an empty
                // sequence, not an exception.
                System.Linq.ILookup<ArticleInstance, DeviceCheckArticle> deviceChecks = DataCollection.CurrentInstance.GetDeviceCheckArticlesForArticles(instances);
                
                foreach (ArticleInstance instance in instances)
                {
                    IEnumerable<DeviceCheckArticle> checkArticles = deviceChecks[instance];
                    // Only templates not checked before goods issue are considered here; checks
                    // due before goods issue are left to the other validations.
                    foreach (ArticleSummaryDeviceCheckTemplate template in instance.Summary    .ArticleSummaryDeviceCheckTemplates.Where(template => !template.DeviceCheckBeforeGoodsIssue))
                    {
                        // A check counts for a template only if that check article lists the same
                        // template object, so each template has its own latest date.
                        IEnumerable<DeviceCheckArticle> validChecks = checkArticles.Where(dca => dca.ArticleSummaryDeviceCheckTemplates.Contains(template));

                        // validChecks is a deferred query, so Any and Max each run the template
                        // filter over checkArticles again. The Any guard keeps Max from ever
                        // running on an empty sequence.
                        DateTime? lastCheckDate = null;
                        if (validChecks.Any())
                            lastCheckDate = validChecks.Max(dca => dca.Created);

                        // With no earlier check at all, the error is always raised, because the
                        // device has never been checked for this template.
                        if(lastCheckDate != null)
                        {
                            // The next due date is the latest check plus the interval, cut to
                            // midnight. For example, a check on 3 March at 14:00 with a 30 day
                            // interval is due on 2 April at 00:00.
                            DateTime intervalDate = ((DateTime)lastCheckDate).AddDays(template.IntervalDays).Date;
                            
                            // The error is raised only when the due date falls before the
                            // position's last working day. A due date on or after that day passes.
                            if (!(intervalDate < position.LastWorkingDay))
                                continue;
                        }

                        ValidationError validateError = new ValidationError();
                        // The error type is resolved from the configuration by its key each time
                        // an error is built.
                        validateError.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "DEVICE_CHECK_DURING_PROCESS_RUNTIME");
                        // Article and serial number are joined only when non-empty. With both
                        // present the label reads "Name ( 123, 456 )".
                        var instanceString = string.Format("{0} ( {1} )", instance.Summary?.Name, string.Join(", ", new List<string>(){instance.ArticleNumber.ToString(), instance.SerialNumber.ToString() }.Where(s => !string.IsNullOrEmpty(s))));  
                        // Placeholder 0 of the translated message takes the instance label and
                        // placeholder 1 the template name. String.Format renders that name as
                        // empty when DeviceCheckTemplate is null.
                        validateError.Description = String.Format(configuration.TranslationCollection.GetTranslation("ValidateErrorMessageDeviceCheckDuringProcessRuntime"), instanceString, template.DeviceCheckTemplate?.Name);
                        validateError.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageDeviceCheckDuringProcessRuntime");
                        // The position hashcode links the error back to the position that caused
                        // it.
                        validateError.ErrorSourcePositionHashcodes = new List<string>{position.Hashcode};
                        // Each position collects its tooltip lines and error flags across all
                        // validations. The status is OR-ed so flags set by other checks are kept.
                        position.StatusToolTip = position.StatusToolTip + validateError.Description + "\r\n";
                        // An instance that is overdue for a check is flagged on the position as
                        // Broken, the same flag used for broken articles.
                        position.ValidationErrorStatus = position.ValidationErrorStatus | PositionValidationError.Broken;
                        // The same error object is stored on the position and in the returned
                        // list, so a later change to it shows in both places.
                        position.ValidationErrors.Add(validateError);
                        validateErrors.Add(validateError);
                    }
                }
            }

            // The list is empty, not null, when no device check is overdue.
            return validateErrors;
        }

        /// <summary>
        /// Raises one error for each broken instance, so a position with several broken items gets
        /// several errors.
        /// </summary>
        private static List<ValidationError> ValidateBrokenArticles(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            foreach (Position position in positions)
            {
                // Null articles are skipped, and the instance's IsBroken flag alone decides
                // whether an error is raised.
                foreach (var instance in position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
                {
                    if (instance.IsBroken)
                    {
                        ValidationError validateError = new ValidationError();
                        validateError.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "BROKEN_ARTICLE");
                        // Only the article number goes into the message, unlike the device-check
                        // label, which also carries the name and serial number.
                        validateError.Description = String.Format(configuration.TranslationCollection.GetTranslation("ValidateErrorMessageBrokenArticle"), instance.ArticleNumber);
                        validateError.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageBrokenArticle");
                        validateError.ErrorSourcePositionHashcodes = new List<string>{position.Hashcode};
                        position.StatusToolTip = position.StatusToolTip + validateError.Description + "\r\n";
                        // This is the same Broken flag that overdue device checks set, so the flag
                        // alone does not tell which of the two checks raised it.
                        position.ValidationErrorStatus = position.ValidationErrorStatus | PositionValidationError.Broken;
                        position.ValidationErrors.Add(validateError);
                        validateErrors.Add(validateError);
                    }
                }
            }
            return validateErrors;
        }

        /// <summary>
        /// Raises one MISSING_ACCOUNT error for each article position whose Account is null and
        /// marks that position with the MissingAccount flag.
        /// </summary>
        private static List<ValidationError> ValidatePositionsHaveAccount(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            // Only article positions need an account. Other position types are never checked here.
            foreach (Position position in positions.Where(p => p.PositionType == PositionType.Article))
            {
                if (position.Account == null)
                {
                    ValidationError validateError = new ValidationError();
                    validateError.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "MISSING_ACCOUNT");
                    validateError.Description = String.Format(configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePositionMissingAccount"), position.Name);
                    // Help is built from the same translation key and argument as Description, so
                    // both texts read the same.
                    validateError.Help = String.Format(configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePositionMissingAccount"), position.Name);
                    validateError.ErrorSourcePositionHashcodes = new List<string>{position.Hashcode};
                    position.StatusToolTip = position.StatusToolTip + validateError.Description + "\r\n";
                    // OR keeps any flags already set on the position by other checks.
                    position.ValidationErrorStatus = position.ValidationErrorStatus | PositionValidationError.MissingAccount;
                    position.ValidationErrors.Add(validateError);
                    validateErrors.Add(validateError);
                }
            }
            return validateErrors;
        }

        /// <summary>
        /// Only article positions need a cost centre. Other position types are never checked here.
        /// </summary>
        private static List<ValidationError> ValidatePositionsHaveCostCenters(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            foreach (Position position in positions.Where(p => p.PositionType == PositionType.Article))
            {
                // A null CostCenter is the only condition checked. A cost centre that is set is
                // not examined further.
                if (position.CostCenter == null)
                {
                    ValidationError validateError = new ValidationError();
                    validateError.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "MISSING_COSTCENTER");
                    validateError.Description = String.Format(configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePositionMissingCostCenter"), position.Name);
                    // As with the account check, Help uses the same key and position name as
                    // Description.
                    validateError.Help = String.Format(configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePositionMissingCostCenter"), position.Name);
                    validateError.ErrorSourcePositionHashcodes = new List<string>{position.Hashcode};
                    position.StatusToolTip = position.StatusToolTip + validateError.Description + "\r\n";
                    position.ValidationErrorStatus = position.ValidationErrorStatus | PositionValidationError.MissingCostCenter;
                    position.ValidationErrors.Add(validateError);
                    validateErrors.Add(validateError);
                }
            }
            return validateErrors;
        }
        
        /// <summary>
        /// Hands the whole check to ArticleDeliveryController and turns a false result into a
        /// single MISSING_ARTICLE error. No positions are passed in or needed.
        /// </summary>
        private static List<ValidationError> ValidateRentalArticlesFullyReturned(Configuration configuration, Database client, Process process)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            // This error has no source position hashcodes and leaves every position untouched,
            // because it concerns the whole process.
            if (!ArticleDeliveryController.CheckIfRentalArticlesFullyReturned(configuration, client, process))
            {
                ValidationError validateError = new ValidationError();
                validateError.ValidationErrorType =
                    ValidationErrorType.GetStatus(configuration, "MISSING_ARTICLE");
                validateError.Description =
                    configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingArticles");
                validateError.Help =
                    configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMissingArticles");
                validateErrors.Add(validateError);
            }

            return validateErrors;
        }

        /// <summary>
        /// For each position, collects the required document definitions from the groups of its
        /// article group. It then checks them against the documents of every instance for
        /// instance-managed articles, or against the summary's documents for mass articles. A
        /// position without a summary, or with any other management type, gets no error.
        /// </summary>
        private static List<ValidationError> ValidateRequiredDocumentsArticle(DataCollection dataCollection, Process process, IEnumerable<Position> positions, Country country)
        {

            List<ValidationError> validateErrors = new List<ValidationError>();
            
            foreach (Position position in positions)
            {
                try
                {
                    // A fresh list per position keeps the definitions of one position out of the
                    // next.
                    IList<RequiredDocumentDefinition> requiredDocumentDefinitions = new List<RequiredDocumentDefinition>();

                    if (position.ArticleSummary != null)
                    {
                        // With an article summary but no article group, the loop receives null and
                        // throws. The catch below logs this and skips the position.
                        foreach (ArticleGroupRequiredDocumentDefinitionGroup group in position.ArticleSummary?.ArticleGroup?.ArticleGroupRequiredDocumentDefinitionGroups)
                        {
                            // A group hashcode that cannot be found in the data collection yields
                            // null and is skipped without an error.
                            RequiredDocumentDefinitionGroup requiredDocumentDefinitionGroup = dataCollection.GetRequiredDocumentDefinitionGroup(group.RequiredDocumentDefinitionGroupHashcode);
                            if (requiredDocumentDefinitionGroup != null)
                            {
                                // Country-based groups apply only when the process is missing or
                                // names no groups of its own. Otherwise only the groups listed on
                                // the process count.
                                if ((process == null || process.ProcessRequiredDocumentDefinitionGroups.Count == 0) && requiredDocumentDefinitionGroup.Countries.Contains(country))
                                    requiredDocumentDefinitions.AddUniqueRange(requiredDocumentDefinitionGroup.RequiredDocumentDefinitions);
                                // In this branch a group counts only if its hashcode is listed on
                                // the process, and the country is not consulted.
                                if (process != null && process.ProcessRequiredDocumentDefinitionGroups.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == requiredDocumentDefinitionGroup.Hashcode))
                                    requiredDocumentDefinitions.AddUniqueRange(requiredDocumentDefinitionGroup.RequiredDocumentDefinitions);
                            }
                        }
                    }

                    string missingRequiredDocuments = string.Empty;

                    // Instance-managed articles need the documents on every single instance. Mass
                    // articles need them once on the summary.
                    if (position.ArticleSummary != null && position.ArticleSummary.ManagementType == ArticleManagementType.Instance)
                    {
                        foreach (ArticleInstance articleInstance in position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article))
                        {
                            // The missing list is reset for each instance, so every error names
                            // only that instance's gaps.
                            missingRequiredDocuments = string.Empty;
                            
                            foreach (RequiredDocumentDefinition requiredDocumentDefinition in requiredDocumentDefinitions)
                            {
                                // A definition counts as present when any document on the instance
                                // carries its hashcode. No other field of the document is looked
                                // at.
                                if (!articleInstance.Documents.Any(doc => doc.RequiredDocumentDefinitionHashcode == requiredDocumentDefinition.Hashcode))
                                {
                                    // Names are joined in definition order, so missing definitions
                                    // A and then B give "A, B".
                                    if (string.IsNullOrEmpty(missingRequiredDocuments))
                                        missingRequiredDocuments = requiredDocumentDefinition.Name;
                                    else if (!string.IsNullOrEmpty(missingRequiredDocuments))
                                        missingRequiredDocuments = missingRequiredDocuments + ", " + requiredDocumentDefinition.Name;
                                }
                            }
                            if (!string.IsNullOrEmpty(missingRequiredDocuments))
                            {
                                // Description is the bare translated message, while Help holds the
                                // position number and instance name formatted in, followed by the
                                // list of missing names.
                                ValidationError validateError = new ValidationError
                                {
                                    ValidationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "MISSING_REQUIREDDOCUMENT"),
                                    Description = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingRequiredDocument"),
                                    Help = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMissingRequiredDocument"), position.Pos, articleInstance.NameAndNumber) + missingRequiredDocuments,
                                    ErrorSourcePositionHashcodes = new List<string> { position.Hashcode }
                                };
                                // Only the generic Description enters the tooltip, so the tooltip
                                // does not name the missing documents.
                                position.StatusToolTip = position.StatusToolTip + validateError.Description + "\r\n";
                                position.ValidationErrorStatus = position.ValidationErrorStatus | PositionValidationError.MissingRequiredDocuments;
                                position.ValidationErrors.Add(validateError);
                                validateErrors.Add(validateError);
                            }
                        }
                    }
                    else if (position.ArticleSummary != null && position.ArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                    {
                        // For a mass article the summary's own documents are checked once. The
                        // position gets at most one error, however many instances it holds.
                        ArticleSummary articleSummaryInstance = position.ArticleSummary;
                        missingRequiredDocuments = string.Empty;
                        foreach (RequiredDocumentDefinition requiredDocumentDefinition in requiredDocumentDefinitions)
                        {
                            if (!articleSummaryInstance.Documents.Any(doc => doc.RequiredDocumentDefinitionHashcode == requiredDocumentDefinition.Hashcode))
                            {
                                if (string.IsNullOrEmpty(missingRequiredDocuments))
                                    missingRequiredDocuments = requiredDocumentDefinition.Name;
                                else if (!string.IsNullOrEmpty(missingRequiredDocuments))
                                    missingRequiredDocuments = missingRequiredDocuments + ", " + requiredDocumentDefinition.Name;
                            }
                        }
                        if (!string.IsNullOrEmpty(missingRequiredDocuments))
                        {
                            ValidationError validateError = new ValidationError
                            {
                                ValidationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "MISSING_REQUIREDDOCUMENT"),
                                Description = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingRequiredDocument"),
                                Help = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMissingRequiredDocument"), position.Pos, articleSummaryInstance.NameAndNumber) + missingRequiredDocuments,
                                ErrorSourcePositionHashcodes = new List<string> { position.Hashcode }
                            };
                            position.StatusToolTip = position.StatusToolTip + validateError.Description + "\r\n";
                            position.ValidationErrorStatus = position.ValidationErrorStatus | PositionValidationError.MissingRequiredDocuments;
                            position.ValidationErrors.Add(validateError);
                            validateErrors.Add(validateError);
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Logging and moving on keeps one failing position from stopping the rest.
                    // Errors already added for this position before the throw remain both in the
                    // list and on the position.
                    ex.Log(position);
                }
            }
            return validateErrors;
        }

        /// <summary>
        /// Asks RequiredDocumentController for the process's required definitions that have no
        /// document and reports them all in a single error. No position is touched.
        /// </summary>
        private static List<ValidationError> ValidateRequiredDocumentsProcess(DataCollection dataCollection, Process process)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            List<RequiredDocumentDefinition> requiredDocumentDefinitions = RequiredDocumentController.GetRequiredDocumentDefinitionsForProcessWithoutDocument(dataCollection, process, true);
            // Two missing definitions named A and B give "A, B". With none returned, Join yields
            // an empty string.
            string missingRequiredDocuments = string.Join(", ", requiredDocumentDefinitions.Select(d => d.Name));

            // The string is empty exactly when no definitions are missing, so no error is raised
            // then.
            if (!string.IsNullOrEmpty(missingRequiredDocuments))
            {
                ValidationError validateError = new ValidationError
                {
                    ValidationErrorType = ValidationErrorType.GetStatus(dataCollection.Configuration, "MISSING_REQUIREDDOCUMENT"),
                    Description = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingRequiredDocument"),
                    Help = dataCollection.Configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMissingRequiredDocumentProcess") + missingRequiredDocuments,
                    ErrorSourcePositionHashcodes = new List<string> { process.Hashcode }
                };
                validateErrors.Add(validateError);
            }

            return validateErrors;
        }
        
        /// <summary>
        /// Raises at most one SHIPPINGMEANSOFTRANSPORT error. The transport is searched for in
        /// process.Positions, which covers every position of the process.
        /// </summary>
        private static List<ValidationError> ValidateProcessShipping(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            List<ValidationError> validateErrors = new List<ValidationError>();
            
            // If either the outbound or the return shipping asks for a transport check, the
            // process must hold at least one position whose article is of type Transport.
            if ((process.Shipping.CheckMeansOfTransportInProcess || process.ShippingReturn.CheckMeansOfTransportInProcess) && !process.Positions.Any(pos => pos.ArticleSummary != null && pos.ArticleSummary.ArticleType == ArticleType.Transport))
            {
                // No source hashcodes are set and no position is marked, because the missing
                // transport concerns the whole process.
                ValidationError validateError = new ValidationError();
                validateError.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "SHIPPINGMEANSOFTRANSPORT");
                validateError.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageNoTransportinProcess");
                validateError.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageNoTransportinProcess");
                validateErrors.Add(validateError);
            }
            

            return validateErrors;
        }

        /// <summary>
        /// These three dictionaries are static and keyed by object, so every caller of this class
        /// shares them for the lifetime of the application domain.
        /// </summary>
        static Dictionary<object, string> _defaultValues = new Dictionary<object, string>();
        static Dictionary<object, decimal> _minValues = new Dictionary<object, decimal>();
        static Dictionary<object, decimal> _maxValues = new Dictionary<object, decimal>();
    }
}
