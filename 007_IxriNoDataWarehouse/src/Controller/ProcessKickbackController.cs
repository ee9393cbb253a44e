/*
 * Computes kickback amounts a process owes to up to two partners and replaces the process's stored
 * kickback results. CalculateKickbackValuesForProcess drops the old results, resets the positions,
 * calls CalculateKickbackValues and builds one result per given partner, which it stores and adds
 * to the data collection. CalculateKickbackValues walks the positions once per given partner,
 * choosing rate and base by article type and writing them onto each position. The partner2 pass
 * reads the KickbackValue the first pass wrote, so the order matters.
 * TransferKickbackPartnerToProcesses only sets a partner on a customer's processes and stores
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;

namespace IxriNo.DataWarehouse.Controller
{
	/// <summary>
	/// Stateless holder of static methods; every value lives on the passed process, positions,
	/// partners and data collection, and the methods write their results back onto those objects.
	/// </summary>
	public class ProcessKickbackController
	{
        /// <summary>
        /// Replaces the kickback results of one process. The ref list holds the process's current
        /// results on entry and the freshly built ones on exit, so the caller must pass the list it
        /// wants updated; a null list is replaced by a new one. Each partner argument that is not
        /// null yields exactly one result, so the list ends with zero, one or two entries.
        /// </summary>
        public static void CalculateKickbackValuesForProcess(DataCollection dataCollection, Models.Storable.Process process, Person partner, Person partner2, ref List<ProcessKickbackProfitShareResult> processKickbackProfitShareResults)
        {
            // A null process leaves everything, including the ref list, untouched.
            if (process != null)
            {
                if (processKickbackProfitShareResults == null)
                {
                    processKickbackProfitShareResults = new List<ProcessKickbackProfitShareResult>();
                }
                // Each old result is flagged deleted and dropped from the collection's result list
                // before any new value exists, so the results passed in are not left beside the
                // new ones.
                foreach (ProcessKickbackProfitShareResult processKickbackProfitShareResult in processKickbackProfitShareResults)
                {
                    // remove from list
                    processKickbackProfitShareResult.IsDeleted = true;
                    dataCollection.ProcessKickbackProfitShareResults.Remove(processKickbackProfitShareResult);
                }
                // The flagged old results go to StoringProcessor while they are still in the list;
                // clearing happens only afterwards, because after Clear there would be nothing
                // left to hand over.
                StoringProcessor.HandleStorable<ProcessKickbackProfitShareResult>(processKickbackProfitShareResults);
                // The same list object is reused for the new results, which is how they reach the
                // caller through the ref parameter.
                processKickbackProfitShareResults.Clear();

                // Every position is reset before any value is computed, also when no partner is
                // given. The partner2 pass in CalculateKickbackValues branches on KickbackValue,
                // so when partner is null that pass sees whatever ResetKickbackProperties leaves
                // there.
                process.Positions.ForEach(p =>
                {
                    p.ResetKickbackProperties();
                });

                // Without any partner no result is built, and the list stays empty, so AddRange
                // below adds nothing.
                if (partner != null || partner2 != null)
                {
                    decimal kickback = 0;
                    decimal kickback2 = 0;
                    decimal kichbackableSum = 0;
                    decimal db1KichbackableSum = 0;

                    // kickback and kickback2 are the partner totals; kichbackableSum and
                    // db1KichbackableSum are the net turnover and margin of the generally
                    // kickbackable positions. Those two sums are only gathered in the first
                    // partner's pass, so with only partner2 given both stay 0.
                    CalculateKickbackValues(process, partner, partner2, out kickback, out kickback2, out kichbackableSum, out db1KichbackableSum);

                    if (partner != null)
                    {
                        ProcessKickbackProfitShareResult processKickbackProfitShareResult = new ProcessKickbackProfitShareResult();

                        // Type 1 marks the result for the first partner; the partner2 result below
                        // uses 2. Both results share Process and the two sums; they differ in
                        // type, Partner and TotalNet.
                        processKickbackProfitShareResult.KickbackProfitshareType = 1;
                        processKickbackProfitShareResult.Process = process;
                        processKickbackProfitShareResult.Partner = partner;
                        processKickbackProfitShareResult.TotalNet = kickback;
                        processKickbackProfitShareResult.TotalKickbackableNet = kichbackableSum;
                        processKickbackProfitShareResult.TotalKickbackableNetContributionMargin = db1KichbackableSum;
                        processKickbackProfitShareResults.Add(processKickbackProfitShareResult);
                    }

                    if (partner2 != null)
                    {
                        ProcessKickbackProfitShareResult processKickbackProfitShareResult2 = new ProcessKickbackProfitShareResult();

                        processKickbackProfitShareResult2.KickbackProfitshareType = 2;
                        processKickbackProfitShareResult2.Process = process;
                        processKickbackProfitShareResult2.Partner = partner2;
                        // kickback2 was computed on what remains of the process net after the
                        // first partner's share wherever that share was not 0, see
                        // CalculateKickback2.
                        processKickbackProfitShareResult2.TotalNet = kickback2;
                        processKickbackProfitShareResult2.TotalKickbackableNet = kichbackableSum;
                        processKickbackProfitShareResult2.TotalKickbackableNetContributionMargin = db1KichbackableSum;
                        processKickbackProfitShareResults.Add(processKickbackProfitShareResult2);
                    }
                }

                // The new results are stored and then added to the collection, mirroring the
                // removal of the old ones above.
                StoringProcessor.HandleStorable<ProcessKickbackProfitShareResult>(processKickbackProfitShareResults);
                dataCollection.ProcessKickbackProfitShareResults.AddRange(processKickbackProfitShareResults);
            }
        }

        /// <summary>
        /// Fills the four out values and writes kickback data onto the positions of process.
        /// Positions with IsGeneralKickbackable false are skipped in both passes and add nothing.
        /// The caller is expected to pass at least one partner; with both null all outputs stay 0
        /// and no position is changed.
        /// </summary>
        public static void CalculateKickbackValues(IxriNo.DataWarehouse.Models.Storable.Process process, Models.Storable.Person partner, IxriNo.DataWarehouse.Models.Storable.Person partner2, out decimal kickback, out decimal kickback2, out decimal kichbackableSum, out decimal db1KichbackableSum)
        {
            // Out parameters must be assigned on every path, including when a partner is null and
            // its pass is skipped.
            kickback = 0;
            kickback2 = 0;
            kichbackableSum = 0;
            db1KichbackableSum = 0;

            // muss einer gesetzt sein, wird geprüft bevor diese Methode aufgerufen wird

            if (partner != null)
            {
                foreach (Models.Storable.Position position in process.Positions)
                {
                    if (position.IsGeneralKickbackable)
                    {
                        decimal positionKickback = 0;
                        // Both sums grow for every generally kickbackable position, whether or not
                        // the partner's settings make it kickbackable. Example: positions with
                        // SubtotalDiscounted 200 and 300 give kichbackableSum 500 even if only one
                        // of them earns a kickback.
                        decimal posSubtotalDiscounted = position.SubtotalDiscounted;
                        kichbackableSum += posSubtotalDiscounted;
                        decimal posDb1 = position.CalculatedMargeTotal;
                        db1KichbackableSum += posDb1;

                        // Only Article and Service positions with a summary use the
                        // per-article-type settings; every other position, including one without a
                        // summary, falls to the Undefined settings in the else branch.
                        if (position.ArticleSummary != null && position.PositionType.In(Models.Enum.PositionType.Article, Models.Enum.PositionType.Service))
                        {
                            Models.Storable.ArticleSummary summary = position.ArticleSummary;
                            // Each branch copies the partner's flag for that article type onto the
                            // position and, only when it is set, computes and records the amount
                            // with that type's rate and base. An ArticleType that matches no
                            // branch leaves IsKickbackable unchanged and positionKickback at 0.
                            if (summary.ArticleType == Models.Enum.ArticleType.Rental)
                            {
                                position.IsKickbackable = partner.RentalArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    // Example: RentalArticleKickbackMarge 5 with turnover base and
                                    // SubtotalDiscounted 200 gives 10.00; with margin base and
                                    // CalculatedMargeTotal 80 it gives 4.00.
                                    positionKickback = CalculateKickbackValue(partner.RentalArticleKickbackMarge, partner.RentalArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = partner.RentalArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = partner.RentalArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Selling)
                            {
                                position.IsKickbackable = partner.SellingArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(partner.SellingArticleKickbackMarge, partner.SellingArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = partner.SellingArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = partner.SellingArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Crew)
                            {
                                position.IsKickbackable = partner.CrewArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(partner.CrewArticleKickbackMarge, partner.CrewArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = partner.CrewArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = partner.CrewArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Transport)
                            {
                                position.IsKickbackable = partner.TransportArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(partner.TransportArticleKickbackMarge, partner.TransportArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = partner.TransportArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = partner.TransportArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Consumable)
                            {
                                position.IsKickbackable = partner.ConsumableArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(partner.ConsumableArticleKickbackMarge, partner.ConsumableArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = partner.ConsumableArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = partner.ConsumableArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Stockless)
                            {
                                position.IsKickbackable = partner.StocklessArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(partner.StocklessArticleKickbackMarge, partner.StocklessArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = partner.StocklessArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = partner.StocklessArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                        }
                        else
                        {
                            // Undefined settings cover positions that are not Article or Service,
                            // or that have no ArticleSummary.
                            position.IsKickbackable = partner.UndefinedArticleIsKickbackable;
                            if (position.IsKickbackable)
                            {
                                positionKickback = CalculateKickbackValue(partner.UndefinedArticleKickbackMarge, partner.UndefinedArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                position.KickbackMarge = partner.UndefinedArticleKickbackMarge;
                                position.KickbackBaseIsTurnover = partner.UndefinedArticleKickbackBaseIsTurnover;
                                position.KickbackValue = positionKickback;
                            }
                        }
                        // positionKickback stays 0 unless a branch set it, so positions that are
                        // not kickbackable add nothing to the total.
                        kickback += positionKickback;
                    }

                }
            }
            // The second partner's share is computed after the first one's; for positions that
            // already gave the first partner an amount it is based on the process net reduced by
            // the first partner's total.
            if (partner2 != null)
            {
                // subTotalDiscounted is the process's precalculated net, not kichbackableSum, so
                // positions that are not generally kickbackable still count in it. Example: 1000
                // with a first-partner total of 50 gives subTotalDiscounted2 950; without a first
                // partner kickback is 0 and both values are equal.
                decimal subTotalDiscounted = process.SubtotalDiscountedPrecalculated;
                decimal subTotalDiscounted2 = subTotalDiscounted - kickback;

                foreach (Models.Storable.Position position in process.Positions)
                {
                    if (position.IsGeneralKickbackable)
                    {
                        decimal positionKickback2 = 0;
                        decimal posSubtotalDiscounted = position.SubtotalDiscounted;
                        // No sums are gathered here; kichbackableSum and db1KichbackableSum come
                        // only from the first pass.
                        decimal posDb1 = position.CalculatedMargeTotal;

                        if (position.ArticleSummary != null && position.PositionType.In(Models.Enum.PositionType.Article, Models.Enum.PositionType.Service))
                        {
                            Models.Storable.ArticleSummary summary = position.ArticleSummary;
                            if (summary.ArticleType == Models.Enum.ArticleType.Rental)
                            {
                                // Same type dispatch as the first pass, but writing the
                                // IsKickbackable2 and Kickback2 properties, so the first partner's
                                // values on the position stay as they are.
                                position.IsKickbackable2 = partner2.RentalArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    // A position with no first-partner amount pays the second
                                    // partner on its full base, as in the first pass; otherwise
                                    // CalculateKickback2 scales the base to the process net left
                                    // after the first partner.
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(partner2.RentalArticleKickbackMarge, partner2.RentalArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(partner2.RentalArticleKickbackMarge, partner2.RentalArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = partner2.RentalArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = partner2.RentalArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Selling)
                            {
                                position.IsKickbackable2 = partner2.SellingArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(partner2.SellingArticleKickbackMarge, partner2.SellingArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(partner2.SellingArticleKickbackMarge, partner2.SellingArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = partner2.SellingArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = partner2.SellingArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Crew)
                            {
                                position.IsKickbackable2 = partner2.CrewArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(partner2.CrewArticleKickbackMarge, partner2.CrewArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(partner2.CrewArticleKickbackMarge, partner2.CrewArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = partner2.CrewArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = partner2.CrewArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Transport)
                            {
                                position.IsKickbackable2 = partner2.TransportArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(partner2.TransportArticleKickbackMarge, partner2.TransportArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(partner2.TransportArticleKickbackMarge, partner2.TransportArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = partner2.TransportArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = partner2.TransportArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Consumable)
                            {
                                position.IsKickbackable2 = partner2.ConsumableArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(partner2.ConsumableArticleKickbackMarge, partner2.ConsumableArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(partner2.ConsumableArticleKickbackMarge, partner2.ConsumableArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = partner2.ConsumableArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = partner2.ConsumableArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Stockless)
                            {
                                position.IsKickbackable2 = partner2.StocklessArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(partner2.StocklessArticleKickbackMarge, partner2.StocklessArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(partner2.StocklessArticleKickbackMarge, partner2.StocklessArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = partner2.StocklessArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = partner2.StocklessArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                        }
                        else
                        {
                            // As in the first pass, positions outside Article and Service or
                            // without a summary use the Undefined settings.
                            position.IsKickbackable2 = partner2.UndefinedArticleIsKickbackable;
                            if (position.IsKickbackable2)
                            {
                                if (position.KickbackValue == 0)
                                {
                                    positionKickback2 = CalculateKickbackValue(partner2.UndefinedArticleKickbackMarge, partner2.UndefinedArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                }
                                else
                                {
                                    positionKickback2 = CalculateKickback2(partner2.UndefinedArticleKickbackMarge, partner2.UndefinedArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                }

                                position.Kickback2Marge = partner2.UndefinedArticleKickbackMarge;
                                position.Kickback2BaseIsTurnover = partner2.UndefinedArticleKickbackBaseIsTurnover;
                                position.Kickback2Value = positionKickback2;
                            }
                        }
                        // Accumulates the second partner's total; adds 0 for positions whose
                        // Kickback2 flag is off or whose type matches no branch.
                        kickback2 += positionKickback2;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the second partner's amount for a position that already paid the first partner.
        /// relation is the position's share of the process net, by turnover or by margin, and that
        /// share of the reduced process net is the base for the rate. Example: process 1000, 950
        /// after the first kickback, turnover 200 gives relation 0.2, base 190 and, at rate 5,
        /// 9.50; margin base with db1 80 gives 0.08, 76 and 3.80.
        /// </summary>
        private static decimal CalculateKickback2(decimal kickbackMarge, bool kickbackBaseIsTurnover, decimal processSubtotalDiscounted, decimal processSubtotalDiscountedAfterKickback, decimal turnover, decimal db1)
        {
            decimal relation = 0;

            // A process net of 0 or less leaves relation at 0, which avoids dividing by zero and
            // makes the result 0.
            if (processSubtotalDiscounted > 0)
            {
                relation = kickbackBaseIsTurnover ? turnover / processSubtotalDiscounted : db1 / processSubtotalDiscounted;
            }

            decimal discounted = processSubtotalDiscountedAfterKickback * relation;

            // kickbackMarge is a percent, hence the factor 0.01; the amount is rounded to two
            // decimals with Math.Round's default midpoint rule, which rounds to even.
            return Math.Round(0.01m * kickbackMarge * discounted, 2);
        }
        /// <summary>
        /// Plain percent of a position's base: turnover when kickbackBaseIsTurnover is true,
        /// otherwise db1, rounded to two decimals. Example: rate 3 on turnover 150 gives 4.50.
        /// </summary>
        private static decimal CalculateKickbackValue(decimal kickbackMarge, bool kickbackBaseIsTurnover, decimal turnover, decimal db1)
        {
            decimal marge1 = 0.01m * kickbackMarge;
            return Math.Round(kickbackBaseIsTurnover ? marge1 * turnover : marge1 * db1, 2);
        }

        /// <summary>
        /// Assigns kickbackPartner as the first or second receiver on the customer's processes of
        /// the Confirmation and Invoice variations, then stores them. Only the receiver fields are
        /// changed; kickback results and position values are not recalculated here.
        /// </summary>
        public static void TransferKickbackPartnerToProcesses(DataCollection dataCollection, Person customer, Person kickbackPartner, bool isFirstKickbackPartner)
		{
			// Alle Vorgänge bearbeiten
			List<Models.Storable.Process> processes = Filter.ProcessSqlFilter
				.FilterNamed(dataCollection,
							 null,
							 false,
							 true,
							 false,
							 false,
							 null,
							 customer,
							 null,
							 new List<Models.Enum.ProcessVariation>() { Models.Enum.ProcessVariation.Confirmation, Models.Enum.ProcessVariation.Invoice });
			// Every process returned by the filter is changed; isFirstKickbackPartner picks which
			// of the two receiver fields is overwritten, and the other keeps its value.
			foreach (Models.Storable.Process process in processes)
			{
				if (isFirstKickbackPartner)
				{
					process.KickbackReceiver = kickbackPartner;
				}
				else
				{
					process.KickbackReceiver2 = kickbackPartner;
				}
			}
			// All changed processes go to the store in one call after the loop, rather than one
			// call per process.
			StoringProcessor.HandleStorable(processes);
		}
	}
}
