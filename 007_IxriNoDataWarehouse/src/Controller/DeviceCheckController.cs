/*
 * Builds and evaluates device checks for articles. GetArticlesNeedToBeChecked fetches earlier
 * check records and processes for all given articles at once. It has ArticlesNeedsToBeChecked pick
 * the rental or facilities articles whose interval templates are due, and builds each result with
 * CreateDeviceCheckArticle. It then sets due dates, raises urgency for confirmed processes that
 * start soon, and sorts the list. CheckPropertyValueDifferences compares the values entered during
 * a check with the article's own property values and writes a line per difference, and
 * SetOverwritePropertyValuesForArticle copies flagged values back onto the article.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public class DeviceCheckController
    {
        /// <summary>
        /// Loads the protocol's check articles first and their template property values second, so
        /// values are loaded for every loaded entry. Entries without an article instance are then
        /// dropped, and the rest are sorted by the article summary's DeviceCheckOrder.
        /// </summary>
        public static void AugmentDeviceCheckProtocol(DataCollection dataCollection, DeviceCheckProtocol deviceCheckProtocol)
        {
            deviceCheckProtocol.LoadDeviceCheckArticles(dataCollection);
            DeviceCheckArticle.LoadDeviceCheckTemplatePropertyValues(dataCollection, deviceCheckProtocol.DeviceCheckArticles);

            deviceCheckProtocol.DeviceCheckArticles = deviceCheckProtocol.DeviceCheckArticles.Where(dca => dca.ArticleInstance != null).OrderBy(dca => dca.ArticleInstance.Summary.DeviceCheckOrder).ToList();
        }

        /// <summary>
        /// Produces an unsaved check article that holds the given templates. For every property of
        /// every template that has a DeviceCheckTemplate, it adds one empty property value linked
        /// back to the new article and to that property. A template listed twice yields its
        /// properties twice, and templates without a DeviceCheckTemplate add no values.
        /// </summary>
        public static DeviceCheckArticle CreateDeviceCheckArticle(DataCollection dataCollection, ArticleInstance articleToCheck, List<ArticleSummaryDeviceCheckTemplate> templates)
        {
            DeviceCheckArticle deviceCheckArticle = new DeviceCheckArticle();
            deviceCheckArticle.ArticleInstance = articleToCheck;
            deviceCheckArticle.ArticleSummaryDeviceCheckTemplates.AddRange(templates);

            foreach (ArticleSummaryDeviceCheckTemplate dct in templates)
            {
                if (dct.DeviceCheckTemplate != null)
                {
                    foreach (DeviceCheckTemplateProperty dctp in dct.DeviceCheckTemplate.DeviceCheckTemplateProperties)
                    {
                        DeviceCheckTemplatePropertyValue dctpv = new DeviceCheckTemplatePropertyValue();
                        dctpv.DeviceCheckArticle = deviceCheckArticle;
                        dctpv.DeviceCheckTemplateProperty = dctp;
                        deviceCheckArticle.DeviceCheckTemplatePropertyValues.Add(dctpv);
                    }
                }
            }
            return deviceCheckArticle;
        }

        /// <summary>
        /// Returns true if any entered value differs from the article's value of the template
        /// property's ComparisonProperty, and appends a readable line to builder for most
        /// differences. Values whose property has no ComparisonProperty, or where either side is
        /// null, are skipped. A null article returns false with nothing written.
        /// </summary>
        public static bool CheckPropertyValueDifferences(DataCollection dataCollection, StringBuilder builder, ArticleInstance article, List<DeviceCheckTemplatePropertyValue> dctpv)
        {
            bool changed = false;


            if(article != null)
            {
                foreach (DeviceCheckTemplatePropertyValue dctpValue in dctpv)
                {

                    var dctp = dctpValue.DeviceCheckTemplateProperty;
                    if (dctp.ComparisonProperty != null)
                    {

                        var rentalItemPropertyValue = dctpValue.Value;
                        // The article side is read through the comparison property, while
                        // dctpValue.Value holds what was entered for the template property itself.
                        var articlePropertyValue = PropertyValue.GetPropertyValueValue(article.PropertyValues, dctpValue.DeviceCheckTemplateProperty.ComparisonProperty);

                        if (rentalItemPropertyValue != null && articlePropertyValue != null)
                        {

                            //If Comparison Property-Types are numeric, compare

                            if ((dctp.Property.PropertyType == PropertyType.Integer || dctp.Property.PropertyType == PropertyType.Decimal) &&
                                (dctp.ComparisonProperty.PropertyType == PropertyType.Integer || dctp.ComparisonProperty.PropertyType == PropertyType.Decimal))
                            {

                                decimal rentalItemDecimal = Convert.ToDecimal(rentalItemPropertyValue);
                                decimal articleDecimal = Convert.ToDecimal(articlePropertyValue);


                                if (articleDecimal > 0)
                                {
                                    // Relative deviation of the entered value from the article
                                    // value, positive when the entered value is lower. Article 200
                                    // with entry 190 gives (0.95 - 1) * -1 = 0.05, and entry 250
                                    // gives -0.25. The reversed sign lets a pair of <= checks act
                                    // as an absolute-value test against
                                    // DecimalMaxDiffComparisonFraction.
                                    decimal deviationFraction = ((rentalItemDecimal / articleDecimal) - 1) * (-1);
                                    decimal reverseDeviationFraction = deviationFraction * -1;

                                    // With a limit of 0.1, the 0.05 case passes both tests and is
                                    // ignored. The -0.25 case fails the reverse test (0.25 > 0.1)
                                    // and is reported as -25.00%.
                                    if (deviationFraction <= dctp.DecimalMaxDiffComparisonFraction && reverseDeviationFraction <= dctp.DecimalMaxDiffComparisonFraction)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        changed = true;
                                        builder.AppendLine(string.Format("{0}: {1} | {2}: {3} | {4} {5}%", dctp.ComparisonProperty.Name, articleDecimal, 
                                            dctp.Property.Name, rentalItemDecimal, 
                                            dataCollection.Configuration.TranslationCollection.GetTranslation("FormDifference"), (deviationFraction * 100).ToString("N2")));
                                        continue;
                                    }
                                }
                                else if (articleDecimal == 0 && (rentalItemDecimal > 0 || rentalItemDecimal < 0))
                                {
                                    // A zero article value cannot be a divisor, so any non-zero
                                    // entry counts as a change here, but no line is written to
                                    // builder. A negative article value, or both values zero,
                                    // matches neither branch and falls through to type checks that
                                    // cannot match numeric types, so nothing is recorded.
                                    changed = true;
                                    continue;
                                }
                            }
                            // YesNo values are stored as integers and resolved to configured
                            // status objects before comparing; the output shows their display
                            // names.
                            if (dctp.Property.PropertyType == PropertyType.YesNo && dctp.ComparisonProperty.PropertyType == PropertyType.YesNo)
                            {
                                YesNoStatus rentalItemStatus = YesNoStatus.GetYesNoStatus(dataCollection.Configuration, Convert.ToInt32(rentalItemPropertyValue));
                                YesNoStatus articleStatus = YesNoStatus.GetYesNoStatus(dataCollection.Configuration, Convert.ToInt32(articlePropertyValue));

                                if (rentalItemStatus != articleStatus)
                                {
                                    changed = true;
                                    builder.AppendLine(string.Format("{0}: {1} | {2}: {3}", dctp.ComparisonProperty.Name, articleStatus.DisplayName, dctp.Property.Name, rentalItemStatus.DisplayName));
                                }
                            }
                            else if (dctp.Property.PropertyType == PropertyType.Bool && dctp.ComparisonProperty.PropertyType == PropertyType.Bool)
                            {
                                // Bool values are converted and reported with translated
                                // true/false labels rather than raw values.
                                var rentalItemBool = Convert.ToBoolean(rentalItemPropertyValue);
                                var articleBool = Convert.ToBoolean(articlePropertyValue);
                                if (rentalItemBool != articleBool)
                                {
                                    changed = true;
                                    builder.AppendLine(string.Format("{0}: {1} | {2}: {3}", dctp.ComparisonProperty.Name, GetBoolTranslation(dataCollection, articleBool), dctp.Property.Name, GetBoolTranslation(dataCollection, rentalItemBool)));
                                }
                            }
                            else if ((dctp.Property.PropertyType == PropertyType.Text || dctp.Property.PropertyType == PropertyType.TextArea)
                                && (dctp.ComparisonProperty.PropertyType == PropertyType.Text || dctp.ComparisonProperty.PropertyType == PropertyType.TextArea))
                            {
                                var rentalItemText = Convert.ToString(rentalItemPropertyValue);
                                var articleText = Convert.ToString(articlePropertyValue);
                                // Text and TextArea values are compared with ordinal,
                                // case-sensitive string equality, so differences in case or
                                // whitespace count as changes.
                                if (rentalItemText != articleText)
                                {
                                    changed = true;
                                    builder.AppendLine(string.Format("{0}: {1} | {2}: {3}", dctp.ComparisonProperty.Name, articleText, dctp.Property.Name, rentalItemText));
                                }
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Returns the configured translation for true or false, using the keys BoolValueTrue or
        /// BoolValueFalse.
        /// </summary>
        private static string GetBoolTranslation(DataCollection dataCollection, bool input)
        {
            string output = dataCollection.Configuration.TranslationCollection.GetTranslation("BoolValueTrue");
            if (!input)
            {
                output = dataCollection.Configuration.TranslationCollection.GetTranslation("BoolValueFalse");
            }
            return output;
        }

        /// <summary>
        /// Copies every entered value whose template property has OverwriteValue set onto the
        /// article's value for the template's own Property, not the comparison property. Returns
        /// true if anything was written; a null article returns false.
        /// </summary>
        public static bool SetOverwritePropertyValuesForArticle(DataCollection dataCollection, ArticleInstance article, List<DeviceCheckTemplatePropertyValue> dctpv)
        {
            bool changed = false;

            if (article != null)
            {
                foreach (var dc in dctpv)
                {
                    if (dc.DeviceCheckTemplateProperty.OverwriteValue)
                    {
                        PropertyValue pValue = PropertyValue.GetPropertyValue(article.PropertyValues, dc.DeviceCheckTemplateProperty.Property);
                        if (pValue != null)
                        {
                            // An existing value is updated in place and flagged HasChanged so it
                            // is picked up as modified.
                            pValue.Value = dc.Value;
                            pValue.HasChanged = true;
                            changed = true;
                        }
                        else
                        {
                            // With no existing value, a new one is created for the article and
                            // identified by its Hashcode. It is marked loaded but not stored, so
                            // it is treated as new rather than changed.
                            PropertyValue pVal = new PropertyValue(dataCollection.Configuration, dataCollection.Client);
                            pVal.OwnerType = OwnerType.ArticleInstance;
                            pVal.OwnerHashcode = article.Hashcode;
                            pVal.Property = dc.DeviceCheckTemplateProperty.Property;
                            pVal.Value = dc.Value;
                            pVal.IsLoaded = true;
                            pVal.IsStored = false;
                            pVal.HasChanged = false;
                            article.PropertyValues.Add(pVal);
                            changed = true;
                        }
                    }
                }
            }
            return changed;
        }

        public static List<DeviceCheckArticle> GetArticlesNeedToBeChecked(DataCollection dataCollection, List<ArticleInstance> filteredArticles)
        {
            // Check records and processes for all articles are fetched up front, so the
            // per-article steps reuse them instead of querying for each article.
            var deviceCheckArticlesDictionary = dataCollection.GetDeviceCheckArticlesForArticles(filteredArticles);
            var processesForArticle = dataCollection.GetProcessesForArticles(filteredArticles);

            var output = ArticlesNeedsToBeChecked(dataCollection, filteredArticles, deviceCheckArticlesDictionary, processesForArticle);
            foreach (var dca in output)
            {
                // DueDate is the last check plus the shortest interval among the needed templates.
                // Only templates with IntervalDays above zero are ever selected, so the minimum is
                // positive. For example, a last check on day D with intervals 30 and 90 gives
                // D+30. With no previous check, DueDate stays null.
                if(dca.ArticleSummaryDeviceCheckTemplates != null && dca.ArticleSummaryDeviceCheckTemplates.Count > 0)
                {
                    if(dca.ArticleSummaryDeviceCheckTemplates.Any(dc => dc.IntervalDays > 0))
                    {
                        if (dca.LastCheckedDate is DateTime date)
                        {
                            dca.DueDate = date.AddDays(dca.ArticleSummaryDeviceCheckTemplates.Min(dc => dc.IntervalDays)).Date;
                        }
                        else
                        {
                            dca.DueDate = null;
                        }
                    }
                    else
                    {
                        dca.DueDate = null;
                    }
                }
                else
                {
                    dca.DueDate = null;
                }

                // An article missing from the dictionary yields null, and the urgency step then
                // loads that article's processes itself. The urgency step may overwrite the
                // DueDate set above.
                CalculateDeviceCheckArticleUrgency(dataCollection, dca, processesForArticle.GetValueOrDefault(dca.ArticleInstance));
                dca.CalcShowParameter();
            }
            // Highlighted entries come first, then the rest in order of article name.
            output = output.OrderByDescending(dca => dca.HighlightingBackGroundIsShown).ThenBy(dca => dca.ArticleInstance.Summary.Name).ToList();

            return output;
        }

        /// <summary>
        /// Keeps only regular Rental or Facilities articles. For each template with a positive
        /// IntervalDays, it uses the most recent earlier check that holds that template to decide
        /// whether the template is due. processesForArticle may be null, in which case processes
        /// are loaded per article. An exception anywhere stops the loop and is logged, and the
        /// articles gathered so far are returned.
        /// </summary>
        private static List<DeviceCheckArticle> ArticlesNeedsToBeChecked(DataCollection dataCollection, List<ArticleInstance> articles, ILookup<ArticleInstance, DeviceCheckArticle> dcaLookup, Dictionary<ArticleInstance, List<Process>> processesForArticle = null)
        { 
            List<DeviceCheckArticle> output = new List<DeviceCheckArticle>();

            try
            {
                foreach (var articleToCheck in articles)
                {
                    if (articleToCheck.Summary.ArticleType.In(new[] { ArticleType.Rental, ArticleType.Facilities }) && articleToCheck.Summary.ArticleVariation == ArticleVariation.Regular)
                    {
                        // An ILookup yields an empty sequence for an article with no earlier
                        // checks, so its templates are then treated as never checked.
                        var dcaForArticle = dcaLookup[articleToCheck];
                        List<ArticleSummaryDeviceCheckTemplate> neededDeviceChecks = new List<ArticleSummaryDeviceCheckTemplate>();
                        DateTime? lastCheckedDate = default(DateTime?);

                        foreach (var template in articleToCheck.Summary.ArticleSummaryDeviceCheckTemplates)
                        {

                            if (template.IntervalDays > 0)
                            {

                                var subDeviceCheckArticles = dcaForArticle.Where(a => a.ArticleSummaryDeviceCheckTemplates.Contains(template));

                                DateTime? lastChecked = default(DateTime?);

                                if (subDeviceCheckArticles.Any())
                                {
                                    // The latest Created time among earlier checks that included
                                    // this template counts as the template's last check.
                                    lastChecked = subDeviceCheckArticles.Max(dca => dca.Created);
                                }

                                if (lastChecked != null)
                                {

                                    // lastCheckedDate tracks the latest check over all interval
                                    // templates of the article, whether or not they end up needed,
                                    // and becomes the result's LastCheckedDate.
                                    if (lastCheckedDate == null || (lastChecked > lastCheckedDate))
                                    {
                                        lastCheckedDate = lastChecked;
                                    }

                                    // The deadline is brought forward by IntervalDaysOffset.
                                    // Interval 30, offset 5 and a check on day D give D+25, so the
                                    // template stays not due through D+24 and becomes due on D+25.
                                    var deviceCheckDateTimeMax = ((DateTime)lastChecked).AddDays(template.IntervalDays - template.IntervalDaysOffset).Date;

                                    if (deviceCheckDateTimeMax > DateTime.Now.Date)   //Check termin innerhalb der nächsten Tage erlaubt ist, deshqualb > anstelle von >=
                                    {
                                        //If we have to check after ArticleReturn...
                                        List<Process> processesforarticle = null;
                                        if (processesForArticle != null)
                                        {
                                            processesforarticle = processesForArticle.GetValueOrDefault(articleToCheck);
                                        }
                                        else
                                        {
                                            processesforarticle = dataCollection.GetProcessesForArticle(articleToCheck);
                                        }

                                        // Only confirmed rental, installation or manufacturing
                                        // processes count. The latest one whose last working day
                                        // has passed stands for the most recent return.
                                        processesforarticle = processesforarticle.Where(p => (p.ProcessType == ProcessType.RentalProcess || p.ProcessType == ProcessType.InstallationProcess || p.ProcessType == ProcessType.ManufacturingProcess) && p.ProcessVariation.Value == "CONFIRMATION").ToList();
                                        var latestConfirmationByDate = processesforarticle.Where(p => p.LastWorkingDay != null && p.LastWorkingDay <= DateTime.Now).OrderByDescending(p => p.LastWorkingDay).FirstOrDefault();

                                        // A template that is not yet due still becomes needed when
                                        // it requires a check after return and the article came
                                        // back from such a process after its last check.
                                        if (template.DeviceCheckAfterReturn && latestConfirmationByDate != null)
                                        {
                                            if (lastChecked < latestConfirmationByDate.LastWorkingDay)
                                            {
                                                neededDeviceChecks.Add(template);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        neededDeviceChecks.Add(template);
                                    }
                                }
                                else
                                {
                                    // A template never checked before is always needed.
                                    neededDeviceChecks.Add(template);
                                }

                            }
                        }

                        // Articles with no needed template are left out of the result.
                        if (neededDeviceChecks.Count > 0)
                        {

                            DeviceCheckArticle deviceCheckArticle = null;

                            deviceCheckArticle = DeviceCheckController.CreateDeviceCheckArticle(dataCollection, articleToCheck, neededDeviceChecks);

                            if (deviceCheckArticle != null)
                            {
                                deviceCheckArticle.LastCheckedDate = lastCheckedDate;
                                output.Add(deviceCheckArticle);
                            }
                        }
                    }
                }
                
            }
            catch (Exception exc)
            {
                exc.Log();
            }

            return output;
        }

        /// <summary>
        /// Marks the check article urgent when the next confirmed rental, installation or
        /// manufacturing process starts within three days, and moves its DueDate to that start. For
        /// example, a start two days ahead minus three days lies before now, so it is urgent; a
        /// start four days ahead is not. Errors are logged rather than thrown.
        /// </summary>
        private static void CalculateDeviceCheckArticleUrgency(DataCollection dataCollection, DeviceCheckArticle dca, List<Process> processesForArticle = null)
        {
            try
            {
                var nextFutureConfirmationProcess = (processesForArticle ?? dataCollection.GetProcessesForArticle(dca.ArticleInstance)).Where(p => (p.ProcessType == ProcessType.RentalProcess || p.ProcessType == ProcessType.InstallationProcess || p.ProcessType == ProcessType.ManufacturingProcess) && p.ProcessVariation.Value == "CONFIRMATION").ToList().Where(p => p.FirstWorkingDay != null && p.FirstWorkingDay > DateTime.Now).OrderBy(p => p.FirstWorkingDay).FirstOrDefault();
                if(nextFutureConfirmationProcess != null)
                {
                    if(((DateTime)nextFutureConfirmationProcess.FirstWorkingDay).AddDays(-3) < DateTime.Now)
                    {
                        dca.IsUrgent = true;
                        dca.DueDate = nextFutureConfirmationProcess.FirstWorkingDay;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
    }
}
