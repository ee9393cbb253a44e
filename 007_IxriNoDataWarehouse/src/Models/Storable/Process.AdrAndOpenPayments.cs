/*
 * Adds read-only computed properties to the Process partial class for list and export views: a
 * prepayment test, ADR point sums, descriptions and warning texts, totals and date ranges over
 * open payments and invoice book entries, an effective day factor, a hierarchy parent hashcode,
 * and values taken from the process's partner. Many getters read the shared
 * DataCollection.CurrentInstance on every call, for translations or to resolve the partner by
 * SourceHashcode, so nothing is cached and results follow that instance's current state.
 * OpenPayments, InvoiceBookEntries and OpenEquipments are plain settable lists that callers fill
 * before the sum and column getters are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using Position = IxriNo.DataWarehouse.Models.Storable.Position;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using MimeKit;

namespace IxriNo.DataWarehouse.Models.Storable
{
    using IxriNo.DataWarehouse.Controller;
    public partial class Process : StorableBase, IProcessTemplateList
    {
        #region Properties

        /// <summary>
        /// True only when the variation is one of the four invoice-like variations, a payment is
        /// set and its Value is exactly zero; an Invoice whose payment has Value 0 gives true,
        /// while any other variation with the same payment gives false.
        /// </summary>
        public bool IsPrepayment
        {
            get
            {
                var result = false;

                if ((this.ProcessVariation
                     .In(ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.IncomingInvoice,
                         ProcessVariation.CancelledInvoice)
                     && this._payment != null))
                {
                    // Check if Process.Payment is a Prepayment.
                    if (this._payment.Value == 0)
                    {
                        result = true;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Recomputed by ProcessController over all positions on every read, so ADRSumWarning may
        /// trigger the calculation twice.
        /// </summary>
        public decimal ADRPointSum
        {
            get
            {
                return ProcessController.CalculateADRSum(DataCollection.CurrentInstance, Positions);
            }
        }

        public string ADRPointSumColumn
        {
            get
            {
                // The sum uses the default decimal ToString, so its formatting follows the current
                // culture rather than a fixed pattern.
                return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormADRSum") + " " + this.ADRPointSum.ToString();
            }
        }

        public string ADRDescriptionColumn
        {
            get
            {
                var adrDescription = "";

                // Tracks summaries already used so each distinct ArticleSummary adds its
                // description once; descriptions are joined with no separator, so summaries "A",
                // "A", "B" on three positions give "AB".
                List<ArticleSummary> summaries = new List<ArticleSummary>();

                // Null Positions yields an empty string instead of an exception.
                if (Positions != null)
                {
                    foreach (Position p in Positions)
                    {
                        if (p.ArticleSummary != null
                            && !string.IsNullOrEmpty(p.ArticleSummary.ADRDescription)
                            && !summaries.Contains(p.ArticleSummary))
                        {
                            adrDescription += p.ArticleSummary.ADRDescription;
                            summaries.Add(p.ArticleSummary);
                        }
                    }
                }

                return adrDescription;
            }
        }

        public string UNNumberDescriptionCollection
        {
            get
            {
                return ProcessController.UNAndADRFreightInformationCollectionExport(Positions);
            }
        }

        public string ADRSumWarning
        {
            get
            {
                string message = string.Empty;
                // Thresholds: 1000 or more selects the over-1000 text, above 1 but below 1000 the
                // under-1000 text, and 1 or less returns empty; for example 1000 gives the over
                // text, 1.5 the under text and exactly 1 nothing.
                if (ADRPointSum >= new decimal(1000))
                {
                    message = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ADRPointsumWarningOver1000");
                }
                else if (ADRPointSum > 1)
                {
                    message = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ADRPointsumWarningUnder1000");
                }
                return message;
            }
        }

        #region Markable
        /// <summary>
        /// Plain flags with no logic; they are only set and read by other code.
        /// </summary>
        public bool SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions { get; set; }

        public bool Mark { get; set; }
        #endregion

        #region Open Payments
        public List<IExportable> OpenPayments { get; set; }

        private decimal _openPaymentsSum
        {
            get
            {
                decimal sum = 0;
                // OpenPayments must be assigned before this runs, since Count is read without a
                // null check, and every element must be a ProcessOpenPaymentHelper because the
                // foreach casts each one to that type.
                if (OpenPayments.Count > 0)
                {
                    foreach (ProcessOpenPaymentHelper helper in OpenPayments)
                    {
                        sum += helper.OpenClaims;
                    }
                }
                return sum;
            }
        }

        public string OpenPaymentsSumColumn
        {
            get
            {
                // N2 formats the sum with two decimals and group separators after the translated
                // label and colon.
                return $"{DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ExportSum")}:     {this._openPaymentsSum.ToString("N2")}";
            }
        }

        public DateTime? OpenPaymentsLastDueDate { get; set; }

        public string OpenPaymentsLastDueDateColumn
        {
            get
            {
                string lastDueDate = string.Empty;
                if (OpenPaymentsLastDueDate.HasValue)
                {
                    // With no date, an empty string fills the translated template's placeholder,
                    // so the label still appears.
                    lastDueDate = OpenPaymentsLastDueDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ExportOpenPaymentsLastDueDate"), lastDueDate);
            }
        }
#endregion

#region Invoice Book Entries
        public List<IExportable> InvoiceBookEntries { get; set; }

        private decimal _invoiceBookEntriesSum
        {
            get
            {
                decimal sum = 0;
                // Each entry contributes the TotalPrecalculated of its linked process; a null or
                // empty list gives zero.
                if (InvoiceBookEntries != null && InvoiceBookEntries.Count > 0)
                {
                    foreach (ProcessInvoiceBookEntryHelper helper in InvoiceBookEntries)
                    {
                        sum += helper.Process.TotalPrecalculated;
                    }
                }
                return sum;
            }
        }

        public string InvoiceBookEntriesStartToEndColumn
        {
            get
            {
                if (InvoiceBookEntries != null && InvoiceBookEntries.Count > 0)
                {
                        // Min and Max over the nullable Date skip null dates, and if every date is
                        // null the ?. yields null, which string.Format writes as empty text.
                        return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ExportInvoiceBookEntriesStartToEnd"),
                                                (InvoiceBookEntries.Min(i => (i as ProcessInvoiceBookEntryHelper).Date))?.ToString("dd.MM.yyy"),
                                                (InvoiceBookEntries.Max(i => (i as ProcessInvoiceBookEntryHelper).Date))?.ToString("dd.MM.yyy"));
                }
                return string.Empty;
            }
        }
#endregion
#region Open Equipments

        public List<IExportable> OpenEquipments { get; set; }

#endregion Open Equipments

        /// <summary>
        /// Fetched fresh from the data collection by this process's Hashcode on every read.
        /// </summary>
        public List<Mail> Mails => DataCollection.CurrentInstance.GetMailsForProcess(this.Hashcode);

        public decimal? EffectiveDayFactor
        {
            get
            {
                // Default and override factors are rounded to two decimals with Math.Round's
                // default to-even midpoint rule (1.125 becomes 1.12); any other day factor type
                // returns the charged-day count from WorkingDays without rounding.
                if (DayFactorType == PositionDayFactorType.Default)
                {
                    return Math.Round(DayFactorPrecalculated, 2);
                }

                if (DayFactorType == PositionDayFactorType.OverrideDayFactor)
                {
                    return Math.Round(OverwrittenDayFactor, 2);
                }

                return WorkingDay.GetAmountChargedDays(WorkingDays);
            }
        }

        public string HierarchyProcessParentHashcode
        {
            get
            {
                // A root process has no parent; otherwise an empty source falls back to the root
                // hashcode, and a set source wins. A child with empty source under root R returns
                // R.
                if (RootProcessHashcode == Hashcode) {
                    return null;
                }

                if (string.IsNullOrEmpty(SourceProcessHashcode) && !string.IsNullOrEmpty(RootProcessHashcode))
                {
                    return RootProcessHashcode;
                }
                else
                {
                    return SourceProcessHashcode;
                }
            }
        }
        /// <summary>
        /// Die Eigenschaft IsPartOfCLientOrder ist für die Anzeige in der Listendarstellung von Bestellungen
        /// und Aufträgen wichtig.
        /// Wir prüfen hier ob der Partner des Processes in den Clients enthalten ist.
        /// Des weiteren ist die Prüfung für ManufacturingProcesse nicht relevant.
        /// Wenn das Result true ergibt ist der Process Bestandteil eines Clients. Damit wird auch das Icon im DataGrid
        /// dann in der entsprechenden Spalte angezeigt.
        /// </summary>
        public bool IsPartOfClientOrder
        {
            get
            {
                var result = false;
                // Matches on the partner's SourceHashcode against each client's customer or
                // supplier Hashcode; manufacturing processes and processes without a partner
                // always give false.
                if (this.Person != null && this.ProcessType != ProcessType.ManufacturingProcess)
                {
                    result = DataCollection.CurrentInstance.Clients.Any(c =>
                        (c.Customer != null && c.Customer.Hashcode == this.Person.SourceHashcode)
                        || (c.Supplier != null && c.Supplier.Hashcode == this.Person.SourceHashcode));
                }
                return result;
            }
        }

        public bool IsDunningBlockActive
        {
            get
            {
                // True whenever any DunningBlockInfo is attached, whatever its contents.
                return DunningBlockInfo != null;
            }
        }

        /// <summary>
        /// Gets the key account manager column.
        /// </summary>
        /// <value>The key account manager column.</value>
        public string KeyAccountManagerFieldService
        {
            get
            {
                var keyAccountManagerFieldService = "";

                if (this.Person != null)
                {
                    // Resolves the partner's record by SourceHashcode; an empty string is returned
                    // when there is no partner, no resolved record or no key account manager.
                    var person = DataCollection.CurrentInstance.GetPerson(this.Person.SourceHashcode, true);

                    if (person != null && person.KeyAccountManagerFieldService != null)
                    {
                        keyAccountManagerFieldService = person.KeyAccountManagerFieldService.FirstnameLastname;
                    }
                }

                return keyAccountManagerFieldService;
            }
        }

        /// <summary>
        /// Gets the mobile number of the key account manager.
        /// </summary>
        /// <value>The mobile number of the key account manager.</value>
        public string KeyAccountManagerFieldServiceMobileNumber
        {
            get
            {
                var keyAccountManagerFieldServiceMobileNumber = "";

                if (this.Person != null)
                {
                    // Same lookup as KeyAccountManagerFieldService, returning the manager's Mobile
                    // instead of the name.
                    var person = DataCollection.CurrentInstance.GetPerson(this.Person.SourceHashcode, true);

                    if (person != null && person.KeyAccountManagerFieldService != null)
                    {
                        keyAccountManagerFieldServiceMobileNumber = person.KeyAccountManagerFieldService.Mobile;
                    }
                }

                return keyAccountManagerFieldServiceMobileNumber;
            }
        }

        public bool PersonOnlyPrintedInvoice
        {
            get
            {
                var onlyPrintedInvoice = false;

                if (this.Person != null)
                {
                    // Falls back to false when the partner or its resolved record is missing.
                    var person = DataCollection.CurrentInstance.GetPerson(this.Person.SourceHashcode, true);
                    if (person != null)
                    {
                        onlyPrintedInvoice = person.OnlyPrintedInvoice;
                    }
                }

                return onlyPrintedInvoice;
            }
        }
        #endregion
    }
}
