/*
 * Works out a transport insurance premium and keeps a matching insurance position on an offer or
 * confirmation process. The premium is the chosen Insurance's InsurancePremium percentage applied
 * to the net total of the qualifying positions. It is zero when the customer is missing or
 * self-insured. CalculateInsurance reuses or appends the process's insurance position, copies the
 * insurance article's data, accounts and cost centers onto it, sets its single price to the
 * premium and copies the process working days.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Controller
{
    public static class TransportInsuranceController
    {
        /// <summary>
        ///     Calculates the transport insurance for the specified Insurance and positions unless the given Person is selfInsured.
        /// </summary>
        /// <param name="insurance">The insurance.</param>
        /// <param name="customer">The Person to which this customer is associated.</param>
        /// <param name="positions">The positions.</param>
        /// <returns></returns>
        public static decimal CalculateTransportInsurance(Insurance insurance, Person customer, IEnumerable<Position> positions)
        {
            var result = 0.0m;

            // The premium is calculated only when a customer is given and
            // TransportationSelfInsured compares equal to false. Otherwise the result stays 0.
            if(customer != null && customer.TransportationSelfInsured == false)
            {
                result = CalculateTransportInsurance(insurance, positions);
            }

            return result;
        }

        /// <summary>
        ///     Calculates the transport insurance for the specified Insurance and positions.
        /// </summary>
        /// <param name="insurance">The insurance.</param>
        /// <param name="positions">The positions.</param>
        /// <returns></returns>
        public static decimal CalculateTransportInsurance(Insurance insurance, IEnumerable<Position> positions)
        {
            var result = 0.0m;

            foreach (var position in positions)
            {
                // Insurance positions are left out so the premium is never charged on itself.
                // Positions must also opt in through UseTransportInsurance and count toward the
                // total.
                if (position.UseTransportInsurance && position.PositionType != PositionType.Insurance && position.ConsiderInTotalCalculation)
                {
                    result += position.TotalNet;
                }
            }

            // InsurancePremium is a percentage. For example, net totals of 200 and 300 with a
            // premium of 1.5 give 500 × 0.015 = 7.5.
            return result * (insurance.InsurancePremium / 100m);
        }
       

        public static Position CalculateInsurance(Process process)
        {
            // Outside these conditions the method returns null and leaves the positions unchanged.
            // This covers frozen insurance, positions not loaded, no insurance, or a variation
            // other than Offer or Confirmation.
            if (process.PositionsLoaded == true && process.FreezeInsurance == false
                && process.Insurance != null
                && (process.ProcessVariation == ProcessVariation.Offer || process.ProcessVariation == ProcessVariation.Confirmation))
            {
                Position insurancePosition = null;
                // With no current data collection or no person, insurancePosition stays null and
                // null is returned even though the guard above passed.
                if (DataCollection.CurrentInstance != null && process.Person != null)
                {
                    var insuranceArticle = process.Insurance.ArticleSummary;
                    // The premium is computed before the insurance position is looked up.
                    // Insurance positions are excluded from the sum, so an existing one does not
                    // change the amount.
                    decimal totalTransportInsurance = CalculateTransportInsurance(process.Insurance, process.Person, process.Positions);

                    // The first existing insurance position is reused, so repeated calls update
                    // one position instead of adding another.
                    insurancePosition = process.Positions.FirstOrDefault(p => p.PositionType == PositionType.Insurance);
                    if (insurancePosition == null)
                    {
                        insurancePosition = new Position();
                        insurancePosition.IsLoaded = true;
                        insurancePosition.PositionType = PositionType.Insurance;
                        insurancePosition.Name = (process.Insurance != null)
                                                     ? process.Insurance.Name
                                                     : DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Insurance");
                        insurancePosition.IsCharged = true;
                        insurancePosition.IsDisposed = true;
                        insurancePosition.PriceGroup = process.PriceGroup;
                        insurancePosition.Currency = process.Currency;
                        insurancePosition.CurrencyExchangeFactor = process.CurrencyExchangeFactor;
                        if(insurancePosition.BillingType == BillingType.FlatRate)
                        {
                            insurancePosition.DailyFlatRate = insurancePosition.SubtotalNetFirstDayNotDiscounted;
                        }
                        // int.MaxValue places the new position after every other order value.
                        insurancePosition.Order = int.MaxValue;
                        process.Positions.Add(insurancePosition);
                    }

                    insurancePosition.ArticleSummary = insuranceArticle;
                    if (insurancePosition.ArticleSummary != null)
                    {
                        // Account and tax come from the article and the process person. Cost
                        // centers are mapped to the process's source warehouse. Tax falls back to
                        // the process tax when the account has none.
                        insurancePosition.SetAccount(ProcessController.GetIncomeAccountFromArticle(DataCollection.CurrentInstance, process.Person, insurancePosition.ArticleSummary));
                        insurancePosition.CostCenter = CostCenterController.GetWarehouseSpecificCostCenter(DataCollection.CurrentInstance, insurancePosition.ArticleSummary.CostCenter, process.SourceWarehouse);
                        insurancePosition.CounterCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(DataCollection.CurrentInstance, insurancePosition.ArticleSummary.CounterCostCenter, process.SourceWarehouse);
                        insurancePosition.SetTax(insurancePosition.Account?.Tax ?? process.Tax, false);
                    }
                    if (insuranceArticle != null)
                    {
                        insurancePosition.Name = insuranceArticle.Name;
                        insurancePosition.FormattedName = insuranceArticle.FormattedName;
                        insurancePosition.Manufacturer = insuranceArticle.Manufacturer;
                        insurancePosition.ManufacturerName = insuranceArticle.ManufacturerName;
                        insurancePosition.Unit = insuranceArticle.Unit;
                        insurancePosition.SecondaryUnit = insuranceArticle.SecondaryUnit;
                        insurancePosition.SecondaryUnitExchangeFactor = insuranceArticle.SecondaryUnitExchangeFactor;
                        // Articles marked DefaultDaily use the "GENERAL" calculation base; all
                        // others use "DYNAMIC".
                        var calculationBase = insuranceArticle.DefaultDaily
                            ? CalculationBase.GetCalculationBase(DataCollection.CurrentInstance.Configuration, "GENERAL")
                            : CalculationBase.GetCalculationBase(DataCollection.CurrentInstance.Configuration, "DYNAMIC");
                        insurancePosition.CalculationBase = calculationBase;
                        
                        
                        // The article price is read only for its Skonto value. The position's
                        // SinglePrice is set to the computed premium further down.
                        var articlePrice = insuranceArticle.GetPrice(process.Date, calculationBase, process.PriceGroup, process.Person, process.Positions.FirstOrDefault()?.Process?.Client);

                        insurancePosition.Skonto = articlePrice.Skonto;

                        if (insuranceArticle.DefaultImage != null)
                        {
                            insurancePosition.Image = insuranceArticle.DefaultImage;
                            insurancePosition.ShowImage = true;
                        }
                        insurancePosition.Info = insuranceArticle.Info;
                        insurancePosition.Info2 = insuranceArticle.Info2;
                        insurancePosition.Info3 = insuranceArticle.Info3;
                        insurancePosition.FormattedInfo = insuranceArticle.FormattedInfo;
                        insurancePosition.FormattedInfo2 = insuranceArticle.FormattedInfo2;
                        insurancePosition.FormattedInfo3 = insuranceArticle.FormattedInfo3;
                        TranslationController.CopyTranslations(insuranceArticle, insurancePosition);

                    }
                    // Amounts are set to 1, and the day factor type is set to override with a
                    // value of 1.0. SinglePrice holds the premium.
                    insurancePosition.DynamicAmount = 1;
                    insurancePosition.ChargedAmount = 1;
                    insurancePosition.SinglePrice = totalTransportInsurance;
                    insurancePosition.DayFactor = 1;
                    var dayFactor = 1.0m;
                    var dayFactorType = PositionDayFactorType.OverrideDayFactor;
                    insurancePosition.DayFactorType = dayFactorType;
                    insurancePosition.DayFactorOverrideValue = dayFactor;

                    var workingDays = process.WorkingDays;
                    if (workingDays != null)
                    {
                        var positionDates = new List<WorkingDay>();
                        // Each process working day is cloned into a new WorkingDay marked loaded,
                        // not stored and unchanged. The position's list is replaced on every call,
                        // so it follows the current process days.
                        for (var i = 0; i < workingDays.Count; i++)
                        {
                            var positionDate = new WorkingDay();
                            positionDate.IsLoaded = true;
                            positionDate.IsStored = false;
                            positionDate.HasChanged = false;
                            workingDays[i].Clone(ref positionDate);
                            // Days with no type after cloning default to Charged.
                            if(positionDate.WorkingDayType == null)
                            {
                                positionDate.WorkingDayType = WorkingDayType.Charged;
                            }
                            positionDates.Add(positionDate);
                        }
                        insurancePosition.WorkingDays = positionDates;
                    }
                }
                return insurancePosition;
            }
            return null;
        }
    }
}
