/*
 * Builds tour destinations from customers, renumbers them when one is moved up or down, and
 * renders an HTML summary of a customer's invoiced sales and rental net amounts for the previous
 * and current year. Destinations copy the customer's address fields, and their Order values
 * continue from a given highest order. A move exchanges Order with the neighbour whose value
 * differs by exactly one, so it relies on gap-free numbering.
 */
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class TourController
    {
        /// <summary>
        /// The callee increments its own copy of highestOrder, and the loop then advances the local
        /// counter. With highestOrder 3 and two customers, the orders are 4 and 5. An empty
        /// customer list gives an empty list.
        /// </summary>
        public static List<TourDestination> CreateTourDestinations(Tour tour, List<Customer> customers, int highestOrder = 0)
        {
            List<TourDestination> tourDestinations = new List<TourDestination>();

            foreach (Customer customer in customers)
            {
                TourDestination tourDestination = CreateTourDestination(tour, customer, highestOrder);

                tourDestinations.Add(tourDestination);
                highestOrder++;
            }
            return tourDestinations;
        }



        /// <summary>
        /// The address is copied as it stands now and Order becomes highestOrder + 1. The country
        /// ISO code stays unset when the customer has no country.
        /// </summary>
        public static TourDestination CreateTourDestination(Tour tour, Customer customer, int highestOrder = 0)
        {
            highestOrder++;
            TourDestination tourDestination = new TourDestination();
            tourDestination.CustomerHashcode = customer.Hashcode;
            tourDestination.CustomerStreet = customer.Street;
            tourDestination.CustomerCity = customer.City;
            if(customer.Country != null)
                tourDestination.CustomerCountryIsoCode = customer.Country.IsoCode;
            tourDestination.CustomerZipcode = customer.Zipcode;
            tourDestination.CustomerCompany = customer.Company;
            tourDestination.Order = highestOrder;
            tourDestination.TourHashcode = tour.Hashcode;
            return tourDestination;
        }

        public static string CreateCustomerMetaData(DataCollection dataCollection, Customer customer)
        {
            string tableData = "";

            string strCustomerFormularDataHeader = dataCollection.GetTranslation("FormCustomerInformation"); ;
            // The header names the previous and the current year, which is the same range summed
            // below.
            string strCustomerFormularDataHeader2 = string.Format("{0} {1} - {2}", strCustomerFormularDataHeader, (DateTime.Now.Year - 1), DateTime.Now.Year);
            string strSalesNet = dataCollection.GetTranslation("SalesNet");
            decimal dcSalesNet = 0.0M;
            string strRentNet = dataCollection.GetTranslation("RentNet");
            decimal dcRentNet = 0.0M;
            string strTotalNet = dataCollection.GetTranslation("TotalNet");

            // Without the right to read process prices, the method returns an empty string instead
            // of a table.
            if (UserRightsController.ProoveUserRight(dataCollection.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                int result;
                // Runs with the customer and otherwise empty arguments, before
                // dataCollection.Processes is read below.
                ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, customer, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out result);

                // Only this customer's confirmations dated in the previous or current calendar
                // year with a positive invoiced net sum are counted.
                foreach (Process process in dataCollection.Processes.Where(p => p.CustomerHashcode == customer.Hashcode && p.ProcessVariation == ProcessVariation.Confirmation && p.Date != null && ProcessController.CalculateInvoicedSumNet(dataCollection, p) > 0 && p.Date.Value.Year <= DateTime.Now.Year && p.Date.Value.Year >= DateTime.Now.Year - 1).ToList())
                {
                    // Types other than selling and rental are ignored, so the total is just these
                    // two sums.
                    if (process.ProcessType == ProcessType.SellingProcess)
                        dcSalesNet += process.TotalInvoicedNetPrecalculatedColumn.ToDecimal();

                    if (process.ProcessType == ProcessType.RentalProcess)
                        dcRentNet += process.TotalInvoicedNetPrecalculatedColumn.ToDecimal();
                }
               
                decimal dcTotalNet = dcSalesNet + dcRentNet;

                // Uses the decimal's default formatting with the currency symbol appended
                // directly, for example 1250.50 followed by the symbol with no space.
                string strSalesNet2 = string.Format("{0}{1}", dcSalesNet, dataCollection.IxriNoSettings.DefaultCurrency.Symbol);
                string strRentNet2 = string.Format("{0}{1}", dcRentNet, dataCollection.IxriNoSettings.DefaultCurrency.Symbol);
                string strTotalNet2 = string.Format("{0}{1}", dcTotalNet, dataCollection.IxriNoSettings.DefaultCurrency.Symbol);

                // A header cell spans three columns, followed by a label row ordered rent, sales,
                // total and a value row in the same order.
                tableData = "<table style = 'border-collapse:collapse;border-spacing:0' class='tg'><thead><tr><th style = 'border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;font-weight:normal;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal' colspan='3'>" + strCustomerFormularDataHeader2 + "</th></tr></thead><tbody><tr><td style = 'border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal' > " + strRentNet + " </ td ><td style='border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal'>" + strSalesNet + "</td><td style = 'border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal' > " + strTotalNet + " </ td ></ tr ><tr ><td style='border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal'>" + strRentNet2 + "</td><td style = 'border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal' > " + strSalesNet2 + " </ td ><td style='border-color:#ffffff;border-style:solid;border-width:1px;font-family:Arial, sans-serif;font-size:14px;overflow:hidden;padding:10px 5px;text-align:left;vertical-align:top;word-break:normal'>" + strTotalNet2 + "</td></tr></tbody></table>";
            }

            return tableData;
        }

        /// <summary>
        /// For orders 1, 2, 3, moving 3 turns the 2 into 3 and itself into 2. If lower orders exist
        /// but none equals Order - 1, First throws InvalidOperationException.
        /// </summary>
        public static void MoveTourDestinationUp(List<TourDestination> tourDestinations, TourDestination tourDestination)
        {
            if(tourDestinations.Any(td=>td.Order < tourDestination.Order))
            {
                tourDestinations.First(td => td.Order == tourDestination.Order - 1).Order = tourDestinations.First(td => td.Order == tourDestination.Order - 1).Order + 1;
                tourDestination.Order = tourDestination.Order - 1;
            }
        }

        /// <summary>
        /// Mirrors the upward move: the neighbour at Order + 1 is decremented and this one
        /// incremented. The highest order stays where it is.
        /// </summary>
        public static void MoveTourDestinationDown(List<TourDestination> tourDestinations, TourDestination tourDestination)
        {
            if (tourDestinations.Any(td => td.Order > tourDestination.Order))
            {
                tourDestinations.First(td => td.Order == tourDestination.Order + 1).Order = tourDestinations.First(td => td.Order == tourDestination.Order + 1).Order - 1;
                tourDestination.Order = tourDestination.Order + 1;
            }

        }
    }
}
