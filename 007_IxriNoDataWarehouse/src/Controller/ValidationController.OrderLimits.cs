/*
 * Checks an order's positions, its person and its process against ordering rules: translations,
 * minimum and maximum quantities, supplier minimums, credit limit, third reminders, payment in
 * advance, blocking, transport weight and double crew bookings. Each check builds and returns its
 * own new list of ValidationError, which stays empty when the rule holds, so the checks do not
 * depend on one another and can run in any order. Each error gets its type from
 * ValidationErrorType.GetStatus with a fixed status code, and its texts from the configuration's
 * translation collection. The credit, reminder and payment checks read the shared
 * DataCollection.CurrentInstance rather than the database argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Synchronizing;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Controller
{
    public static partial class ValidationController
    {
        /// <summary>
        /// Validates if all articles are translated within the process language
        /// </summary>
        private static List<ValidationError> ValidateFullyTranslatedArticles(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            var errors = new List<ValidationError>();
            // The texts are checked in the current UI language unless the process has a target
            // language, which then takes over.
            TranslationCollection translationCollection = TranslationController.CurrentUILanguage;
            
            if (process != null && process.TargetLanguage != null)
            {
                translationCollection = process.TargetLanguage;
            }

            foreach (var position in positions)
            {
                // Guards consistency: the stored IsFullyTranslated flag must be the opposite of a
                // fresh missing-properties check, so a flag of true with missing properties, or
                // false with none missing, aborts the whole validation with an exception.
                if (position.IsFullyTranslated == TranslationController.IsTranslationMissingProperties(position.Translations, translationCollection))
                {
                    throw new Exception("Oh NOES!");
                }

                if (TranslationController.IsTranslationMissingProperties(position.Translations, translationCollection))
                {
                    // One error per untranslated position; the format arguments are the language's
                    // display name, then the position number, then the position name.
                    var error = new ValidationError
                    {
                        ValidationErrorType = ValidationErrorType.GetStatus(configuration, "ARTICLE_TRANSLATION"),
                        Description =
                        string.Format(
                            configuration.TranslationCollection.GetTranslation(
                                "ValidateErrorMessageArticleTranslation"), translationCollection?.DisplayName,
                            position.Pos, position.Name)
                    };

                    errors.Add(error);
                }
            }

            return errors;
        }
        /// <summary>
        /// Validates if all articles have a sufficient amount, that the amount is compliant with the minimum order amount.
        /// </summary>
        private static List<ValidationError> ValidateMinimumOrder(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            var errors = new List<ValidationError>();
            // Several positions can share one ArticleSummary, so each summary is collected once;
            // summaries with a MinimumQuantity of zero or less are never checked.
            var uniqueArticleSummaries = new List<ArticleSummary>();

            foreach (var position in positions)
            {
                if (position.ArticleSummary != null && position.ArticleSummary.MinimumQuantity > 0 && !uniqueArticleSummaries.Contains(position.ArticleSummary))
                {
                    uniqueArticleSummaries.Add(position.ArticleSummary);
                }
            }

            for (int i = 0; i < uniqueArticleSummaries.Count; i++)
            {
                // The minimum is compared with the number of article instances of the summary, not
                // with any position's charged amount; for example, a minimum of 5 with 3 instances
                // yields an error, while 5 instances pass.
                if (uniqueArticleSummaries[i].MinimumQuantity > uniqueArticleSummaries[i].ArticleInstances.Count)
                {
                    var error = new ValidationError
                    {
                        ValidationErrorType = ValidationErrorType.GetStatus(configuration, "MINIMUM_ORDER"),
                        Description = $"{configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMinimumOrder")} \"{uniqueArticleSummaries[i].Name}\"",
                        Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMinimumOrder"),
                        ErrorSourcePositionHashcodes = GetErrorSourcePositionHashcodes(process, uniqueArticleSummaries[i], positions),
                    };

                    errors.Add(error);
                }
            }

            return errors;
        }

        /// <summary>
        /// Concatenates, in instance order, the position hashcodes found for each article number of
        /// the summary; duplicates are kept, and a summary without instances gives an empty list.
        /// </summary>
        private static List<string> GetErrorSourcePositionHashcodes(Process process, ArticleSummary articleSummary, IEnumerable<Position> positions)
        {
            var errorSourcePositionHashcodes = new List<string>();

            for (int i = 0; i < articleSummary.ArticleInstances.Count; i++)
            {
                errorSourcePositionHashcodes.AddRange(GetErrorSourcePositionHashcodes(process, articleSummary.ArticleInstances[i].ArticleNumber, positions));
            }

            return errorSourcePositionHashcodes;
        }

        private static List<ValidationError> ValidateMaximumOrder(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            var errors = new List<ValidationError>();
            
            foreach (var position in positions)
            {
                // Positions without a Supply are skipped; for example, a maximum of 10 with a
                // charged amount of 12 gives an error for that position alone, while exactly 10
                // passes.
                if (position.Supply != null && position.Supply.MaximumQuantity < position.ChargedAmount)
                {
                    var error = new ValidationError
                    {
                        ValidationErrorType = ValidationErrorType.GetStatus(configuration, "MAXIMUM_ORDER"),
                        Description = $"{configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMaximumOrder")} \"{position.Name}\"",
                        Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMaximumOrder"),
                        ErrorSourcePositionHashcodes = new List<string>{position.Hashcode}
                    };
                    errors.Add(error);
                }
            }

            return errors;
        }

        private static List<ValidationError> ValidateSupplierMinimumOrder(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            var errors = new List<ValidationError>();

            foreach (var position in positions)
            {
                // The supplier minimum is checked per position, with equality passing: a minimum
                // of 5 with a charged amount of 3 fails, 5 passes.
                if (position.Supply != null && position.Supply.MinimumQuantity > position.ChargedAmount)
                {
                    var error = new ValidationError
                    {
                        ValidationErrorType = ValidationErrorType.GetStatus(configuration, "SUPPLIER_MINIMUM_ORDER"),
                        Description = $"{configuration.TranslationCollection.GetTranslation("ValidateErrorMessageSupplierMinimumOrder")} \"{position.Name}\"",
                        Help = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageSupplierMinimumOrder"),
                        ErrorSourcePositionHashcodes = new List<string> {position.Hashcode}
                    };
                    errors.Add(error);
                }
            }

            return errors;
        }

        private static List<ValidationError> ValidateCreditLimit(Configuration configuration, Database client, Person person, IEnumerable<Position> positions, decimal processDiscount)
        {
            var errors = new List<ValidationError>();
            // A credit limit of zero or less means no limit. The balance is negated because debt
            // shows as a negative balance: a balance of -1200 becomes 1200, which exceeds a limit
            // of 1000 and raises the error.
            if (person != null && person.CreditLimit > 0 && person.CreditLimit < PersonController.CalculateBalance(DataCollection.CurrentInstance, person) * -1)
            {
                var error = new ValidationError
                {
                    ValidationErrorType = ValidationErrorType.GetStatus(configuration, "CREDITLIMIT"),
                    Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageCreditLimit"),
                    Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageCreditLimit")
                };
                errors.Add(error);
            }

            return errors;
        }

        private static List<ValidationError> ValidateReminder(Configuration configuration, Database client, Person person)
        {
            var errors = new List<ValidationError>();

            int totalCount;
            // This filter runs even when person is null, and it runs before the in-memory query
            // below.
            ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, person, null, null, null, default(DateTime?), default(DateTime?), null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, default(int?), out totalCount, null);

            // Only a third reminder that is neither archived nor deleted blocks the person;
            // processes are matched by comparing the process person's SourceHashcode with the
            // person's Hashcode.
            if (person != null && DataCollection.CurrentInstance.Processes.Any(p => p.Person.SourceHashcode == person.Hashcode && p.ProcessVariation == ProcessVariation.Reminder3 && !p.IsArchived && !p.IsDeleted))
            {
                var error = new ValidationError
                {
                    ValidationErrorType = ValidationErrorType.GetStatus(configuration, "REMINDER3"),
                    Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageReminder3"),
                    Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageReminder3")
                };
                errors.Add(error);
            }

            return errors;
        }

        private static List<ValidationError> ValidatePaymentInAdvance(Configuration configuration, Database client, Process process)
        {
            var errors = new List<ValidationError>();
            var triggered = false;
            // The filter is only run when the process has a root hashcode.
            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                int totalCount;
                ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, false, false, false, false, null, null, null, null, null, default(DateTime?), default(DateTime?), null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { process.RootProcessHashcode }, null, null, default(int?), out totalCount, null);
            }

            // Invoices that are deleted, archived or cancelled do not count. If the root hashcode
            // is empty, no processes are matched.
            var processes = DataCollection.CurrentInstance.Processes.Where(p => !string.IsNullOrEmpty(process.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode && p.ProcessVariation.Value == "INVOICE" && !p.IsDeleted && !p.IsArchived && !p.IsCancelled).ToList();
            // Open claims are summed over all matching invoices, so a claim of 50 on one invoice
            // with 0 on the others triggers the error, while amounts that sum to zero or less do
            // not.
            var sumOpenClaims = processes.Sum(i => i.OpenClaims);

            if (sumOpenClaims > 0)
            {
                triggered = true;
            }

            // At most one error is produced, however many invoices are open.
            if (triggered)
            {
                var error = new ValidationError
                {
                    ValidationErrorType = ValidationErrorType.GetStatus(configuration, "PAYMENT_IN_ADVANCE"),
                    Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePaymentInAdvance"),
                    Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessagePaymentInAdvance")
                };
                errors.Add(error);
            }

            return errors;
        }
        /// <summary>
        /// The Person shouldn't be locked. The tests are made by adding an error to the final validation errors.
        /// </summary>
        private static List<ValidationError> ValidatePersonIsLocked(Configuration configuration, Database client, Process process, Person person)
        {
            var errors = new List<ValidationError>();
            // A null person or one without the Block flag gives an empty list.
            if (person != null && person.Block)
            {
                var error = new ValidationError
                {
                    ValidationErrorType = ValidationErrorType.GetStatus(configuration, "PERSON_BLOCKED"),
                    Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessagePersonBlocked"),
                    Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessagePersonBlocked")
                };

                errors.Add(error);
            }

            return errors;
        }

        private static List<ValidationError> ValidateMaximumWeight(Configuration configuration, Database client, IEnumerable<Position> positions, IEnumerable<Transport> transports)
        {
            var errors = new List<ValidationError>();
            var articleSummaries = new List<ArticleSummary>();

            foreach (var position in positions)
            {
                if (position.ArticleSummary != null)
                {
                    // Each summary is added once per charged unit, so a charged amount of 3 counts
                    // its weight three times; a charged amount of zero or less adds nothing.
                    for (int i = 0; i < position.ChargedAmount; i++)
                    {
                        articleSummaries.Add(position.ArticleSummary);
                    }
                }
            }

            // With no article summaries at all, the weight check is skipped and no error can
            // arise.
            if (articleSummaries.Count > 0)
            {
                // Capacity is the sum of MaxLoadingWeight over every transport article instance in
                // all positions; instances without Transport data add nothing, so with no
                // transports the capacity is zero and any positive load fails.
                var maximumWeight = positions
                    .SelectMany(p => p.Articles)
                    .Select(pa => pa.Article).Where(article => article?.Summary?.ArticleType == ArticleType.Transport)
                    .ToList().Where(transport => transport.Transport != null).Sum(transport => transport.Transport.MaxLoadingWeight);

                // Load is Weight plus CaseWeight per counted unit, transports excluded; for
                // example, 25 units of 40 plus 10 give 1250, which exceeds a single transport's
                // capacity of 1000 and raises the error.
                if (articleSummaries.Where(article => article.ArticleType.Value != "TRANSPORT")
                    .Sum(article => article.Weight + article.CaseWeight) > maximumWeight)
                {
                    var error = new ValidationError
                    {
                        ValidationErrorType = ValidationErrorType.GetStatus(configuration, "OVERWEIGHT"),
                        Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageOverweight"),
                        Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageOverweight")
                    };

                    errors.Add(error);
                }
            }

            return errors;
        }

        private static List<ValidationError> ValidateMultipleCrewBooking(Configuration configuration, Database client, Process process, IEnumerable<Position> positions)
        {
            var errors = new List<ValidationError>();
            var articles = new List<ArticleInstance>();

            foreach (var position in positions)
            {
                // Positions whose article reference is null contribute nothing.
                articles.AddRange(position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article));
            }

            if (articles.Count > 0)
            {
                // Crew articles are grouped by the booked person's hashcode, and only groups with
                // more than one booking are kept, so the same crew member booked in two positions
                // forms one group.
                var crewbookings = articles.Where(article => article.Summary.ArticleType.Value == "CREW" && article.Person != null && article.Person is Crew).GroupBy(article => article.Person?.Hashcode).Where(igrouping => igrouping.Count() > 1);
                foreach (var crewbooking in crewbookings)
                {
                    // A group whose key is null or empty yields no error; every other group yields
                    // exactly one, whatever its size.
                    if (!string.IsNullOrEmpty(crewbooking.Key))
                    {
                        var error = new ValidationError
                        {
                            ValidationErrorType = ValidationErrorType.GetStatus(configuration, "DOUBLE_PERSON"),
                            Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageDoublePerson"),
                            Help = string.Format(configuration.TranslationCollection.GetTranslation("ValidateHelpMessageDoublePerson"), crewbooking.First().Person.ToString())
                        };

                        errors.Add(error);
                    }
                }
            }

            return errors;
        }
    }
}
