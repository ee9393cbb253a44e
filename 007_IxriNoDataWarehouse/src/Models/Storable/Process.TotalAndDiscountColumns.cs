/*
 * Turns a process's price totals, discounts, claims and credits into text columns for lists and
 * exports, and finds a process's source process. Every string column first checks the
 * "PROCESS"/"READ_PRICES" right of the current user and stays empty when that right is missing.
 * Display columns format with "N2", which adds group separators. Export columns format with "0.00"
 * and may prefix a minus sign through NegateExportValue or NegateNegatedExportValue, depending on
 * the process variation and whether the process is cancelled. GetSourceProcess follows
 * SourceProcessHashcode links through DataCollection.CurrentInstance until it reaches a process of
 * a wanted variation.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable;
public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
{
    /// <summary>
    /// Shows the stored discounted subtotal in the process's own currency, with two decimals and
    /// culture-dependent group separators, for example 1234.5 becomes "1,234.50" under an English
    /// culture.
    /// </summary>
    public string SubtotalDiscountedSkontoPrecalculatedColumn
    {
        get
        {
            string result = string.Empty;
            // The right is checked again on every read, against the combined rights bitmask of the
            // user held by the DataCollection singleton. So a change of user or rights shows up
            // the next time the column is read, and nothing is cached.
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.SubtotalDiscountedSkontoPrecalculated.ToString("N2");
            }
            return result;
        }
    }
    /// <summary>
    /// Computed fresh on every read from the stored subtotal and CurrencyExchangeFactor. The
    /// conversion rule itself lives in CalculationController.CalculateExchangePrice, so a changed
    /// exchange factor shows up at once.
    /// </summary>
    public decimal SubtotalDiscountedSkontoPrecalculatedNormalized // Not storable
    {
        get
        {
            return CalculationController.CalculateExchangePrice(this.SubtotalDiscountedSkontoPrecalculated, this.CurrencyExchangeFactor);
        }
    }

    /// <summary>
    /// Same value as SubtotalDiscountedSkontoPrecalculatedNormalized, converted by the exchange
    /// factor, then shown with two decimals behind the price right.
    /// </summary>
    public string SubtotalDiscountedSkontoPrecalculatedNormalizedColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.SubtotalDiscountedSkontoPrecalculatedNormalized.ToString("N2");
            }
            return result;
        }
    }

    /// <summary>
    /// Shows the stored skonto amount in the process currency, with two decimals.
    /// </summary>
    public string SkontoPrecalculatedColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.SkontoPrecalculated.ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Exchange-converted counterpart of SkontoPrecalculatedColumn, with the same right check and
    /// formatting.
    /// </summary>
    public string SkontoPrecalculatedNormalizedColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.SkontoPrecalculatedNormalized.ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Export text for the skonto amount with its sign flipped. It uses "0.00", which has no group
    /// separators. Example: SkontoPrecalculated 5 gives "-5.00". The extra check below never fires
    /// for it, because it only accepts negative amounts.
    /// </summary>
    public string SkontoPrecalculatedNegatedExportColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                // Multiplying by -1 before formatting flips the sign, so -5 becomes "5.00" at this
                // point.
                result = (SkontoPrecalculated * -1).ToString("0.00");
            }

            // The check looks at the original, unflipped amount. Only a negative skonto on a
            // qualifying variation gets a minus back. Example: -5 on a non-cancelled
            // IncomingInvoice gives "-5.00", while -5 on a non-cancelled Invoice stays "5.00".
            if (NegateNegatedExportValue(result, SkontoPrecalculated, ProcessVariation, IsCancelled))
            {
                // The minus can't double up: this branch only runs for a negative original amount,
                // and the flipped text is then positive.
                result = "-" + result;
            }

            return result;
        }
    }

    /// <summary>
    /// Shows SkontoableValue, the amount skonto applies to, with two decimals.
    /// </summary>
    public string SkontoableColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.SkontoableValue.ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Shows the precalculated total in the process currency for display. The export form with its
    /// sign rules is TotalPrecalculatedExportColumn.
    /// </summary>
    public string TotalPrecalculatedColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.TotalPrecalculated.ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Shows the exchange-converted total with two decimals.
    /// </summary>
    public string TotalPrecalculatedNormalizedColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.TotalPrecalculatedNormalized.ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Shows the insurance value with two decimals behind the price right.
    /// </summary>
    public string InsuranceValueColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.InsuranceValue.ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Shows the net total before discounts with two decimals.
    /// </summary>
    public string TotalNetUndiscountedColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.TotalNetUndiscounted.ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Net undiscounted total with the insurance part left out, formatted like the other display
    /// columns.
    /// </summary>
    public string TotalNetUndiscountedWithoutInsuranceColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.TotalNetUndiscountedWithoutInsurance.ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Shows TotalNetUndiscountedWithoutInsuranceDiscountRate as a plain "N2" number. No percent
    /// sign is added here, unlike DiscountTotalPercentColumn.
    /// </summary>
    public string TotalNetUndiscountedWithoutInsuranceDiscountRateColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.TotalNetUndiscountedWithoutInsuranceDiscountRate.ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Decides whether a positive exported amount gets a leading minus. Invoice and
    /// IncomingCreditNote qualify only when cancelled. IncomingInvoice and CreditNote qualify only
    /// when not cancelled. CancelledInvoice and CancelledIncomingCreditNote always qualify.
    /// Example: TotalPrecalculated 100 on a non-cancelled CreditNote exports as "-100.00", but on a
    /// non-cancelled Invoice as "100.00".
    /// </summary>
    private static bool NegateExportValue(string value, decimal precalculatedValue, ProcessVariation processVariation, bool isCancelled)
    {
        // An empty value means the user lacks the price right, and skipping it keeps the export
        // cell empty instead of a lone "-". A zero or negative amount is never prefixed here.
        if (!string.IsNullOrEmpty(value) && precalculatedValue > 0)
        {
            if ((processVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingCreditNote) && isCancelled)
                || (processVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.CreditNote) && !isCancelled)
                || processVariation.In(ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingCreditNote))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirror of NegateExportValue for amounts that were already negated before formatting. It uses
    /// the same variation and cancellation rules but only accepts a negative original amount, so
    /// the prefix restores the minus for qualifying variations.
    /// </summary>
    private static bool NegateNegatedExportValue(string value, decimal precalculatedValue, ProcessVariation processVariation, bool isCancelled)
    {
        if (!string.IsNullOrEmpty(value) && precalculatedValue < 0)
        {
            if ((processVariation.In(ProcessVariation.Invoice, ProcessVariation.IncomingCreditNote) && isCancelled)
                || (processVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.CreditNote) && !isCancelled)
                || processVariation.In(ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingCreditNote))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Export text of the precalculated total. It uses "0.00" without group separators, plus the
    /// sign rule of NegateExportValue.
    /// </summary>
    public string TotalPrecalculatedExportColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = this.TotalPrecalculated.ToString("0.00");
            }

            // The sign decision uses the raw decimal rather than the formatted text, so the
            // culture's number format doesn't affect it.
            if (NegateExportValue(result, TotalPrecalculated, ProcessVariation, IsCancelled))
            {
                result = "-" + result;
            }

            return result;
        }
    }

    /// <summary>
    /// The net rental article total is recalculated on every read by
    /// CalculateTotalNetRentalArticles for this process, so repeated reads repeat the calculation.
    /// </summary>
    public string TotalNetRentalArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetRentalArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Net total of selling articles, calculated on each read.
    /// </summary>
    public string TotalNetSellingArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetSellingArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Net total of consumable articles, calculated on each read.
    /// </summary>
    public string TotalNetConsumableArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetConsumableArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Net total of crew articles, calculated on each read.
    /// </summary>
    public string TotalNetCrewArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetCrewArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Net total of transport articles, calculated on each read.
    /// </summary>
    public string TotalNetTransportArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetTransportArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Net total of stockless articles, calculated on each read.
    /// </summary>
    public string TotalNetStocklessArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetStocklessArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Net total of service articles, calculated on each read.
    /// </summary>
    public string TotalNetServiceArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetServiceArticles(this).ToString("N2");
            }

            return result;
        }

    }
    /// <summary>
    /// Net total of articles in no defined category, calculated on each read.
    /// </summary>
    public string TotalNetUndefinedArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalNetUndefinedArticles(this).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Same rental net total with the sign dropped by Math.Abs. For example -250.5 shows as
    /// "250.50", so credit-like negative totals display as positive magnitudes.
    /// </summary>
    public string TotalNetRentalArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetRentalArticles(this)).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Absolute net total of selling articles.
    /// </summary>
    public string TotalNetSellingArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetSellingArticles(this)).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Absolute net total of consumable articles.
    /// </summary>
    public string TotalNetConsumableArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetConsumableArticles(this)).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Absolute net total of crew articles.
    /// </summary>
    public string TotalNetCrewArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetCrewArticles(this)).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Absolute net total of transport articles.
    /// </summary>
    public string TotalNetTransportArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetTransportArticles(this)).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Absolute net total of stockless articles.
    /// </summary>
    public string TotalNetStocklessArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetStocklessArticles(this)).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Absolute net total of service articles.
    /// </summary>
    public string TotalNetServiceArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetServiceArticles(this)).ToString("N2");
            }

            return result;
        }

    }
    /// <summary>
    /// Absolute net total of undefined articles.
    /// </summary>
    public string TotalNetUndefinedArticlesAbsoluteColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = Math.Abs(CalculateTotalNetUndefinedArticles(this)).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Net discount amount for rental articles, from CalculateDiscountNetRentalArticles on each
    /// read.
    /// </summary>
    public string NetDiscountRentalArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountNetRentalArticles(this).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Net discount amount for selling articles.
    /// </summary>
    public string NetDiscountSellingArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountNetSellingArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Net discount amount for consumable articles.
    /// </summary>
    public string NetDiscountConsumableArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountNetConsumableArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Net discount amount for crew articles.
    /// </summary>
    public string NetDiscountCrewArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountNetCrewArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Net discount amount for transport articles.
    /// </summary>
    public string NetDiscountTransportArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountNetTransportArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Net discount amount for undefined articles. This family of columns has no stockless or
    /// service entry.
    /// </summary>
    public string NetDiscountUndefinedArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountNetUndefinedArticles(this).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Net discount summed over the whole process by CalculateDiscountTotalNet.
    /// </summary>
    public string NetDiscountTotalColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountTotalNet(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Rental article total from CalculateTotalRentalArticles. It is the counterpart of the net
    /// columns above.
    /// </summary>
    public string TotalRentalArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalRentalArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Selling article total, calculated on each read.
    /// </summary>
    public string TotalSellingArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalSellingArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Consumable article total, calculated on each read.
    /// </summary>
    public string TotalConsumableArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalConsumableArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Crew article total, calculated on each read.
    /// </summary>
    public string TotalCrewArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalCrewArticles(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Transport article total, calculated on each read.
    /// </summary>
    public string TotalTransportArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalTransportArticles(this).ToString("N2");
            }

            return result;
        }

    }
    /// <summary>
    /// Undefined article total, calculated on each read.
    /// </summary>
    public string TotalUndefinedArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateTotalUndefinedArticles(this).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Discount amount for rental articles, from CalculateDiscountRentalArticles.
    /// </summary>
    public string DiscountRentalArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountRentalArticles(this).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Discount amount for selling articles.
    /// </summary>
    public string DiscountSellingArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountSellingArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Discount amount for consumable articles.
    /// </summary>
    public string DiscountConsumableArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountConsumableArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Discount amount for crew articles.
    /// </summary>
    public string DiscountCrewArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountCrewArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Discount amount for transport articles.
    /// </summary>
    public string DiscountTransportArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountTransportArticles(this).ToString("N2");
            }

            return result;
        }
    }
    /// <summary>
    /// Discount amount for undefined articles.
    /// </summary>
    public string DiscountUndefinedArticlesColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountUndefinedArticles(this).ToString("N2");
            }

            return result;
        }
    }

    /// <summary>
    /// Total discount amount of the process from CalculateDiscountTotal, shown with two decimals.
    /// </summary>
    public string DiscountTotalColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = CalculateDiscountTotal(this).ToString("N2");
            }

            return result;
        }

    }

    /// <summary>
    /// Overall discount as a percentage of the gross position sum. It combines the position
    /// discounts with the process-wide ProcessDiscount rate, which applies to what remains after
    /// the position discounts. Example: gross 1000, position discounts 100 and ProcessDiscount 10
    /// give 900 remaining and 100 + 90 = 190 discount, shown as "19.00%".
    /// </summary>
    public string DiscountTotalPercentColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                decimal total = CalculateDiscountTotal(this);


                // The gross base is summed directly from each position's SubtotalGross. An empty
                // position list sums to 0.
                decimal totalPrecalculatedSubtotalGross = this.Positions.Sum(p => p.SubtotalGross);
                // What remains after the position discounts. It is the base for the process-wide
                // rate.
                decimal brutto = totalPrecalculatedSubtotalGross - total;
                // ProcessDiscount is read as a percent, so 10 means one tenth of the remaining
                // amount.
                decimal discountValue = total + (brutto * this.ProcessDiscount / 100);

                // A gross sum of zero or below would divide by zero or give a meaningless ratio,
                // so the column stays empty in that case, even when the right is granted.
                if (totalPrecalculatedSubtotalGross > 0)
                {
                    // The "%" sign is added after formatting, so the number keeps the culture's
                    // decimal separator.
                    result = $"{(discountValue / totalPrecalculatedSubtotalGross * 100).ToString("N2")}%";
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Open claims only show for ReLi, Invoice, the three reminder levels and IncomingInvoice. Any
    /// other variation, or a missing one, gives an empty string.
    /// </summary>
    public string OpenClaimsColumn
    {
        get
        {

            // The null test comes first, so && skips calling In on a missing variation. The right
            // check runs last, only for qualifying variations.
            if (ProcessVariation != null && this.ProcessVariation.In(
            ProcessVariation.ReLi,
            ProcessVariation.Invoice,
            ProcessVariation.Reminder,
            ProcessVariation.Reminder2,
            ProcessVariation.Reminder3,
            ProcessVariation.IncomingInvoice)
            && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                return OpenClaims.ToString("N2");
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Paid claims show for the same variations as OpenClaimsColumn, so the two columns appear or
    /// disappear together.
    /// </summary>
    public string PaidClaimsColumn
    {
        get
        {
            if (ProcessVariation != null && this.ProcessVariation.In(
            ProcessVariation.ReLi,
            ProcessVariation.Invoice,
            ProcessVariation.Reminder,
            ProcessVariation.Reminder2,
            ProcessVariation.Reminder3,
            ProcessVariation.IncomingInvoice)
            && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                return PaidClaims.ToString("N2");
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Open credits only show for a CreditNote. The value read is OpenCredits, which drops to 0
    /// when the credit note is cancelled.
    /// </summary>
    public string OpenCreditsColumn
    {
        get
        {
            if (ProcessVariation != null && this.ProcessVariation.In(
            ProcessVariation.CreditNote)
            && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                return OpenCredits.ToString("N2");
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Shows PaidClaims for a CreditNote. This is the same number CrossChargedCredits reads and
    /// writes.
    /// </summary>
    public string CrossChargedCreditsColumn
    {
        get
        {
            if (ProcessVariation != null && this.ProcessVariation.In(
            ProcessVariation.CreditNote)
            && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                return PaidClaims.ToString("N2");
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Export text of PaidClaims with the sign rule of NegateExportValue. Unlike PaidClaimsColumn,
    /// it has no variation filter. Example: PaidClaims 40 on a non-cancelled IncomingInvoice gives
    /// "-40.00".
    /// </summary>
    public string PaidClaimsColumnExportColumn
    {
        get
        {
            string result = string.Empty;
            if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                result = PaidClaims.ToString("0.00");
            }

            if (NegateExportValue(result, PaidClaims, ProcessVariation, IsCancelled))
            {
                result = "-" + result;
            }

            return result;
        }
    }

    /// <summary>
    /// Whatever of the precalculated total is not yet paid. Example: total 500 and paid 200 give
    /// 300. Overpayment is not clamped, so paid 600 gives -100.
    /// </summary>
    public decimal OpenClaims
    {
        get
        {
            return this.TotalPrecalculated - this.PaidClaims;
        }
    }

    /// <summary>
    /// For a credit note, the open amount is the same difference as OpenClaims, but a cancelled
    /// process reports 0 so cancelled credits count as settled.
    /// </summary>
    public decimal OpenCredits
    {
        get
        {
            if (this.IsCancelled)
                return 0;
            return this.OpenClaims;
        }
    }

    /// <summary>
    /// Another name for PaidClaims with no storage of its own. Setting it overwrites PaidClaims,
    /// which in turn changes OpenClaims and OpenCredits.
    /// </summary>
    public decimal CrossChargedCredits
    {
        get
        {
            return this.PaidClaims;
        }
        set
        {
            this.PaidClaims = value;
        }
    }

    /// <summary>
    /// Walks back along the chain of source processes and returns the first one, starting with this
    /// process, whose variation Value is in wantedProcessVariations. It returns null when the chain
    /// ends or a linked process can't be found. A null list matches nothing, so the walk then
    /// always ends in null. Example: A links to B and B to C, and only C's variation is wanted; A
    /// and B don't match, so C is returned.
    /// </summary>
    public Process GetSourceProcess(List<string> wantedProcessVariations)
    {
        if (wantedProcessVariations != null)
        {
            // The null-conditional yields null for a missing variation, which matches only if the
            // list itself contains null.
            if (wantedProcessVariations.Contains(this.ProcessVariation?.Value))
                return this;
        }

        // An empty or null hashcode marks the start of the chain, so the search stops here.
        if (!string.IsNullOrEmpty(this.SourceProcessHashcode))
        {
            // Each step looks the linked process up again through the DataCollection singleton. If
            // the lookup fails, the whole search returns null rather than trying other routes.
            Process sourceProcess = DataCollection.CurrentInstance.GetProcess(this.SourceProcessHashcode);
            if (sourceProcess != null)
                return sourceProcess.GetSourceProcess(wantedProcessVariations);
        }
        return null;
    }


}
