/*
 * Provides static helpers that build and adjust processes and their positions. A service order for
 * a supplier is built from a service confirmation, and its positions are copied with fresh article
 * conditions. A planning position can be split into charged sub-positions per working day or per
 * unit. Payments are capped at the open credit, and customer defaults are filled into a process.
 * Position values are compared against article master data in two steps:
 * GetPositionArticleDifferences collects differing values through AddValueChangesToList, and
 * SetPositionArticleDifferences writes back only those flagged OverwritePositionValue. The Get
 * step never sets that flag.
 */
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using Document = IxriNo.DataWarehouse.Models.Storable.Document;
using CalculationBase = IxriNo.DataWarehouse.Models.Enum.CalculationBase;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using System.Reflection;
#pragma warning disable CS0618
#pragma warning disable CS0612
namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Builds an unsaved service order for the supplier. Tax, shipping, shipping return,
        /// payment, terms and currency each come from the supplier's service settings and fall back
        /// to the settings default when null. Positions are created only after tax, currency,
        /// exchange factor and cost centers are set, because the position builder copies those
        /// values from the process. The identifier is reserved last, once the process is filled,
        /// since its replacement list is built from the result.
        /// </summary>
        public static Process CreateServiceProcessOrderForServiceProcessConfirmation(DataCollection dataCollection, Process serviceConfirmation,
           Person supplier, GenericNumber number)
        {
            // A freshly built process counts as loaded but neither stored nor changed.
            Process result = new Process();
            result.IsLoaded = true;
            result.IsStored = false;
            result.HasChanged = false;
            result.Client = serviceConfirmation.Client;
            result.ProcessType = ProcessType.ServiceProcess;
            result.ProcessVariation = ProcessVariation.Order;
            // A property cannot be passed by ref, so the current Person is held in a local for
            // Clone.
            Person resultPerson = result.Person;
            supplier.Clone(ref resultPerson, true, true, true, true, true, true, true);
            // Links the copied person back to the supplier it came from.
            result.Person.SourceHashcode = supplier.Hashcode;
            result.EventName = serviceConfirmation.EventName;
            result.Date = DateTime.Now;
            result.SetAgent(dataCollection.CurrentUser);
            result.SetProjectManager(dataCollection.CurrentUser);
            result.PriceGroup = PriceGroup.GetGroup("PRICEGROUP1");
            result.SetTax(supplier.ServiceTax);
            // The supplier's service tax wins, and the default tax is used only when the supplier
            // has none. The same pattern follows for shipping, shipping return, payment, terms and
            // currency.
            if (result.Tax == null)
            {
                result.SetTax(dataCollection.IxriNoSettings.DefaultTax);
            }
            result.SetShipping(supplier.ServiceShipping);
            if (result.Shipping == null)
            {
                result.SetShipping(dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess, null));
            }
            result.SetShippingReturn(supplier.ServiceShippingReturn);
            if (result.ShippingReturn == null)
            {
                result.SetShippingReturn(dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess, null));
            }
            result.SetPayment(supplier.ServicePayment);
            if (result.Payment == null)
            {
                result.SetPayment(dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.ServiceProcess, null));
            }
            result.SetTerms(supplier.ServiceTerms);
            if (result.Terms == null)
            {
                result.SetTerms(dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.ServiceProcess, null));
            }
            // Service orders are priced net, which also drives the price presentation chosen for
            // each position.
            result.IsGrossPrice = false;
            result.Currency = supplier.Currency;
            if (result.Currency == null)
            {
                result.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
            }
            result.CostCenter = GetStandardCostCenter(dataCollection, result.ProcessType, result.SourceWarehouse);
            result.CounterCostCenter = GetStandardCounterCostCenter(dataCollection, result.ProcessType, result.SourceWarehouse);
            // A factor of 1 means no conversion, matching the supplier currency set just above.
            result.CurrencyExchangeFactor = 1M;
            List<Position> positions = CreateServiceOrderPositionForServiceConfirmation(dataCollection, serviceConfirmation.Hashcode, result, serviceConfirmation.ServiceDevicePositions);
            // Clear before AddRange so the order holds only positions derived from the
            // confirmation's device positions.
            result.Positions.Clear();
            result.Positions.AddRange(positions);
            result.Identifier = number.ReserveNumber(GetTextReplacementListForIdentifier(result), 0);
            result.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            result.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

            return result;
        }
        /// <summary>
        /// Turns each service position into a supply-article position with amount 1 and single
        /// price 0, and leaves it uncharged. Tax, currency, exchange factor and price presentation
        /// come from the target process. A null list yields an empty list. Each article is re-added
        /// as a new PositionArticle. When the source article has a condition, a clone is registered
        /// in the data collection and on the article, and the article is stored at once.
        /// </summary>
        private static List<Position> CreateServiceOrderPositionForServiceConfirmation(DataCollection dataCollection, string sourceProcessHashcode,
            Process process, List<Position> servicePositions)
        {
            List<Position> result = new List<Position>();
            if (servicePositions != null)
            {
                foreach (Position originalPosition in servicePositions)
                {
                    Position cloned = new Position();
                    cloned.PositionType = PositionType.SupplyArticle;
                    cloned.ArticleSummary = originalPosition.ArticleSummary;
                    cloned.ArticleNumber = originalPosition.ArticleNumber;
                    cloned.Name = originalPosition.Name;
                    cloned.Info = originalPosition.Info;
                    cloned.FormattedInfo = originalPosition.FormattedInfo;
                    cloned.InfoVisibility = true;
                    // The article summary's cost centers take priority. The process values are
                    // used only when the summary has none.
                    cloned.CostCenter = originalPosition.ArticleSummary.CostCenter ?? process.CostCenter;
                    cloned.CounterCostCenter = originalPosition.ArticleSummary.CounterCostCenter ?? process.CounterCostCenter;
                    cloned.IsCharged = true;
                    cloned.IsDisposed = true;
                    cloned.ChargedAmount = 1;
                    cloned.SetTax(process.Tax, false);
                    cloned.DayFactorType = PositionDayFactorType.IgnoreDayFactor;
                    cloned.DynamicAmount = 1;
                    // Every copied position uses the calculation base looked up by the "GENERAL"
                    // key.
                    cloned.CalculationBase = CalculationBase.GetCalculationBase(dataCollection.Configuration, "GENERAL");
                    cloned.Currency = process.Currency;
                    cloned.CurrencyExchangeFactor = process.CurrencyExchangeFactor;
                    cloned.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, process.IsGrossPrice);
                    //delay the charged so this won't be charged at the moment
                    cloned.IsCharged = false;
                    cloned.SinglePrice = 0;
                    // Only the article reference is carried over. The condition, if any, is cloned
                    // below rather than shared.
                    foreach (PositionArticle article in originalPosition.Articles)
                    {
                        PositionArticle clonedArticle = new PositionArticle(article.Article);
                        cloned.Articles.Add(clonedArticle);
                        if (article.ArticleCondition != null)
                        {
                            ArticleCondition condition = new ArticleCondition();
                            article.ArticleCondition.Clone(ref condition);
                            condition.Article = article.Article;
                            condition.Process = process;
                            // The clone is bound to the new order's item, so the source
                            // confirmation's item keeps its own condition.
                            clonedArticle.ArticleCondition = condition;

                            // The condition is added to both the global list and the article's own
                            // list before the article is stored, so the storing call sees it.
                            dataCollection.ArticleConditions.Add(condition);
                            article.Article.ArticleConditions.Add(condition);
                            StoringProcessor.HandleStorable(dataCollection, new SynchronizingLogDataAccessObject(dataCollection), article.Article);
                        }
                    }
                    result.Add(cloned);
                }
            }

            return result;
        }

        /// <summary>
        /// Marks the original as a planning position ignored for dispo, then creates split
        /// positions from its event days. By day and by amount gives splitAmount × event days
        /// positions with amount 1, for example 3 × 2 days = 6. By day only gives one position per
        /// event day with amount splitAmount. By amount only gives splitAmount positions with
        /// amount 1, each covering all event days. Neither gives a single position with amount
        /// splitAmount. A splitAmount of 0 or less with splitByAmount yields no positions.
        /// </summary>
        public static List<Position> SplitPosition(Process process, Position positionToSplit,
            List<WorkingDay> workingDays, bool SplitByWorkingDay, bool splitByAmount, int splitAmount)
        {
            // When no day is charged, clones are marked charged so the caller's list stays
            // untouched. If at least one day is already charged, the caller's own WorkingDay
            // objects are used, and the by-day branch rewrites their Date and EndDate.
            if (!workingDays.Any(wd => wd.WorkingDayType == WorkingDayType.Charged))
            {
                workingDays = WorkingDayController.CloneWorkingDays(workingDays);
                workingDays.ForEach(w => w.WorkingDayType = WorkingDayType.Charged);
            }

            List<Position> splitPositions = new List<Position>();

            positionToSplit.IsPlanningPosition = true;
            positionToSplit.IgnoreForDispo = true;

            if (SplitByWorkingDay)
            {
                // Start and end times are taken from all working days, before the list is narrowed
                // to event days.
                var startTime = WorkingDayController.GetStartTime(workingDays).TimeOfDay;
                var endTime = WorkingDayController.GetEndTime(workingDays).TimeOfDay;

                workingDays = workingDays.Where(w => w.IsEventDay).ToList();

                // An end time at or before the start is pushed to one hour after the start. For
                // example, 09:00–09:00 becomes 09:00–10:00.
                if (endTime <= startTime)
                {
                    endTime = startTime.Add(new TimeSpan(1, 0, 0));
                }

                if (splitByAmount)
                {
                    for (var day = 0; day < splitAmount; day++)
                    {
                        // The same day objects are normalised again on each outer pass, which
                        // gives the same result each time. CreateSplitPosition clones the days, so
                        // each split gets its own copy.
                        foreach (var workingDay in workingDays)
                        {
                            // Keeps only the calendar date and applies the common times. A day
                            // stamped 14:30 with start 08:00 and end 17:00 becomes 08:00–17:00 on
                            // that date.
                            workingDay.Date = workingDay.Date.Date.Add(startTime);
                            workingDay.EndDate = workingDay.Date.Date.Add(endTime);

                            var dayToSplitList = new List<WorkingDay>() { workingDay };

                            var splitPosition = ProcessController.CreateSplitPosition(positionToSplit, dayToSplitList, 1);
                            splitPositions.Add(splitPosition);
                        }
                    }
                }
                else
                {
                    foreach (var workingDay in workingDays)
                    {
                        workingDay.Date = workingDay.Date.Date.Add(startTime);
                        workingDay.EndDate = workingDay.Date.Date.Add(endTime);

                        var dayToSplitList = new List<WorkingDay>() { workingDay };

                        var splitPosition = ProcessController.CreateSplitPosition(positionToSplit, dayToSplitList, splitAmount);
                        splitPositions.Add(splitPosition);
                    }
                }
            }
            else
            {
                workingDays = workingDays.Where(w => w.IsEventDay).ToList();

                if (splitByAmount)
                {
                    for (var i = 0; i < splitAmount; i++)
                    {
                        var splitPosition = CreateSplitPosition(positionToSplit, workingDays, 1);
                        splitPositions.Add(splitPosition);
                    }
                }
                else
                {
                    var splitPosition = CreateSplitPosition(positionToSplit, workingDays, splitAmount);
                    splitPositions.Add(splitPosition);
                }
            }

            // The parent's purchasing day factor is zeroed after splitting, and the parent is
            // marked changed so it gets saved.
            positionToSplit.PurchasingPriceDayFactor = 0;
            positionToSplit.HasChanged = true;

            return splitPositions;
        }
        /// <summary>
        /// Clones the parent into an ordinary, countable and uncharged position and links it back
        /// through ParentPlanningPositionHashcode. It gets its own copies of the given working
        /// days. DayFactor uses the parent's rental scale over those days. The purchasing factor is
        /// computed with no rental scale, and the purchasing amount equals the charged amount.
        /// </summary>
        private static Position CreateSplitPosition(Position positionToSplit, List<WorkingDay> workingDays, int chargedAmount)
        {
            Position splitPosition = new Position();
            positionToSplit.Clone(ref splitPosition, true, true, false, false, false, false);
            splitPosition.IsLoaded = true;
            splitPosition.ChargedAmount = chargedAmount;
            splitPosition.ParentPlanningPositionHashcode = positionToSplit.Hashcode;
            splitPosition.IsPlanningPosition = false;
            splitPosition.IgnoreForDispo = false;
            splitPosition.IsCharged = false;
            splitPosition.WorkingDays = WorkingDayController.CloneWorkingDays(workingDays);
            // Assigned explicitly so the DayFactor calculation below uses the parent's scale.
            splitPosition.RentalScale = positionToSplit.RentalScale;

            splitPosition.DayFactor = RentalScale.CalculateFactor(splitPosition.RentalScale, workingDays);
            splitPosition.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, workingDays);
            splitPosition.PurchasingAmount = chargedAmount;
            return splitPosition;
        }
        /// <summary>
        /// Creates an unsaved payment for the process. The amount is capped at the process's open
        /// credits: a value of 150 with 100 open becomes 100. Values at or below the open credits
        /// are kept as given.
        /// </summary>
        public static ProcessPayment CreateProcessPaymentForProcess(DataCollection dataCollection, Process source,
            decimal value, string text, BankAccount bankAccount = null, bool ignored = false)
        {
            ProcessPayment result = new ProcessPayment();
            result.IsLoaded = true;
            result.IsStored = false;
            result.HasChanged = false;
            result.Process = source;
            result.ProcessHashcode = source.Hashcode;
            result.BankAccount = bankAccount;
            if (value > source.OpenCredits)
            {
                result.Value = source.OpenCredits;
            }
            else
            {
                result.Value = value;
            }
            result.Text = text;
            result.Date = DateTime.Now;
            result.Ignored = ignored;
            return result;
        }
        /// <summary>
        /// Reads a property through reflection and returns its string form. It returns an empty
        /// string when the property or its value is null, or when reading throws, because the
        /// exception is swallowed.
        /// </summary>
        private static string GetPropertyStringValue(PropertyInfo property, object obj)
        {
            string result = string.Empty;
            try
            {
                if (property != null)
                {
                    object value = property.GetValue(obj);
                    if (value != null)
                    {
                        result = value.ToString() ?? result;
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Adds a difference entry to the helper when the position value and the article value
        /// differ. Tax objects are compared by name and rate rather than by reference. Pairs where
        /// both sides are null or empty strings are never reported.
        /// </summary>
        private static void AddValueChangesToList(DataCollection dataCollection, PositionArticleDifferenceHelper helper, string positionPropertyName,
            object positionValue, object articleValue, object shownPositionValue = null, object shownArticleValue = null)
        {
            bool addToList = false;
            // This branch runs only when the position has a tax. A position tax against a null
            // article tax is not a difference. A null position tax against an article tax falls
            // through to the general check below and is reported.
            if (positionPropertyName == "Tax" && positionValue != null)
            {
                if (articleValue != null)
                {
                    Tax postionTax = (Tax)positionValue;
                    Tax articleTax = (Tax)articleValue;
                    // A position tax without a name always counts as different.
                    if (postionTax.Name == null || !postionTax.Name.Equals(articleTax.Name) || !postionTax.Value.Equals(articleTax.Value))
                    {
                        addToList = true;
                    }
                }
            }
            else if ((positionValue == null && articleValue != null) || (positionValue != null && !positionValue.Equals(articleValue)))
            {
                addToList = true;
            }
            //don't use empty strings
            if (addToList)
            {
                // Catches cases like null against "", which differ under Equals but carry no
                // usable value.
                if (positionValue == null || (positionValue is string && string.IsNullOrEmpty((string)positionValue)))
                {
                    if (articleValue == null || (articleValue is string && string.IsNullOrEmpty((string)articleValue)))
                    {
                        addToList = false;
                    }
                }
            }
            if (addToList)
            {

                PositionArticleDifferenceHelperValue difference = new PositionArticleDifferenceHelperValue();
                difference.Property = positionPropertyName;
                // The property name doubles as the translation key for the label shown to the
                // user.
                difference.PropertyName = dataCollection.Configuration.TranslationCollection.GetTranslation(positionPropertyName);
                difference.PositionValue = positionValue;
                difference.ShownPositionValue = shownPositionValue;
                difference.ArticleValue = articleValue;
                difference.ShownArticleValue = shownArticleValue;
                helper.PositionArticleDifferenceHelperValues.Add(difference);
            }
        }
        /// <summary>
        /// Checks every position that has an article summary against the summary and its current
        /// price. The price is looked up by process date, calculation base, price group, person,
        /// client and charged amount. If no price is found, the price fields are compared against 0
        /// and false. Only helpers with at least one difference are returned, in position order.
        /// </summary>
        public static List<PositionArticleDifferenceHelper> GetPositionArticleDifferences(DataCollection dataCollection, Process process)
        {
            List<PositionArticleDifferenceHelper> helpers = new List<PositionArticleDifferenceHelper>();
            foreach (Position position in process.Positions)
            {
                if (position.ArticleSummary != null)
                {
                    ArticleSummary articleSummary = position.ArticleSummary;
                    PositionArticleDifferenceHelper helper = new PositionArticleDifferenceHelper() { Position = position };

                    Price price = articleSummary.GetPrice(process.Date, position.CalculationBase, position.PriceGroup, process.Person, process.Client, position.ChargedAmount);

                    AddValueChangesToList(dataCollection, helper, nameof(position.Name), position.Name, articleSummary.Name);
                    AddValueChangesToList(dataCollection, helper, nameof(position.Manufacturer), position.Manufacturer, articleSummary.Manufacturer);
                    AddValueChangesToList(dataCollection, helper, nameof(position.ManufacturerName), position.ManufacturerName, articleSummary.ManufacturerName);
                    AddValueChangesToList(dataCollection, helper, nameof(position.Unit), position.Unit, articleSummary.Unit);
                    AddValueChangesToList(dataCollection, helper, nameof(position.SecondaryUnit), position.SecondaryUnit, articleSummary.SecondaryUnit);
                    AddValueChangesToList(dataCollection, helper, nameof(position.SecondaryUnitExchangeFactor), position.SecondaryUnitExchangeFactor, articleSummary.SecondaryUnitExchangeFactor);
                    // The article number is compared with the article's barcode for the process
                    // client, not with a stored article number.
                    AddValueChangesToList(dataCollection, helper, nameof(position.ArticleNumber), position.ArticleNumber, articleSummary.GetBarcode(process.Client));
                    AddValueChangesToList(dataCollection, helper, nameof(position.SinglePrice), position.SinglePrice, price != null ? price.Value : 0M);
                    AddValueChangesToList(dataCollection, helper, nameof(position.Info), position.Info, articleSummary.Info);
                    AddValueChangesToList(dataCollection, helper, nameof(position.Info2), position.Info2, articleSummary.Info2);
                    AddValueChangesToList(dataCollection, helper, nameof(position.Info3), position.Info3, articleSummary.Info3);
                    AddValueChangesToList(dataCollection, helper, nameof(position.Skonto), position.Skonto, price != null ? price.Skonto : false);
                    if (position.Discount > 0)
                    {
                        // Checked only when a discount is set, by comparing true with the price's
                        // discountable flag. For example, a discount of 5 on a non-discountable
                        // price gives true against false. The article value false later tells
                        // SetPositionArticleDifferences to clear the discount.
                        AddValueChangesToList(dataCollection, helper, nameof(position.Discount), true, price != null ? price.IsDiscountable : false);
                    }
                    AddValueChangesToList(dataCollection, helper, nameof(position.Tax), position.Tax, articleSummary.Tax);

                    if (helper.PositionArticleDifferenceHelperValues.Count > 0)
                    {
                        helpers.Add(helper);
                    }
                }
            }
            return helpers;
        }
        /// <summary>
        /// Writes flagged article values into their positions. Each value is handled in its own try
        /// block, so a failure is logged and the remaining values still apply. For example, a null
        /// article name makes ToString throw, or a type mismatch makes SetValue throw.
        /// </summary>
        public static void SetPositionArticleDifferences(DataCollection dataCollection, List<PositionArticleDifferenceHelper> positionArticleDifferenceHelpers)
        {
            foreach (PositionArticleDifferenceHelper helper in positionArticleDifferenceHelpers)
            {
                foreach (PositionArticleDifferenceHelperValue value in helper.PositionArticleDifferenceHelperValues)
                {
                    try
                    {
                        if (value.OverwritePositionValue)
                        {
                            if (value.Property == "Discount")
                            {
                                // Only a non-discountable article clears the discount. An article
                                // value of true leaves it unchanged.
                                if (!(bool)value.ArticleValue)
                                {
                                    helper.Position.Discount = 0;
                                    helper.Position.HasChanged = true;
                                }
                            }
                            else if (value.Property == "Name")
                            {
                                // The plain text and its RTF form are kept in step. The RTF form
                                // is the escaped text wrapped in the block start and end markers,
                                // separated by spaces. Info, Info2 and Info3 follow the same
                                // pattern.
                                helper.Position.Name = value.ArticleValue.ToString();
                                helper.Position.FormattedName = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, Export.ExportFileController.GetRtfUnicodeEscapedString(value.ArticleValue.ToString(), true), RtfController.RtfBlockEnd);
                                helper.Position.HasChanged = true;
                            }
                            else if (value.Property == "Info")
                            {
                                helper.Position.Info = value.ArticleValue.ToString();
                                helper.Position.FormattedInfo = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, Export.ExportFileController.GetRtfUnicodeEscapedString(value.ArticleValue.ToString(), true), RtfController.RtfBlockEnd);
                                helper.Position.HasChanged = true;
                            }
                            else if (value.Property == "Info2")
                            {
                                helper.Position.Info2 = value.ArticleValue.ToString();
                                helper.Position.FormattedInfo2 = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, Export.ExportFileController.GetRtfUnicodeEscapedString(value.ArticleValue.ToString(), true), RtfController.RtfBlockEnd);
                                helper.Position.HasChanged = true;
                            }
                            else if (value.Property == "Info3")
                            {
                                helper.Position.Info3 = value.ArticleValue.ToString();
                                helper.Position.FormattedInfo3 = string.Format("{0} {1} {2}", RtfController.RtfBlockStart, Export.ExportFileController.GetRtfUnicodeEscapedString(value.ArticleValue.ToString(), true), RtfController.RtfBlockEnd);
                                helper.Position.HasChanged = true;
                            }
                            else if (value.Property == "Tax")
                            {
                                // Routed through SetTax instead of reflection so the tax is
                                // applied by the position's own setter logic.
                                helper.Position.SetTax((Tax)value.ArticleValue, false);
                            }
                            else
                            {
                                // The Property key is the nameof of a Position property, so
                                // reflection finds the matching member. For example, "SinglePrice"
                                // receives the article price. Missing or read-only properties are
                                // skipped silently.
                                PropertyInfo propertyInfo = helper.Position.GetType().GetProperty(value.Property, BindingFlags.Public | BindingFlags.Instance);
                                if (propertyInfo != null && propertyInfo.CanWrite)
                                {
                                    propertyInfo.SetValue(helper.Position, value.ArticleValue, null);

                                    helper.Position.HasChanged = true;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        e.Log();
                    }
                }
            }
        }
        #region NumberFunctions
        /// <summary>
        /// Looks up the generic number for the target's client, type and variation, reserves an
        /// identifier from it, and marks the target changed. The number is returned so the caller
        /// can use it further.
        /// </summary>
        [Obsolete]
        public static GenericNumber AssignGenericNumber(DataCollection dataCollection, Process target)
        {
            GenericNumber number = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments,
                        target.Client, target.ProcessType, target.ProcessVariation);
            target.Identifier = number.ReserveNumber(GetTextReplacementListForIdentifier(target), 0);
            target.HasChanged = true;
            return number;
        }

        #endregion
        /// <summary>
        /// Computes the document folder path. With a SharePoint controller, inquiries and orders
        /// get site / supplier path / supplier folder / inquiry or order folder, and that folder is
        /// created. Without a controller, the process folder name is used. The result is resolved
        /// against the type's root folder and the current path.
        /// </summary>
        public static void AssignNewDirectoryDocumentPath(DataCollection dataCollection,
           Process target)
        {
            string niceProcessFolderName = Process.GetFolderNameForProcess(dataCollection, target);
            string rootFolderForType = Process.GetRootFolderForType(dataCollection, target);

            string path = string.Empty;

            if (target.SharepointController != null)
            {
                if (target.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.CharterProcess ||
                    target.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.PurchaseProcess)
                {
                    // Combines an empty path with the site. The inquiry and order branch below
                    // overwrites this result.
                    path = SharepointController.CombinePaths(path, target.SharepointSite);
                }
            }

            if (target.SharepointController != null)
            {
                if (target.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Inquiry ||
                    target.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order)
                {
                    // Restarts the path from the site, discarding anything built above.
                    path = target.SharepointSite;
                    path = SharepointController.CombinePaths(path, target.SharepointSupplierPath);
                    path = SharepointController.CombinePaths(path, SharepointController.GetNiceSupplierFolderName(target));
                    if (target.ProcessVariation == ProcessVariation.Inquiry)
                    {
                        path = SharepointController.CombinePaths(path, target.SharepointSupplierInquiryFolder);
                    }
                    else if (target.ProcessVariation == ProcessVariation.Order)
                    {
                        path = SharepointController.CombinePaths(path, target.SharepointSupplierOrderFolder);
                    }

                    target.SharepointController.CreateFolderbyPath(target.SharepointSite, path);
                }
            }
            // With a controller whose process fits neither branch above, path can still be empty
            // here.
            if (target.SharepointController is null) {
                path = niceProcessFolderName;
            }
            target.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(dataCollection, path,
                 rootFolderForType, string.Empty, target.SharepointController, target.DirectoryDocumentPath);
        }
        /// <summary>
        /// Returns an unsaved credit-note process for the client and person. Unlike the other
        /// builders, it is marked changed. The process type is not set here.
        /// </summary>
        public static Process CreateTargetProcessForCustomer(DataCollection dataCollection, Client client, Person person)
        {
            Process result = new Process
            {
                Client = client,
                ProcessVariation = ProcessVariation.CreditNote
            };
            result.SetPerson(person);
            result.IsLoaded = true;
            result.HasChanged = true;
            result.IsStored = false;
            return result;
        }
        /// <summary>
        /// Always sets the process type. The customer is looked up by the source person's hashcode
        /// when a process copy is given, otherwise by the person's own hashcode. If no customer is
        /// found, nothing else changes. Otherwise pre- and post-texts are set, and payment, valuta,
        /// shipping, shipping return, terms and tax are applied only when the customer defines
        /// them. Cost centers are always reset.
        /// </summary>
        public static void SetAuxiliariesForProcess(DataCollection dataCollection, ProcessType processType, ProcessVariation processVariation,
            Process process, Person person, PersonUser agent = null)
        {
            process.ProcessType = processType;
            Customer customer = dataCollection.GetPersonCustomer(person is ProcessPersonCopy ? (person as ProcessPersonCopy).SourceHashcode : person.Hashcode);
            if (customer != null)
            {
                customer.Load(true, false, false, false, false);
                if (customer.PersonVariation == PersonVariation.Company)
                {
                    // Uses the passed person's default addresses and the process's current
                    // variation, not the processVariation argument.
                    PersonDefaultAddress defaultAddress = PersonDefaultAddress.GetForProcess(person.PersonDefaultAddresses, process.ProcessType, process.ProcessVariation);

                    if (defaultAddress != null)
                    {
                        // Rebuilds the process person from its current data plus the default
                        // contact and address, where present.
                        process.SetPerson(PersonSynchronizeController.ComposePerson(process.Person, defaultAddress.Contact != null ? defaultAddress.Contact.Child : null, defaultAddress.Address != null ? defaultAddress.Address.Child : null));
                    }
                }
                Process.SetPretext(dataCollection, process, dataCollection.GetTextBlock(processType, processVariation, ProcessTextBlockType.PreText, process.Client));
                Process.SetPostText(dataCollection, process, dataCollection.GetTextBlock(processType, processVariation, ProcessTextBlockType.PostText, process.Client));



                Payment payment = customer.GetPaymentForProcessType(processType, processVariation);
                if (payment != null)
                {
                    process.SetPayment(payment);
                }
                // Keeps the existing valuta when the customer has none for this type.
                process.Valuta = customer.GetValutaForProcessType(processType, processVariation) ?? process.Valuta;

                Shipping shipping = customer.GetShippingForProcessType(processType, processVariation);
                if (shipping != null)
                {
                    process.SetShipping(shipping);
                }

                Shipping shippingReturn = customer.GetShippingReturnForProcessType(processType, processVariation);
                if (shippingReturn != null)
                {
                    process.SetShippingReturn(shippingReturn);
                }

                Terms terms = customer.GetTermsForProcessType(processType, processVariation);
                if (terms != null)
                {
                    process.SetTerms(terms);
                }

                Tax tax = customer.GetTaxForProcessType(processType, processVariation);
                if (tax != null)
                {
                    process.SetTax(tax);
                }


                process.CostCenter = GetStandardCostCenter(dataCollection, processType, process.SourceWarehouse);
                process.CounterCostCenter = GetStandardCounterCostCenter(dataCollection, processType, process.SourceWarehouse);

                if (agent != null)
                {
                    process.SetAgent(agent);
                    process.SetProjectManager(agent);
                }

                // Currency and exchange factor are filled only when unset. A zero factor becomes
                // 1.
                if (process.Currency == null)
                {
                    process.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
                }

                if (process.CurrencyExchangeFactor == 0)
                {
                    process.CurrencyExchangeFactor = 1;
                }

            }
        }

        /// <summary>
        /// Builds an article position for a credit note with the given text and price. The day
        /// factor is overridden to a fixed 1. Tax and cost centers come from the process. The price
        /// group is set only when the process has a person. The working-day list is assigned as the
        /// same instance, not cloned.
        /// </summary>
        public static Position CreateConfigurableCreditNotePosition(DataCollection dataCollection, Process process,
           string description, decimal price, List<WorkingDay> workingDays)
        {
            Position result = new Position();
            result.HasChanged = true;
            result.IsStored = false;
            result.IsLoaded = true;
            result.PositionType = PositionType.Article;

            if (process != null && process.Person != null)
            {
                result.PriceGroup = process.Person.GetPriceGroupForProcessType(process?.ProcessType, process?.ProcessVariation);
            }
            result.DayFactorOverrideValue = 1M;
            result.DayFactorType = PositionDayFactorType.OverrideDayFactor;
            // The RTF name is escaped from the same description as the plain Name.
            result.FormattedName = Export.ExportFileController.GetRtfUnicodeEscapedString(description, true);
            result.Name = description;
            result.SetTax(process.Tax, false);
            result.CostCenter = process.CostCenter;
            result.CounterCostCenter = process.CounterCostCenter;
            result.SinglePrice = price;
            result.WorkingDays = workingDays;
            return result;
        }

        /// <summary>
        /// Stores the translation as the position name for en-GB and en-US. An entry is created
        /// where missing, and each language is skipped when its static language object is null.
        /// </summary>
        public static void SaveNameTranslationsForAuxiliaryPosition(DataCollection dataCollection, Position position, string translation)
        {
            if (TranslationCollection.ENGB != null)
            {
                PositionText positionTranslation = TranslationController.GetOrAddTranslation<PositionText>(position.Translations, TranslationCollection.ENGB);
                positionTranslation.Name = translation;
            }
            if (TranslationCollection.ENUS != null)
            {
                PositionText positionTranslation = TranslationController.GetOrAddTranslation<PositionText>(position.Translations, TranslationCollection.ENUS);
                positionTranslation.Name = translation;
            }
        }
    }
}
