/*
 * Static helpers around customer and user records, most of them working on a DataCollection. The
 * balance calculation loads a customer's processes into the collection, fetches the customer's
 * book entries, then combines payments, credit notes, invoices and still-open confirmations into
 * one figure. Two copy helpers load both users if needed, then move grid column layouts or tab
 * layouts from one user configuration to the other. Crew archiving and person defaults use the
 * shared DataCollection.CurrentInstance, and archiving saves the changes through StoringProcessor.
 */
using IxriNo.Core.Models;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Controller
{
    public class PersonController
    {
        /// <summary>
        /// Berechnet den Saldo eines Kundens
        /// </summary>
        /// <param name="dataCollection">DataCollection</param>
        /// <param name="person">Kunde</param>
        /// <returns>Saldo</returns>
        public static decimal CalculateBalance(DataCollection dataCollection, Person person)
        {
            // Alle Prozesse laden
            dataCollection.AppendProcesses($" {nameof(Process.CustomerHashcode)}='{person.Hashcode?.Replace("'", "''")}' " +
                $"AND ProcessVariation IN (2,3,7,8) AND ( IsCancelled = 0 OR IsCancelled IS NULL ) AND ( ExcludeFromBalanceCalculation = 0 OR ExcludeFromBalanceCalculation IS NULL )", null, null);
            // The SQL filter limits the loaded processes to variations 2, 3, 7 and 8 that are
            // neither cancelled nor excluded from the balance, with NULL in either flag counted as
            // false. Single quotes in the hashcode are doubled so they stay inside the quoted
            // literal. The list taken here is a snapshot of dataCollection.Processes after that
            // load.
            List<Process> processes = dataCollection.Processes.ToList();

            // Alle Zahlungseinträge holen
            int totalFound;
            // Passing int.MaxValue as the limit means no cap on how many of the person's book
            // entries are returned.
            List<BookEntry> bookEntries = BookEntrySqlFilter.Filter(dataCollection, null, new List<Person>() { person }, int.MaxValue, out totalFound);

            // Book entry values are summed with the sign they are stored with.
            decimal countPaymentBookEntries = bookEntries.Sum(be => be.Value);
            // Credit notes are filtered again in memory and matched on p.Person.SourceHashcode.
            // Every process reaching this lambda needs a non-null Person.
            decimal countCreditProcesses = processes.Where(p => !p.ExcludeFromBalanceCalculation && p.ProcessVariation == ProcessVariation.CreditNote && !p.IsCancelled && p.Person.SourceHashcode == person.Hashcode).Sum(p => p.TotalPrecalculated);
            decimal countBookingProcesses = processes.Where(p =>
            !p.ExcludeFromBalanceCalculation &&
            (p.ProcessVariation == ProcessVariation.Invoice ||
            p.ProcessVariation == ProcessVariation.ReLi) &&
            !p.IsCancelled &&
            p.Person.SourceHashcode == person.Hashcode).Sum(p => p.TotalPrecalculated);
            // Collects open amounts from confirmations taken from dataCollection.Processes itself,
            // not from the snapshot above. A confirmation counts for the person when its
            // AlternativeInvoiceRecipient matches, or when there is no alternative recipient and
            // its Person matches.
            decimal countDebitProcessesCreditCutOff = 0M;

            // Aufträge haben anderen Abzucht
            // Wenn FirstWorkingDay in 3 Wochen liegt nicht bei saldo berechnen
            // Wenn Gutschrift vorhanden Auftrag rausnehmen
            dataCollection.Processes.Where(p =>
                !p.ExcludeFromBalanceCalculation &&
                !p.IsCancelled &&
                p.ProcessVariation == ProcessVariation.Confirmation
                && (p.AlternativeInvoiceRecipient != null && p.AlternativeInvoiceRecipient.SourceHashcode == person.Hashcode ||
                (p.AlternativeInvoiceRecipient == null && p.Person.SourceHashcode == person.Hashcode))
                ).ToList().ForEach(p =>
                {
                    // Rental, installation and manufacturing confirmations are skipped unless
                    // FirstWorkingDay is before now plus CreditLimitCheckWeeks * 7 days. For
                    // example, with 3 weeks (21 days), a start 10 days ahead is counted and one 30
                    // days ahead is skipped. Confirmations of other process types always pass this
                    // check.
                    if ((p.ProcessType == ProcessType.RentalProcess || p.ProcessType == ProcessType.InstallationProcess || p.ProcessType == ProcessType.ManufacturingProcess)
                    && !(p.FirstWorkingDay < DateTime.Now.AddDays(dataCollection.IxriNoSettings.CreditLimitCheckWeeks * 7)))
                    {
                        // The return only ends this ForEach iteration, so it acts like continue.
                        return;
                    }

                    // A confirmation without a RootProcessHashcode adds nothing to the open
                    // amount, even when it passed the date check.
                    if (!string.IsNullOrEmpty(p.RootProcessHashcode))
                    {
                        // Takes every process sharing the root, including the confirmation itself,
                        // regardless of customer or the ExcludeFromBalanceCalculation flag.
                        List<Process> processByRootProcessHashcode = dataCollection.Processes.Where(rp => rp.RootProcessHashcode == p.RootProcessHashcode).ToList();
                        decimal countCreditProcessesRoot = processByRootProcessHashcode.Where(rp => rp.ProcessVariation == ProcessVariation.CreditNote && !rp.IsCancelled).Sum(rp => rp.TotalPrecalculated);
                        decimal countDebitProcessesRoot = processByRootProcessHashcode.Where(rp => rp.ProcessVariation.In(ProcessVariation.Invoice, ProcessVariation.ReLi) && !rp.IsCancelled).Sum(rp => rp.TotalPrecalculated);
                        // The open amount is the confirmation total, plus the root's credit notes,
                        // minus the root's invoices. For example, a confirmation of 1000 with 600
                        // invoiced and 100 credited adds 500.
                        countDebitProcessesCreditCutOff += p.TotalPrecalculated + countCreditProcessesRoot - countDebitProcessesRoot;
                    }
                });

            // Payments and credit notes raise the balance, while invoices and open confirmation
            // amounts lower it. For example, payments 1500, credits 200, open 500 and invoices
            // 1000 give 200.
            decimal saldo = countPaymentBookEntries + countCreditProcesses - countDebitProcessesCreditCutOff - countBookingProcesses;

            return saldo;
        }

        public static void CopyGridColumnRepresentatives(PersonUser source, PersonUser target)
        {
            // Loading runs when the user is not loaded or has no configuration, and
            // LoadDefinitionUser always follows Load.
            if (!source.IsLoaded || source.UserConfiguration == null)
            {
                source.Load();
                source.LoadDefinitionUser();
            }

            if (!target.IsLoaded || target.UserConfiguration == null)
            {
                target.Load();
                target.LoadDefinitionUser();
            }

            // Reflection walks the public properties of the configuration's runtime type. Only
            // properties typed exactly as List<GridColumnRepresentative> are copied, each by its
            // property name as the path.
            foreach (PropertyInfo property in source.UserConfiguration.GetType().GetProperties())
            {
                if (property.PropertyType == typeof(List<GridColumnRepresentative>))
                {
                    target.UserConfiguration.SetPropertyByPath(property.Name, source.UserConfiguration.GetPropertyByPath(property.Name));
                }
            }
        }

        public static void CopyTabSettings(PersonUser source, PersonUser target)
        {
            if (!source.IsLoaded || source.UserConfiguration == null)
            {
                source.Load();
                source.LoadDefinitionUser();
            }

            if (!target.IsLoaded || target.UserConfiguration == null)
            {
                target.Load();
                target.LoadDefinitionUser();
            }

            // The assignment is skipped if either configuration is still null after loading.
            if (target.UserConfiguration != null && source.UserConfiguration != null)
            {
                target.UserConfiguration.TabLayoutCollection = source.UserConfiguration.TabLayoutCollection;
            }
        }

        public static bool CheckIfDebtorNumberHasMaster(DataCollection dataCollection, string debtorNumber)
        {
            // The account number must compare equal exactly, and only customers flagged as master
            // accounts count. An empty PersonCustomer gives false.
            return dataCollection.PersonCustomer.Any(c => c.AccountNumber == debtorNumber && c.IsMasterAccount);
        }


        /// <summary>
        /// Archives the passed crew and all its employees as well as all of its ta entries.
        /// </summary>
        /// <param name="crew">The crew to archive.</param>
        public static void ArchiveCrew(Crew crew)
        {
            // DateArchived uses local time.
            crew.IsArchived = true;
            crew.DateArchived = DateTime.Now;

            // Get all ta entries of the passed crew.
            List<ArticleInstance> employees = DataCollection.CurrentInstance.ArticleInstances.Where(a => a.CrewSupplier?.Hashcode == crew.Hashcode).ToList();

            // Archive all its ta entries.
            employees.ForEach(ta =>
            {
                // Only article instances whose CrewSupplier hashcode matches the crew are touched,
                // and entries without a CrewSupplier are skipped. Each matched entry is also
                // marked as changed.
                ta.IsArchived = true;
                ta.HasChanged = true;
            });

            // Save all ta entries and the archived crew.
            StoringProcessor.HandleStorable(crew);
            // The crew is handed to storage first, then the whole list of its entries.
            StoringProcessor.HandleStorable(employees);
        }


        /// <summary>
        /// Unarchives the passed crew.
        /// </summary>
        /// <param name="crew">The crew to unarchive.</param>
        public static void UnarchiveCrew(Crew crew)
        {
            // Only the crew itself is restored; article instances archived by ArchiveCrew keep
            // IsArchived set.
            crew.IsArchived = false;
            crew.DateArchived = null;

            StoringProcessor.HandleStorable(crew);
        }

        public static void SetPersonDefaults(Person person)
        {
            // Defaults come from the current instance, not from a passed collection.
            DataCollection dc = DataCollection.CurrentInstance;

            person.Currency = dc.IxriNoSettings.DefaultCurrency;
            person.Country = dc.IxriNoSettings.DefaultCountry;

            // Each process type gets the same block: PriceGroup1, the default tax, the client's
            // default valuta, then terms, payment and shipping looked up for that process type.
            person.PriceGroup = PriceGroup.PriceGroup1;
            person.Tax = dc.IxriNoSettings.DefaultTax;
            person.Valuta = dc.CurrentClient.DefaultValuta;

            person.Terms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.RentalProcess);
            person.Payment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.RentalProcess);
            person.Shipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.RentalProcess);
            // The return shipping uses the same default-shipping lookup as outbound shipping.
            person.ShippingReturn = dc.IxriNoSettings.GetDefaultShipping(ProcessType.RentalProcess);

            person.InstallationPriceGroup = PriceGroup.PriceGroup1;
            person.InstallationTax = dc.IxriNoSettings.DefaultTax;
            person.InstallationValuta = dc.CurrentClient.DefaultValuta;

            person.InstallationTerms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.InstallationProcess);
            person.InstallationPayment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.InstallationProcess);
            person.InstallationShipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.InstallationProcess);
            person.InstallationShippingReturn = dc.IxriNoSettings.GetDefaultShipping(ProcessType.InstallationProcess);

            person.ManufacturingPriceGroup = PriceGroup.PriceGroup1;
            person.ManufacturingTax = dc.IxriNoSettings.DefaultTax;
            person.ManufacturingValuta = dc.CurrentClient.DefaultValuta;

            person.ManufacturingTerms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.ManufacturingProcess);
            person.ManufacturingPayment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.ManufacturingProcess);
            person.ManufacturingShipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.ManufacturingProcess);
            person.ManufacturingShippingReturn = dc.IxriNoSettings.GetDefaultShipping(ProcessType.ManufacturingProcess);

            person.SellingPriceGroup = PriceGroup.PriceGroup1;
            person.SellingTax = dc.IxriNoSettings.DefaultTax;
            person.SellingValuta = dc.CurrentClient.DefaultValuta;

            // Selling and purchase receive no ShippingReturn default.
            person.SellingTerms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.SellingProcess);
            person.SellingPayment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.SellingProcess);
            person.SellingShipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.SellingProcess);

            person.CharterPriceGroup = PriceGroup.PriceGroup1;
            person.CharterTax = dc.IxriNoSettings.DefaultTax;
            person.CharterValuta = dc.CurrentClient.DefaultValuta;

            person.CharterTerms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.CharterProcess);
            person.CharterPayment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.CharterProcess);
            person.CharterShipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.CharterProcess);
            person.CharterShippingReturn = dc.IxriNoSettings.GetDefaultShipping(ProcessType.CharterProcess);

            person.PurchasePriceGroup = PriceGroup.PriceGroup1;
            person.PurchaseTax = dc.IxriNoSettings.DefaultTax;
            person.PurchaseValuta = dc.CurrentClient.DefaultValuta;

            person.PurchaseTerms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.PurchaseProcess);
            person.PurchasePayment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.PurchaseProcess);
            person.PurchaseShipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.PurchaseProcess);

            person.ServicePriceGroup = PriceGroup.PriceGroup1;
            person.ServiceTax = dc.IxriNoSettings.DefaultTax;
            person.ServiceValuta = dc.CurrentClient.DefaultValuta;

            person.ServiceTerms = dc.IxriNoSettings.GetDefaultTerms(ProcessType.ServiceProcess);
            person.ServicePayment = dc.IxriNoSettings.GetDefaultPayment(ProcessType.ServiceProcess);
            person.ServiceShipping = dc.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess);
            person.ServiceShippingReturn = dc.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess);

            // The reminder settings have no process type and are looked up by
            // ProcessVariation.Reminder2. Reminders get no price group or tax.
            person.ReminderValuta = dc.CurrentClient.DefaultValuta;
            person.ReminderTerms = dc.IxriNoSettings.GetDefaultTerms(null, ProcessVariation.Reminder2);
            person.ReminderPayment = dc.IxriNoSettings.GetDefaultPayment(null, ProcessVariation.Reminder2);
            person.ReminderShipping = dc.IxriNoSettings.GetDefaultShipping(null, ProcessVariation.Reminder2);
            person.ReminderShippingReturn = dc.IxriNoSettings.GetDefaultShipping(null, ProcessVariation.Reminder2);
        }
    }
}
