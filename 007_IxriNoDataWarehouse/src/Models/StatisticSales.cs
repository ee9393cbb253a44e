/*
 * Holds one sales-statistic row (year, month, net, tax and gross totals) and exposes its
 * properties to the export by name. `GetProperty` formats double values with N2 and rethrows after
 * passing an exception to `Log`. `GetDummyStatistic` builds a sample row with random figures.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace IxriNo.DataWarehouse.Models
{
    public class StatisticSales: IExportable
    {
        /// <summary>
        /// Shared by all calls to `GetDummyStatistic` and created on the first of them.
        /// </summary>
        private static Random _random;
        public Config.Configuration Configuration { get; set; }
        public string Year { get; set; }
        public string Month { get; set; }
        public double TotalNet { get; set; }
        public double TotalTaxValue { get; set; }
        public double TotalGross { get; set; }

        #region Interface IExportable
        public string ExportName => string.Empty;

        /// <summary>
        /// A key without a matching public property makes `GetProperty` return null, so the chained
        /// call throws. That exception is passed to `Log` and then rethrown to the caller.
        /// </summary>
        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                result = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, null, null);
                if (result is double dres)
                    result = dres.ToString("N2");
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        #endregion
        /// <summary>
        /// Sets only the current year and three totals; month and configuration stay unset. A gross
        /// value of 1000 gives tax of about 230 and a net value of about 1230. The factor is a
        /// float literal widened to double.
        /// </summary>
        public static StatisticSales GetDummyStatistic()
        {
            if (_random == null)
                _random = new Random();
            StatisticSales sales = new StatisticSales();
            sales.Year = DateTime.Now.Year.ToString();
            sales.TotalGross = _random.NextDouble() * 10000;
            sales.TotalTaxValue = sales.TotalGross * 0.23f;
            sales.TotalNet = sales.TotalGross + sales.TotalTaxValue;
            return sales;
        }
    }
}
