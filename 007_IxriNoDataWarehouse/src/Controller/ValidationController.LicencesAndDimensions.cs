/*
 * Checks a process's positions against three limits and returns translated ValidationError entries
 * for each limit that is breached. The driver check pairs each driver licence required by booked
 * transport articles with a distinct crew member who holds that skill, and it handles the scarcest
 * licences first. The length check compares the largest single dimension of any non-transport
 * article with the largest loading-area dimension among the booked transports. The volume check
 * compares the total article volume, weighted by charged amount, with the combined transport
 * capacity. Each method returns a new list that stays empty when its limit holds.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseApi.Adapter;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Validiert verschiedene Geschäftsbereiche
    /// </summary>
    public static partial class ValidationController
    {
        #region Driver

        // MISSING_DRIVER

        private static List<ValidationError> ValidateDriverLicences(Configuration configuration, Database client,
            Process process,IEnumerable<Position> positions, IEnumerable<Transport> transports)
        {
            // Returns at most one MISSING_DRIVER error, and returns an empty list when the
            // positions carry no article instance at all.
            List<ValidationError> validationErrors = new List<ValidationError>();

            List<DriverLicence> driverLicences = new List<DriverLicence>();
            int countOfRequiredDrivers = 0;

            var allArticleInstances = new List<ArticleInstance>();
            foreach (var position in positions)
            {
                // Article links whose Article is null are dropped here, so the filters below can
                // read Summary without a null check.
                allArticleInstances.AddRange(
                    position.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article)
                    );
            }

            // Fahrzeuge einer entsprechenden Klasse werden gefildert.
            if (allArticleInstances.Count > 0)
            {
                var allTransports = allArticleInstances.Where(article => article.Summary.ArticleType.Value == "TRANSPORT").ToList();
                var allCrews =
                    allArticleInstances.Where(article => article.Summary.ArticleType.Value == "CREW").ToList();

                // Grouping by Person merges a crew member booked on several positions into one
                // entry, so one person can cover at most one licence.
                var allCrew = allCrews.Where(article => article.Person != null && article.Person is Crew)
                    .GroupBy(article => article.Person).Select(group => group.First().Person).ToList();

                foreach (Crew crew in allCrew)
                {
                    // Each distinct crew member is loaded once, before its SkillHashcodes are read
                    // in the matching below.
                    crew?.Load();
                }

                foreach (var transport in allTransports)
                {
                    if (transport.Transport != null)
                    {
                        if (transport.Transport.DriverRequired)
                        {
                            countOfRequiredDrivers++;
                        }
                        // A transport without a required licence adds nothing here, so it can
                        // never cause a missing-driver error.
                        if (transport.Transport.RequiredDriverLicence != null)
                        {
                            driverLicences.Add(transport.Transport.RequiredDriverLicence);
                        }
                    }
                }
                // Licences held by the fewest crew members are matched first. Example: licence A
                // is held only by X, and licence B by X and Y. Handling A first takes X and leaves
                // Y for B, whereas handling B first could take X and leave A without a driver. The
                // order is computed once against the full crew and is not refreshed as members are
                // removed.
                driverLicences = driverLicences.OrderBy(dl => allCrew.Where(person => ((Crew)person).SkillHashcodes.Contains(dl.Hashcode)).Count()).ToList();

                for (int i = 0; i < driverLicences.Count; i++)
                {
                    DriverLicence dl = driverLicences[i];
                    // Among the holders, the one with the fewest skills is taken, which keeps more
                    // broadly skilled crew available for later licences.
                    List<Person> crewWithLicence = allCrew.Where(person => ((Crew)person).SkillHashcodes.Contains(dl.Hashcode)).OrderBy(person => ((Crew)person).SkillHashcodes.Count).ToList();
                    if (crewWithLicence.Count() > 0)
                    {
                        allCrew.Remove(crewWithLicence.FirstOrDefault());
                        // Removing the matched licence shifts the next one into index i, and the
                        // decrement makes the loop check that index again instead of skipping it.
                        driverLicences.RemoveAt(i);
                        i--;
                    }
                }
                // Any licence still listed found no free holder, and only one error is reported no
                // matter how many licences are unmatched.
                if(driverLicences.Count > 0)
                {
                    ValidationError validationException = new ValidationError();
                    validationException.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "MISSING_DRIVER");
                    validationException.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageMissingDriver");
                    validationException.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageMissingDriver");
                    validationErrors.Add(validationException);
                }
            }
            return validationErrors;
        }
        #endregion
        #region Config

        // OVERLENGTH

        private static List<ValidationError> ValidateMaximumLength(Configuration configuration, Database client,
            IEnumerable<Position> positions, IEnumerable<Transport> transports)
        {
            // Returns at most one OVERLENGTH error.
            List<ValidationError> validationErrors = new List<ValidationError>();

            // Hier werden die einzelnen Artikel hinzugefügt, also wird unter Umständen ein Transport mehrfach hinzugefügt.
            var allArticles = new List<ArticleInstance>();

            var allArticleSummarys = new List<ArticleSummary>();

            foreach (var position in positions)
            {
                if (position.ArticleSummary != null)
                {
                    // Each summary is repeated once per charged unit. The repeats do not change
                    // the maximum below, and a ChargedAmount of zero or less adds no summary.
                    for (int i = 0; i < position.ChargedAmount; i++)
                    {
                        allArticleSummarys.Add(position.ArticleSummary);
                    }

                    // Unlike the driver check, null Article entries are kept here, and the
                    // null-conditional transport filter below skips them.
                    allArticles.AddRange(
                        position.Articles.Select(pa => pa.Article)
                    );
                }
            }

            // Die maximalen Abmessungen der Artikel werden bestimmt und bestimmt, ob der maximal zur Verfügung stehende Transport maße entspricht.
            var allArticleCasesWithExpensable = allArticleSummarys.Where(article => article.ArticleType.Value != "TRANSPORT").ToList();
            // The guard keeps Max from running on an empty sequence, which would throw. If every
            // article ignores its dimensions, no error is possible.
            if (allArticleCasesWithExpensable.Count(article => !article.IgnoreDimensions) > 0)
            {
                // Case and item dimensions are pooled into one value regardless of axis. For
                // example, a case of 2.4 x 0.8 x 1.0 and an item of 2.2 x 0.6 x 0.9 give 2.4.
                var maxLength = new List<decimal>()
                {
                    allArticleCasesWithExpensable.Where(article => !article.IgnoreDimensions).Max(article => article.CaseLength),
                    allArticleCasesWithExpensable.Where(article => !article.IgnoreDimensions).Max(article => article.CaseWidth),
                    allArticleCasesWithExpensable.Where(article => !article.IgnoreDimensions).Max(article => article.CaseHeight),
                    allArticleCasesWithExpensable.Where(article => !article.IgnoreDimensions).Max(article => article.Length),
                    allArticleCasesWithExpensable.Where(article => !article.IgnoreDimensions).Max(article => article.Width),
                    allArticleCasesWithExpensable.Where(article => !article.IgnoreDimensions).Max(article => article.Height)
                }.Max();

                var allTransports = allArticles.Where(article => article?.Summary.ArticleType.Value == "TRANSPORT").ToList();
                List<decimal> possibleMax = new List<decimal>();
                // Stays 0 when no transport with a Transport record is booked, so any positive
                // article dimension then raises the error.
                decimal maxTransport = default;
                if (allTransports.Count > 0)
                {
                    var allTransportArticles = allTransports.Where(article => { return article.Summary.ArticleType.Value == "TRANSPORT" && article.Transport != null; }).ToList();
                    if (allTransportArticles.Count > 0)
                    {
                        possibleMax.Add(allTransportArticles.Max(article => article.Transport.LoadingAreaLength));
                        possibleMax.Add(allTransportArticles.Max(article => article.Transport.LoadingAreaWidth));
                        possibleMax.Add(allTransportArticles.Max(article => article.Transport.LoadingAreaHeight));
                        // This is also axis-independent: a loading area of 2.0 x 1.8 x 2.1 yields
                        // 2.1, so the 2.4 article above is reported as overlength.
                        maxTransport = possibleMax.Max();
                    }
                }

                if (maxLength > maxTransport)
                {
                    ValidationError validationException = new ValidationError();
                    validationException.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "OVERLENGTH");
                    validationException.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageOverlength");
                    validationException.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageOverlength");
                    validationErrors.Add(validationException);
                }
            }

            return validationErrors;
        }

        // OVERVOLUME

        private static List<ValidationError> ValidateMaximumVolume(Configuration configuration, Database client,
            IEnumerable<Position> positions, IEnumerable<Transport> transports)
        {
            // Returns at most one OVERVOLUME error, and checks nothing when no position has a
            // summary.
            List<ValidationError> validationErrors = new List<ValidationError>();

            // Hier muss jeder einzelne Artikel im Fall eines Transports hinzugefügt werden, weswegen es zu Doppelungen kommen könnte.
            // Für das spätere Abrechnungs Skript sind die einzelnen Instanzen der Artikel relevant.
            var allArticleInstances = new List<ArticleInstance>();

            var allArticleSummarys = new List<ArticleSummary>();

            foreach (var position in positions)
            {
                if (position.ArticleSummary != null)
                {
                    for (int i = 0; i < position.ChargedAmount; i++)
                    {
                        // Here the repetition matters because volumes are summed: a ChargedAmount
                        // of 3 counts the article three times.
                        allArticleSummarys.Add(position.ArticleSummary);
                    }

                    allArticleInstances.AddRange(
                        position.Articles.Select(pa => pa.Article)
                    );
                }
            }

            if (allArticleSummarys.Count > 0)
            {
                // The capacities of all transport instances add up, so two vans of 6 and 8 cubic
                // meters allow 14. Summing over no transports gives 0.
                var possibleMax = allArticleInstances.Where(article => article?.Summary.ArticleType.Value == "TRANSPORT").ToList().Where(article => article.Transport != null).Sum(transport => transport.Transport.MaxLoadingCubicMeter);
                decimal maxVolume = default;
                if (allArticleSummarys.Count(article => article.ArticleType.Value != "TRANSPORT" && !article.IgnoreDimensions) > 0)
                {
                    // Each unit adds the larger of its case volume and its item volume. For
                    // example, ChargedAmount 3 with CaseVolume 0.5 and Volume 0.4 gives 1.5, which
                    // exceeds a single transport of 1.2.
                    maxVolume = allArticleSummarys.Where(article => article.ArticleType.Value != "TRANSPORT" && !article.IgnoreDimensions).Sum(article => Math.Max(article.CaseVolume, article.Volume));
                }

                // The comparison is strict, so a total exactly equal to the capacity raises no
                // error. When every article is a transport or ignores its dimensions, maxVolume
                // stays 0.
                if (maxVolume > possibleMax)
                {
                    ValidationError validationException = new ValidationError();
                    validationException.ValidationErrorType = ValidationErrorType.GetStatus(configuration, "OVERVOLUME");
                    validationException.Description = configuration.TranslationCollection.GetTranslation("ValidateErrorMessageVolume");
                    validationException.Help = configuration.TranslationCollection.GetTranslation("ValidateHelpMessageVolume");
                    validationErrors.Add(validationException);
                }
            }

            return validationErrors;
        }
        #endregion
    }
}
