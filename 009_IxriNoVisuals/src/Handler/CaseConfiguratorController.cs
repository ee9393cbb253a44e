/*
 * Computes case and tent geometry and, for each configurator position, evaluates a text amount
 * formula with NCalc. The formula can use the configuration's dimensions, numeric property values
 * and the calculated amounts of the configuration's positions. Weight, setup time, price and
 * purchase totals are then derived from that amount. Article summaries can be turned into
 * configurator positions, and a selling or rental process can be created whose main position is
 * priced from the configuration totals. ReCalculateValues fixes the order: later steps read fields
 * that earlier steps write on the same position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using NCalc;

namespace IxriNo.Visuals.Handler
{
    class CaseConfiguratorController
    {
        /// <summary>
        /// Surface area of a closed rectangular box as 2·(w·h + w·d + h·d). For example, width 1,
        /// depth 2 and height 3 give 3 + 2 + 6 = 11, so the area is 22.
        /// </summary>
        public static decimal CalculateArea(decimal width, decimal depth, decimal height)
        {
            var widthByHeight = width * height;
            var widthByDepth = width * depth;
            var heightByDepth = height * depth;
            return 2 * (widthByHeight + widthByDepth + heightByDepth);
        }

        /// <summary>
        /// Only the floor footprint counts for a tent, and height is ignored. For example, 4 by 6
        /// gives 24.
        /// </summary>
        public static decimal CalculateAreaForTent(decimal width, decimal depth, decimal height)
        {
            return width * depth;
        }

        /// <summary>
        /// Perimeter of the width-by-height face. For example, width 2 and height 3 give 10.
        /// </summary>
        public static decimal CalculateCircumference1(decimal width, decimal height)
        {
            return 2 * (width + height);
        }

        /// <summary>
        /// Perimeter of the width-by-depth footprint. This is the same arithmetic as
        /// CalculateCircumference1, applied to depth instead of height.
        /// </summary>
        public static decimal CalculateCircumference2(decimal width, decimal depth)
        {
            return 2 * (width + depth);
        }

        /// <summary>
        /// Per position, the amount is computed first because weight, setup time and prices all
        /// multiply PositionAmountCalculated. Container children run before CalculateSetupTime
        /// because they overwrite ArticleSetupTime1/2 and ArticlePurchasePrice.
        /// CalculatePositionPriceTotal must come after both CalculatePriceSetupTime and
        /// CalculateArticlePriceTotal, whose results it adds.
        /// </summary>
        public static void ReCalculateValues(CaseConfiguratorConfiguration caseConfiguratorConfiguration, List<CaseConfiguratorPosition> caseConfiguratorPositions, List<PropertyValue> propertyValues)
        {
            foreach (var position in caseConfiguratorPositions)
            {
                CalculateSetPositionAmount(caseConfiguratorConfiguration, position, propertyValues);

                CalculateWeight(caseConfiguratorConfiguration, position);

                CalculateChildrenValues(caseConfiguratorConfiguration, position, propertyValues);

                CalculateSetupTime(caseConfiguratorConfiguration, position);

                CalculatePriceSetupTime(caseConfiguratorConfiguration, position);

                CalculateArticlePriceTotal(caseConfiguratorConfiguration, position);

                CalculatePositionPriceTotal(caseConfiguratorConfiguration, position);

                // Uses ArticlePurchasePrice after CalculateChildrenValues may have replaced it
                // with the summed child purchase cost. The position total then adds the setup-time
                // price computed above.
                position.ArticlePurchasePriceTotal = position.ArticlePurchasePrice * position.PositionAmountCalculated;
                position.PositionPurchasePriceTotal = position.ArticlePurchasePriceTotal + position.ArticlePriceSetupTimeTotal;
            }
        }

        /// <summary>
        /// Only runs for articles with container children. Otherwise the position keeps the setup
        /// times and purchase price copied from the article summary. Each child's formula is
        /// evaluated with the same parameters as a position formula, and the result is written back
        /// to child.Quantity. SetupTime1 is summed once per child, while SetupTime2 and purchase
        /// price scale with quantity. For example, children with SetupTime1 5 and 3, and one with
        /// SetupTime2 2 at quantity 4, give setupTime1 8 and contribute 8 to setupTime2.
        /// </summary>
        private static void CalculateChildrenValues(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position, List<PropertyValue> propertyValues)
        {
            if (position.ArticleSummary.HasContainerArticleChildren)
            {
                var containerArticleChildren = position.ArticleSummary.ContainerArticleChildren.ToList();

                decimal setupTime1 = 0;
                decimal setupTime2 = 0;
                decimal purchasePrice = 0;

                foreach (ContainerArticleChild child in containerArticleChildren)
                {
                    // A child without a formula counts as one unit.
                    var formula = "1";

                    if (child.AmountFormula != null)
                    {
                        formula = child.AmountFormula.ToUpper();
                    }
                    // The replaced formula and error text are discarded here. A child whose
                    // formula fails gets quantity 0 and adds nothing to setupTime2 or purchase
                    // price.
                    child.Quantity = CalculatePositionAmount(caseConfiguratorConfiguration, formula, propertyValues, out var replacedFormula, out var error);
                    setupTime1 += child.SetupTime1;
                    setupTime2 += child.SetupTime2 * child.Quantity;
                    purchasePrice = purchasePrice + (child.ChildSummary.AveragePurchasingPriceNormalized * child.Quantity);
                }

                position.ArticleSetupTime1 = setupTime1;
                position.ArticleSetupTime2 = setupTime2;
                position.ArticlePurchasePrice = purchasePrice;
            }
        }

        /// <summary>
        /// The replaced-formula and error fields are cleared first so values from an earlier run do
        /// not remain. A null formula is replaced with "1" on the position itself, so it stays "1"
        /// afterwards. If anything throws, the amount stays 0.
        /// </summary>
        public static void CalculateSetPositionAmount(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position, List<PropertyValue> propertyValues)
        {
            decimal positionAmount = 0;
            position.PositionAmountFormulaReplaced = "";
            position.PositionAmountFormulaError = "";

            try
            {
                if (position.PositionAmountFormula == null)
                {
                    position.PositionAmountFormula = "1";
                }

                var formula = position.PositionAmountFormula.ToUpper();

                positionAmount = CalculatePositionAmount(caseConfiguratorConfiguration, formula, propertyValues, out var replacedFormula, out var error);
                position.PositionAmountFormulaReplaced = replacedFormula;
                position.PositionAmountFormulaError = error;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            position.PositionAmountCalculated = positionAmount;
        }


        /// <summary>
        /// Normalizes the formula text, binds all parameters and evaluates it. Any failure (parse
        /// error, unknown name, duplicate parameter, unconvertible result) is caught: the exception
        /// message goes to error and 0 is returned. formulaReplaced always holds the normalized
        /// text that was handed to NCalc, or its state at the point of failure.
        /// </summary>
        public static decimal CalculatePositionAmount(CaseConfiguratorConfiguration caseConfiguratorConfiguration, string formula, List<PropertyValue> propertyValues, out string formulaReplaced, out string error)
        {
            decimal positionAmount = 0;
            formulaReplaced = "";
            error = "";
            try
            {
                formulaReplaced = formula;
                formulaReplaced = formulaReplaced.ToUpper();
                // Strips a leading '=' and trailing ';', the "MATH." prefix and "(INT)" casts so
                // that these forms still parse as plain expressions.
                formulaReplaced = formulaReplaced.TrimStart('=');
                formulaReplaced = formulaReplaced.TrimEnd(';');
                formulaReplaced = formulaReplaced.Replace("MATH.", "");
                formulaReplaced = formulaReplaced.Replace("(INT)", "");

                // The longer names are replaced before RUNDEN because RUNDEN is contained in
                // ABRUNDEN and AUFRUNDEN. Replacing it first would leave "AB" or "AUF" in front of
                // Round. string.Replace is case-sensitive, so the mixed-case Floor, Ceiling and
                // Round produced here are not matched again.
                formulaReplaced = formulaReplaced.Replace("ABRUNDEN", "Floor");
                formulaReplaced = formulaReplaced.Replace("FLOOR", "Floor");
                formulaReplaced = formulaReplaced.Replace("AUFRUNDEN", "Ceiling");
                formulaReplaced = formulaReplaced.Replace("CEILING", "Ceiling");
                formulaReplaced = formulaReplaced.Replace("RUNDEN", "Round");
                formulaReplaced = formulaReplaced.Replace("ROUND", "Round");

                // An empty or whitespace-stripped-to-nothing formula evaluates to 0 rather than
                // failing to parse.
                if (string.IsNullOrEmpty(formulaReplaced))
                {
                    formulaReplaced = "0";
                }

                // Each double-quoted span is replaced by its content with all characters other
                // than ASCII letters and digits removed. For example, "\"AB C-1\"" becomes ABC1.
                // This is the same cleaning applied to article names below, so a quoted article
                // name turns into a parameter identifier.
                const string pattern1 = "\"([^\"]*)\"";

                formulaReplaced = Regex.Replace(formulaReplaced,
                    pattern1,
                    match => Regex.Replace(match.Groups[1].Value.Replace(" ", ""), "[^a-zA-Z0-9]+", "") ?? "");

                Expression expression = new Expression(formulaReplaced);

                if (propertyValues != null)
                {
                    foreach (var propertyValue in propertyValues)
                    {
                        if (propertyValue != null && propertyValue.Property != null)
                        {


                            // Empty property values are set to 0 on the passed PropertyValue
                            // objects themselves, not on a copy. Only decimal and integer
                            // properties are bound, under their upper-cased display name.
                            if (propertyValue.Value == null || propertyValue.Value.ToString() == "")
                            {
                                propertyValue.Value = 0;
                            }

                            if (propertyValue.Property.IsDecimal || propertyValue.Property.IsInteger)
                            {
                                expression.Parameters.Add(propertyValue.Property.DisplayName.ToUpper(), Convert.ToDouble(propertyValue.Value));
                            }
                        }
                    }
                }

                // These fixed names are added after the properties. If a property's upper-cased
                // display name equals one of them, Parameters.Add throws on the duplicate key, and
                // the whole formula yields 0 with that error. Depth is bound under three names and
                // Width under two.
                expression.Parameters.Add("ZELTLAENGE", Convert.ToDouble(caseConfiguratorConfiguration.Depth));
                expression.Parameters.Add("ZELTBREITE", Convert.ToDouble(caseConfiguratorConfiguration.Width));

                expression.Parameters.Add("SB", Convert.ToDouble(caseConfiguratorConfiguration.SideWidth));
                expression.Parameters.Add("B", Convert.ToDouble(caseConfiguratorConfiguration.Width));
                expression.Parameters.Add("H", Convert.ToDouble(caseConfiguratorConfiguration.Height));
                expression.Parameters.Add("T", Convert.ToDouble(caseConfiguratorConfiguration.Depth));
                expression.Parameters.Add("L", Convert.ToDouble(caseConfiguratorConfiguration.Depth));
                expression.Parameters.Add("F", Convert.ToDouble(caseConfiguratorConfiguration.Area));
                expression.Parameters.Add("U1", Convert.ToDouble(caseConfiguratorConfiguration.Circumference1));
                expression.Parameters.Add("U2", Convert.ToDouble(caseConfiguratorConfiguration.Circumference2));
                expression.Parameters.Add("RX", Convert.ToDouble(caseConfiguratorConfiguration.SubstructureGridDimensionX));
                expression.Parameters.Add("RY", Convert.ToDouble(caseConfiguratorConfiguration.SubstructureGridDimensionY));
                expression.Parameters.Add("R", Convert.ToDouble(caseConfiguratorConfiguration.GridDimension));

                // Every position of the configuration is exposed as POS plus its order number and
                // under its cleaned article name. The ContainsKey checks mean the first position
                // with a given order or name wins. A name already taken by a property or dimension
                // keeps that earlier value. Values are the current PositionAmountCalculated, so a
                // position not yet recalculated in this pass contributes its previous amount.
                foreach (var position in caseConfiguratorConfiguration.CaseConfiguratorPositions)
                {
                    if (!expression.Parameters.ContainsKey("POS" + position.PositionOrder))
                    {
                        expression.Parameters.Add("POS" + position.PositionOrder, Convert.ToDouble(position.PositionAmountCalculated));
                    }

                    // The name is upper-cased, cut at the first '/', trimmed and stripped of
                    // non-alphanumerics. For example, "Panel 2/4" gives PANEL2. Split always
                    // returns at least one element, but a null name throws here and fails the
                    // evaluation.
                    var articleName = position.ArticleArticleName.ToUpper().Split('/').FirstOrDefault().Trim();
                    articleName = Regex.Replace(articleName, "[^a-zA-Z0-9]+", "");

                    if (!expression.Parameters.ContainsKey(articleName))
                    {
                        expression.Parameters.Add(articleName, Convert.ToDouble(position.PositionAmountCalculated));
                    }
                }

                // Evaluate returns an object, so it is converted to decimal. A result that cannot
                // be converted throws and is reported through error.
                positionAmount = Convert.ToDecimal(expression.Evaluate());
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return positionAmount;
        }

        /// <summary>
        /// Weight is amount times single weight. For example, 3 units of 2.5 give 7.5. Like the
        /// other calculators below, an exception such as decimal overflow is logged and the field
        /// is set to 0.
        /// </summary>
        public static void CalculateWeight(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position)
        {
            decimal articleWeightTotal = 0;

            try
            {
                var positionAmount = position.PositionAmountCalculated;
                var weightSingle = position.ArticleWeightSingle;
                articleWeightTotal = positionAmount * weightSingle;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            position.ArticleWeightTotal = articleWeightTotal;
        }

        /// <summary>
        /// SetupTime1 is a fixed time counted once, and SetupTime2 is counted per unit. For
        /// example, 10 + 4·2 = 18. For container articles, SetupTime2 already includes child
        /// quantities and is multiplied again by the position amount.
        /// </summary>
        public static void CalculateSetupTime(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position)
        {
            decimal articleSetupTimeTotal = 0;

            try
            {
                var articleAmountCalculated = position.PositionAmountCalculated;
                var articleSetupTime1 = position.ArticleSetupTime1;
                var articleSetupTime2 = position.ArticleSetupTime2;

                articleSetupTimeTotal = articleSetupTime1 + (articleAmountCalculated * articleSetupTime2);
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            position.ArticleSetupTimeTotal = articleSetupTimeTotal;
        }

        /// <summary>
        /// Reads ArticleSetupTimeTotal, so CalculateSetupTime must run first, otherwise the
        /// previous total is priced.
        /// </summary>
        public static void CalculatePriceSetupTime(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position)
        {
            decimal articlePriceSetupTimeTotal = 0;

            try
            {
                var articleSetupTimeTotal = position.ArticleSetupTimeTotal;
                var articleSetupTimePrice = position.ArticlePriceSetupTimeSingle;

                articlePriceSetupTimeTotal = articleSetupTimeTotal * articleSetupTimePrice;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            position.ArticlePriceSetupTimeTotal = articlePriceSetupTimeTotal;
        }

        /// <summary>
        /// Sums the two totals written by CalculatePriceSetupTime and CalculateArticlePriceTotal,
        /// so both must have run first.
        /// </summary>
        public static void CalculatePositionPriceTotal(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position)
        {
            decimal positionPriceTotal = 0;

            try
            {
                var articlePriceSetupTimeTotal = position.ArticlePriceSetupTimeTotal;
                var articlePriceTotal = position.ArticlePriceTotal;

                positionPriceTotal = articlePriceSetupTimeTotal + articlePriceTotal;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            position.PositionPriceTotal = positionPriceTotal;
        }

        /// <summary>
        /// Selling price total is amount times single price. For example, 5 units at 12 give 60.
        /// </summary>
        public static void CalculateArticlePriceTotal(CaseConfiguratorConfiguration caseConfiguratorConfiguration, CaseConfiguratorPosition position)
        {
            decimal articlePriceTotal = 0;

            try
            {
                var articleAmountCalculated = position.PositionAmountCalculated;
                var articlePriceSingle = position.ArticlePriceSingle;

                articlePriceTotal = articleAmountCalculated * articlePriceSingle;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            position.ArticlePriceTotal = articlePriceTotal;
        }

        /// <summary>
        /// Copies the article's master data and amount formula onto a new position. Calculated
        /// amounts and totals are not set here, so ReCalculateValues must run before they are
        /// meaningful.
        /// </summary>
        public static CaseConfiguratorPosition ConvertArticleSummaryToCaseConfigurationPosition(ArticleSummary articleSummary)
        {
            CaseConfiguratorPosition position = new CaseConfiguratorPosition
            {
                ArticleSummary = articleSummary,
                ArticleUnit = articleSummary.Unit?.ShortName,
                ArticleArticleNumer = articleSummary.Barcode,
                ArticleArticleName = articleSummary.Name,
                ArticleWeightSingle = articleSummary.Weight,
                ArticlePriceSetupTimeSingle = articleSummary.SetupTimePrice,
                ArticleSetupTime1 = articleSummary.SetupTime1,
                ArticleSetupTime2 = articleSummary.SetupTime2,
                ArticlePurchasePrice = articleSummary.AveragePurchasingPriceNormalized,
                ArticlePriceSingle = articleSummary.Price1GeneralPrice,
                ArticleInfo = articleSummary.Info,
                PositionAmountFormula = articleSummary.AmountFormula
            };

            return position;
        }

        /// <summary>
        /// A tent becomes a rental process with the given working days, and anything else becomes a
        /// selling process. Person, auxiliaries and working days are set before CreatePositions
        /// because it reads them from the process. The display index is computed once all positions
        /// are added, and the process is then added to the collection and stored.
        /// </summary>
        public static Process CreateProcess(DataCollection dataCollection, CaseConfiguratorConfiguration ccc, ProcessVariation variation, Person customer, ArticleSummary articleSummary, decimal amount, bool isTent, List<WorkingDay> workingDays)
        {
            ProcessType processType = ProcessType.SellingProcess;

            if (isTent)
            {
                processType = ProcessType.RentalProcess;
            }

            Process newProcess = ProcessController.CreateDefaultProcess(dataCollection, processType, variation, null, null, true);
            newProcess.SetPerson(customer);
            ProcessController.SetAuxiliariesForProcess(dataCollection, newProcess.ProcessType, newProcess.ProcessVariation, newProcess, customer, null);

            if(isTent){
                newProcess.WorkingDays = workingDays;
            }

            newProcess.EventName = articleSummary.Name;

            List<Position> positions = CreatePositions(dataCollection, ccc, newProcess, articleSummary, amount, isTent);
            newProcess.Positions.AddRange(positions);

            Position.CalculatePositionDisplayIndex(dataCollection.Configuration, newProcess.Positions, null);

            dataCollection.Processes.Add(newProcess);
            StoringProcessor.HandleStorable(newProcess);

            return newProcess;
        }

        /// <summary>
        /// Builds positions for the single article without components, numbers them from 1, and
        /// applies the customer's target margin and sale discount when the configurator setting is
        /// on. The position created for articleSummary is expected to be in the list and becomes
        /// the main position.
        /// </summary>
        public static List<Position> CreatePositions(DataCollection dataCollection, CaseConfiguratorConfiguration ccc, Process process, ArticleSummary articleSummary, decimal amount, bool isTent)
        {
            List<Position> positions = ProcessController.CreatePositions(dataCollection,
                processType: process.ProcessType,
                workingDays: process.WorkingDays,
                dayFactorType: process.DayFactorType,
                overwrittenDayFactor: process.OverwrittenDayFactor,
                tax: process.Tax,
                priceGroup: process.Person?.PriceGroup,
                pricePresentation: PricePresentation.GetPricePresentation(dataCollection.Configuration, process.IsGrossPrice),
                date: process.Date,
                person: process.Person,
                client: process.Client,
                currency: process.Currency,
                currencyExchangeFactor: process.CurrencyExchangeFactor,
                discounts: process.Person?.Discounts,
                selectedSummaries: new List<ArticleSummary>() { articleSummary },
                plannedInstallationDate: null,
                costCenter: process.CostCenter,
                counterCostCenter: process.CounterCostCenter,
                sourceWarehouse: process.SourceWarehouse,
                positionSubGroup: null,
                defaultDiscountForFlatRates: process.DefaultDiscountForFlatRates,
                billingType: process.BillingType,
                isReference: false,
                considerComponents: false,
                processRentalScale: dataCollection.GetRentalScale(process.Person?.RentalScaleHashcode)
            );

            int index = 0;
            foreach (var position in positions)
            {
                index += 1;
                position.Pos = index;

                if (process.Person != null && dataCollection.IxriNoSettings.CaseConfigurator)
                {
                    position.UseTargetMargin = true;
                    position.TargetMargin = process.Person.TargetMargin;
                    position.Discount = process.Person.DiscountSaleMaterial;
                }
            }
            
            var position1 = positions.FirstOrDefault(p => p.ArticleSummary == articleSummary);
            // The main position is numbered 0. Its comment lists width, depth and height with
            // three decimals in the current culture's number format.
            position1.Pos = 0;
            position1.Comment = $"B: {ccc.Width:N3} m   T: {ccc.Depth:N3} m   H: {ccc.Height:N3} m";


            // Tents keep the article's general price. Otherwise the configuration's total selling
            // price before discount is used, and total setup time goes into Comment2 as a whole
            // number.
            if (isTent)
            {
                position1.SinglePrice = articleSummary.Price1GeneralPrice;
            }
            else
            {
                position1.Comment2 = $"{ccc.TotalSetupTime:N0}";
                position1.SinglePrice = ccc.TotalSellingPriceBeforeDiscount;
            }

            position1.PurchasingPriceNormalized = ccc.TotalPurchasingPrice;
            position1.PurchaseQuantityEqualsSalesQuantity = true;

            position1.ChargedAmount = amount;

            // Runs after the main position's charged amount is set and is given the whole position
            // list.
            ArticleController.ChangeContainerChildrenAmount(dataCollection, position1, positions);

            return positions;
        }
    }
}
