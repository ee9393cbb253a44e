using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;

namespace IxriNo.DataWarehouse.Controller
{
	public class ProcessKickbackController
	{
        /// <summary>
        /// Recalculates the commission shares for one process and replaces any results stored for
        /// it earlier. The list is passed by ref, so the caller gets back the list that now holds
        /// the new results, or a new list if it passed null. Nothing happens when the process is
        /// null.
        /// </summary>
        public static void CalculateKickbackValuesForProcess(DataCollection dataCollection, Models.Storable.Process process, Person partner, Person partner2, ref List<ProcessKickbackProfitShareResult> processKickbackProfitShareResults)
        {
            if (process != null)
            {
                if (processKickbackProfitShareResults == null)
                {
                    processKickbackProfitShareResults = new List<ProcessKickbackProfitShareResult>();
                }
                // Old results are flagged as deleted and dropped from the shared collection before
                // being handed to the storing processor. That call persists the deletion, so it
                // must run before the list is cleared and reused for the new results.
                foreach (ProcessKickbackProfitShareResult processKickbackProfitShareResult in processKickbackProfitShareResults)
                {
                    // remove from list
                    processKickbackProfitShareResult.IsDeleted = true;
                    dataCollection.ProcessKickbackProfitShareResults.Remove(processKickbackProfitShareResult);
                }
                StoringProcessor.HandleStorable<ProcessKickbackProfitShareResult>(processKickbackProfitShareResults);
                // The same list object is reused for the new results, so it must be empty before
                // any are added.
                processKickbackProfitShareResults.Clear();

                // Clears the commission fields on every position first. Without this, values from
                // an earlier run would remain on positions that no longer qualify, or when both
                // partners have been removed.
                process.Positions.ForEach(p =>
                {
                    p.ResetKickbackProperties();
                });

                // With no partner, only the cleanup above takes effect and no new results are
                // stored.
                if (partner != null || partner2 != null)
                {
                    decimal kickback = 0;
                    decimal kickback2 = 0;
                    decimal kichbackableSum = 0;
                    decimal db1KichbackableSum = 0;

                    CalculateKickbackValues(process, partner, partner2, out kickback, out kickback2, out kichbackableSum, out db1KichbackableSum);

                    if (partner != null)
                    {
                        ProcessKickbackProfitShareResult processKickbackProfitShareResult = new ProcessKickbackProfitShareResult();

                        // Type 1 marks the result of the first partner and type 2 the second. Both
                        // results carry the same commissionable turnover and margin totals.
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
                        processKickbackProfitShareResult2.TotalNet = kickback2;
                        // These totals are summed only in the first partner's loop, so they stay
                        // zero when there is no first partner.
                        processKickbackProfitShareResult2.TotalKickbackableNet = kichbackableSum;
                        processKickbackProfitShareResult2.TotalKickbackableNetContributionMargin = db1KichbackableSum;
                        processKickbackProfitShareResults.Add(processKickbackProfitShareResult2);
                    }
                }

                // The new results are stored before they are added to the shared collection.
                StoringProcessor.HandleStorable<ProcessKickbackProfitShareResult>(processKickbackProfitShareResults);
                dataCollection.ProcessKickbackProfitShareResults.AddRange(processKickbackProfitShareResults);
            }
        }

        /// <summary>
        /// Computes the per-position commission of the first partner, then of the second, and
        /// writes both onto each position. The second pass reads each position's KickbackValue and
        /// the first total, so the order of the two loops must not change. Only positions with
        /// IsGeneralKickbackable take part. The rule is chosen by the article type of the
        /// position's summary. Positions without a summary, or that are neither Article nor
        /// Service, use the Undefined rule.
        /// </summary>
        public static void CalculateKickbackValues(IxriNo.DataWarehouse.Models.Storable.Process process, Models.Storable.Person einseinseinseins, IxriNo.DataWarehouse.Models.Storable.Person zweizweizweizweizwei, out decimal kickback, out decimal kickback2, out decimal kichbackableSum, out decimal db1KichbackableSum)
        {
            kickback = 0;
            kickback2 = 0;
            kichbackableSum = 0;
            db1KichbackableSum = 0;

            // muss einer gesetzt sein, wird geprüft bevor diese Methode aufgerufen wird

            if (einseinseinseins != null)
            {
                foreach (Models.Storable.Position position in process.Positions)
                {
                    if (position.IsGeneralKickbackable)
                    {
                        decimal positionKickback = 0;
                        decimal posSubtotalDiscounted = position.SubtotalDiscounted;
                        // The discounted subtotal and the margin are added up for every generally
                        // commissionable position, even when its own article type turns out not to
                        // be commissionable.
                        kichbackableSum += posSubtotalDiscounted;
                        decimal posDb1 = position.CalculatedMargeTotal;
                        db1KichbackableSum += posDb1;

                        if (position.ArticleSummary != null && position.PositionType.In(Models.Enum.PositionType.Article, Models.Enum.PositionType.Service))
                        {
                            Models.Storable.ArticleSummary summary = position.ArticleSummary;
                            if (summary.ArticleType == Models.Enum.ArticleType.Rental)
                            {
                                // An article type not handled below leaves IsKickbackable and the
                                // commission fields as the reset left them, and adds zero.
                                position.IsKickbackable = einseinseinseins.RentalArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(einseinseinseins.RentalArticleKickbackMarge, einseinseinseins.RentalArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = einseinseinseins.RentalArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = einseinseinseins.RentalArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Selling)
                            {
                                position.IsKickbackable = einseinseinseins.SellingArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(einseinseinseins.SellingArticleKickbackMarge, einseinseinseins.SellingArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = einseinseinseins.SellingArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = einseinseinseins.SellingArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Crew)
                            {
                                position.IsKickbackable = einseinseinseins.CrewArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(einseinseinseins.CrewArticleKickbackMarge, einseinseinseins.CrewArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = einseinseinseins.CrewArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = einseinseinseins.CrewArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Transport)
                            {
                                position.IsKickbackable = einseinseinseins.TransportArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(einseinseinseins.TransportArticleKickbackMarge, einseinseinseins.TransportArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = einseinseinseins.TransportArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = einseinseinseins.TransportArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Consumable)
                            {
                                position.IsKickbackable = einseinseinseins.ConsumableArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(einseinseinseins.ConsumableArticleKickbackMarge, einseinseinseins.ConsumableArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = einseinseinseins.ConsumableArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = einseinseinseins.ConsumableArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Stockless)
                            {
                                position.IsKickbackable = einseinseinseins.StocklessArticleIsKickbackable;
                                if (position.IsKickbackable)
                                {
                                    positionKickback = CalculateKickbackValue(einseinseinseins.StocklessArticleKickbackMarge, einseinseinseins.StocklessArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    position.KickbackMarge = einseinseinseins.StocklessArticleKickbackMarge;
                                    position.KickbackBaseIsTurnover = einseinseinseins.StocklessArticleKickbackBaseIsTurnover;
                                    position.KickbackValue = positionKickback;
                                }
                            }
                        }
                        else
                        {
                            position.IsKickbackable = einseinseinseins.UndefinedArticleIsKickbackable;
                            if (position.IsKickbackable)
                            {
                                positionKickback = CalculateKickbackValue(einseinseinseins.UndefinedArticleKickbackMarge, einseinseinseins.UndefinedArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                position.KickbackMarge = einseinseinseins.UndefinedArticleKickbackMarge;
                                position.KickbackBaseIsTurnover = einseinseinseins.UndefinedArticleKickbackBaseIsTurnover;
                                position.KickbackValue = positionKickback;
                            }
                        }
                        kickback += positionKickback;
                    }

                }
            }
            if (zweizweizweizweizwei != null)
            {
                // The second partner is paid from what remains after the first commission.
                // Example: process subtotal 1000 and first commission 50 leave 950 to share out.
                // When there is no first partner, the first total is 0 and both figures are equal.
                decimal subTotalDiscounted = process.SubtotalDiscountedPrecalculated;
                decimal subTotalDiscounted2 = subTotalDiscounted - kickback;

                foreach (Models.Storable.Position position in process.Positions)
                {
                    if (position.IsGeneralKickbackable)
                    {
                        decimal positionKickback2 = 0;
                        decimal posSubtotalDiscounted = position.SubtotalDiscounted;
                        decimal posDb1 = position.CalculatedMargeTotal;

                        if (position.ArticleSummary != null && position.PositionType.In(Models.Enum.PositionType.Article, Models.Enum.PositionType.Service))
                        {
                            Models.Storable.ArticleSummary summary = position.ArticleSummary;
                            if (summary.ArticleType == Models.Enum.ArticleType.Rental)
                            {
                                position.IsKickbackable2 = zweizweizweizweizwei.RentalArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    // A position that earned no first commission gets the plain
                                    // rate on its own turnover or margin. Only positions that
                                    // already carry a first commission get a share of the reduced
                                    // process subtotal.
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.RentalArticleKickbackMarge, zweizweizweizweizwei.RentalArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(zweizweizweizweizwei.RentalArticleKickbackMarge, zweizweizweizweizwei.RentalArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = zweizweizweizweizwei.RentalArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = zweizweizweizweizwei.RentalArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Selling)
                            {
                                position.IsKickbackable2 = zweizweizweizweizwei.SellingArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.SellingArticleKickbackMarge, zweizweizweizweizwei.SellingArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(zweizweizweizweizwei.SellingArticleKickbackMarge, zweizweizweizweizwei.SellingArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = zweizweizweizweizwei.SellingArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = zweizweizweizweizwei.SellingArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Crew)
                            {
                                position.IsKickbackable2 = zweizweizweizweizwei.CrewArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.CrewArticleKickbackMarge, zweizweizweizweizwei.CrewArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(zweizweizweizweizwei.CrewArticleKickbackMarge, zweizweizweizweizwei.CrewArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = zweizweizweizweizwei.CrewArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = zweizweizweizweizwei.CrewArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Transport)
                            {
                                position.IsKickbackable2 = zweizweizweizweizwei.TransportArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.TransportArticleKickbackMarge, zweizweizweizweizwei.TransportArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(zweizweizweizweizwei.TransportArticleKickbackMarge, zweizweizweizweizwei.TransportArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = zweizweizweizweizwei.TransportArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = zweizweizweizweizwei.TransportArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Consumable)
                            {
                                position.IsKickbackable2 = zweizweizweizweizwei.ConsumableArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.ConsumableArticleKickbackMarge, zweizweizweizweizwei.ConsumableArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(zweizweizweizweizwei.ConsumableArticleKickbackMarge, zweizweizweizweizwei.ConsumableArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = zweizweizweizweizwei.ConsumableArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = zweizweizweizweizwei.ConsumableArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                            else if (summary.ArticleType == Models.Enum.ArticleType.Stockless)
                            {
                                position.IsKickbackable2 = zweizweizweizweizwei.StocklessArticleIsKickbackable;
                                if (position.IsKickbackable2)
                                {
                                    if (position.KickbackValue == 0)
                                    {
                                        positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.StocklessArticleKickbackMarge, zweizweizweizweizwei.StocklessArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                    }
                                    else
                                    {
                                        positionKickback2 = CalculateKickback2(zweizweizweizweizwei.StocklessArticleKickbackMarge, zweizweizweizweizwei.StocklessArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                    }

                                    position.Kickback2Marge = zweizweizweizweizwei.StocklessArticleKickbackMarge;
                                    position.Kickback2BaseIsTurnover = zweizweizweizweizwei.StocklessArticleKickbackBaseIsTurnover;
                                    position.Kickback2Value = positionKickback2;
                                }
                            }
                        }
                        else
                        {
                            position.IsKickbackable2 = zweizweizweizweizwei.UndefinedArticleIsKickbackable;
                            if (position.IsKickbackable2)
                            {
                                if (position.KickbackValue == 0)
                                {
                                    positionKickback2 = CalculateKickbackValue(zweizweizweizweizwei.UndefinedArticleKickbackMarge, zweizweizweizweizwei.UndefinedArticleKickbackBaseIsTurnover, posSubtotalDiscounted, posDb1);
                                }
                                else
                                {
                                    positionKickback2 = CalculateKickback2(zweizweizweizweizwei.UndefinedArticleKickbackMarge, zweizweizweizweizwei.UndefinedArticleKickbackBaseIsTurnover, subTotalDiscounted, subTotalDiscounted2, posSubtotalDiscounted, posDb1);
                                }

                                position.Kickback2Marge = zweizweizweizweizwei.UndefinedArticleKickbackMarge;
                                position.Kickback2BaseIsTurnover = zweizweizweizweizwei.UndefinedArticleKickbackBaseIsTurnover;
                                position.Kickback2Value = positionKickback2;
                            }
                        }
                        kickback2 += positionKickback2;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the second commission for one position as its proportional part of the process
        /// subtotal after the first commission. The relation is the position's turnover, or margin,
        /// divided by the original process subtotal. Example: subtotal 1000, remainder 950,
        /// position turnover 200 gives a relation of 0.2, a base of 190 and, at 10 %, 19.00.
        /// </summary>
        private static decimal CalculateKickback2(decimal kickbackMarge, bool kickbackBaseIsTurnover, decimal processSubtotalDiscounted, decimal processSubtotalDiscountedAfterKickback, decimal turnover, decimal db1)
        {
            decimal relation = 0;

            // A process subtotal of zero or below gives a relation of 0, so the result is 0 and
            // there is no division by zero.
            if (processSubtotalDiscounted > 0)
            {
                relation = kickbackBaseIsTurnover ? turnover / processSubtotalDiscounted : db1 / processSubtotalDiscounted;
            }

            decimal discounted = processSubtotalDiscountedAfterKickback * relation;

            // The rate is a percentage, so 0.01 turns 10 into 0.1. The result is rounded to two
            // decimals; Math.Round on decimal rounds halves to the even digit.
            return Math.Round(0.01m * kickbackMarge * discounted, 2);
        }
        /// <summary>
        /// Plain commission: a percentage of the turnover or of the margin, rounded to two
        /// decimals. Example: rate 5 on a turnover of 200 gives 10.00, and on a margin of 37.50
        /// gives 1.875, rounded to 1.88.
        /// </summary>
        private static decimal CalculateKickbackValue(decimal kickbackMarge, bool kickbackBaseIsTurnover, decimal turnover, decimal db1)
        {
            decimal marge1 = 0.01m * kickbackMarge;
            return Math.Round(kickbackBaseIsTurnover ? marge1 * turnover : marge1 * db1, 2);
        }

        /// <summary>
        /// Sets the given partner as the first or second commission receiver on all confirmations
        /// and invoices of the customer, then stores them in one call. Passing null for the partner
        /// writes null into the chosen receiver field.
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
			foreach (Models.Storable.Process process in processes)
			{
				// Only the chosen slot is written, so the other partner on each process stays as
				// it was.
				if (isFirstKickbackPartner)
				{
					process.KickbackReceiver = kickbackPartner;
				}
				else
				{
					process.KickbackReceiver2 = kickbackPartner;
				}
			}
			StoringProcessor.HandleStorable(processes);
		}
	}
}
