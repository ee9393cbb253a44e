/*
 * Converts prices between currencies by multiplying by an exchange factor, which is either given
 * directly or looked up for a base/target currency pair and owner.
 */
using IxriNo.Core.Synchronization;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller
{
    public class CalculationController
    {
        public static decimal CalculateExchangePrice(decimal price, decimal currencyExchangeFactor)
        {
            return price * currencyExchangeFactor;
        }
        public static decimal CalculateExchangePrice(decimal price, Currency baseCurrency, Currency targetCurrency, string ownerHashcode)
        {
            // The factor comes from the current DataCollection's exchange rate for this pair and
            // owner; for example, price 10 with factor 1.1 returns 11.
            decimal currencyExchangeFactorDec = DataCollection.CurrentInstance.GetExchangeRate(baseCurrency, targetCurrency, ownerHashcode).Factor; 
            return CalculateExchangePrice(price, currencyExchangeFactorDec);
        }
    }
}
