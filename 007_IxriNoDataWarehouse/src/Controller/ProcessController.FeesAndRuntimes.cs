/*
 * Supplies the fee, ADR, disposition and schedule helpers for processes. Most members are static
 * and independent. Each reads process and position data and either returns a computed value or
 * updates objects in place. SlipProcessRuntimes and SetInvoiceReminderType end by passing the
 * changed process to StoringProcessor.HandleStorable. GetAbsenceProcessesForTransport and the
 * invoice reminder logic load related processes from the database: the first through a stored
 * procedure, the second through ProcessSqlFilter. CalculateProjectFee adds or updates a single
 * project fee position inside the process's own position list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Finds the absence processes linked to a transport through the configured absence
        /// article. If no transport article summary carries the configured absence name, no query
        /// runs and an empty list is returned.
        /// </summary>
        public static List<Process> GetAbsenceProcessesForTransport(DataCollection dataCollection, Transport transport)
        {
            List<Process>     processes          = new List<Process>();
            List<string>      processHashcodes   = new List<string>();
            // The match needs both ArticleType.Transport and the configured name. A crew article
            // with the same name is not used.
            ArticleSummary    absenceArticle     = dataCollection.ArticleSummaries.ToList()
                                                                .FirstOrDefault(s => s.ArticleType == ArticleType.Transport && s.Name == Configuration.ABSENCE_ARTICLE_NAME);
            if (absenceArticle != null)
            {
                string summaryHashcode   = absenceArticle.Hashcode;
                // A null transport is still passed on, as a null hashcode parameter, rather than
                // ending the method early.
                string transportHashcode = transport != null ? transport.Hashcode : null;

            dataCollection.Client.QueueDbStoredProcCommand(
                "PUBLIC_TRANSPORT_GET_ABSENCE_PROCESSES",
                command => {
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@summaryHashcode", summaryHashcode));
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@transportHashcode", transportHashcode));
                    using (var reader = command.ExecuteReader()) {
                        // Only hashcodes are read here. The full Process objects are resolved
                        // afterwards from the in-memory DataCollection.
                        while (reader.Read()) { processHashcodes.Add(ReaderConversion.ToString(reader, "Hashcode")); }
                    }
                });
             // The stored procedure's rows are filtered again by ProcessType. Hashcodes that
             // resolve to other process types are dropped.
             processes = dataCollection.Processes[processHashcodes].Where(p => p.ProcessType == ProcessType.AbsenceProcess).ToList();
            }

            return processes;
        }

        #region CreateTimeRequestForArticle

        /// <summary>
        /// Creiert ein TimeRequest für ArticleInstance
        /// </summary>
        /// <param name="position"></param>
        /// <param name="article"></param>
        /// <param name="crewConfirmationStatus"></param>
        /// <param name="bookingConfirmationStatus"></param>
        public static Models.Storable.TimeRequest CreateTimeRequestForArticle(Models.Storable.Position position, Models.Storable.ArticleInstance article, BookingConfirmationStatus crewConfirmationStatus, BookingConfirmationStatus bookingConfirmationStatus)
        {
            // Requires a non-null position whose FirstWorkingDay and LastWorkingDay hold values,
            // since both are read through .Value. The article may be null, and then only the
            // position-based fields are filled.
            Models.Storable.TimeRequest newTimeRequest = new Models.Storable.TimeRequest();
            newTimeRequest.Article = article;

            if (article != null)
            {
                if (article.Summary?.ArticleType == ArticleType.Crew && article.Person != null)
                {
                    // The cast throws InvalidCastException if a crew article's Person is not
                    // actually a Crew instance.
                    newTimeRequest.Person = (Crew)article.Person;
                }
            }
            if (article != null)
            {
                // Person and Transport are exclusive by article type. A crew article never sets
                // Transport, and a transport article never sets Person.
                if (article.Summary?.ArticleType == ArticleType.Transport && article.Transport != null)
                {
                    newTimeRequest.Transport = article.Transport;
                }

            }


            newTimeRequest.Process    = position.Process;
            newTimeRequest.Position   = position;
            newTimeRequest.CrewConfirmationStatus   = crewConfirmationStatus;
            newTimeRequest.BookingConfirmationStatus = bookingConfirmationStatus;
            // The request spans the position's full working period, from its first working day to
            // its last.
            newTimeRequest.Start      = position.FirstWorkingDay.Value;
            newTimeRequest.End        = position.LastWorkingDay.Value;
            // The flags mark the object as a new in-memory record that is loaded but not yet
            // stored, so storing logic treats it as an insert.
            newTimeRequest.IsLoaded   = true;
            newTimeRequest.IsStored   = false;
            newTimeRequest.HasChanged = false;

            return  newTimeRequest;
        }
        #endregion

        #region CalculationADRSum
        /// <summary>
        /// Calculates ADR Points
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="positions"></param>
        /// <returns></returns>
        public static decimal CalculateADRSum(DataCollection dataCollection, IEnumerable<Models.Storable.Position> positions)
        {
                // Each position with a summary adds the summary's ADR points multiplied by the
                // charged amount. For example, 50 points times 3 units plus 20 points times 2
                // units gives 190. Positions without a summary add nothing. An empty sequence
                // gives 0.
                decimal totalADR = 0;

                foreach (var pos in positions)
                {
                    if (pos.ArticleSummary != null)
                    {
                        totalADR = totalADR + pos.ArticleSummary.ADRPoints * pos.ChargedAmount;
                    }

                }
            return totalADR;
            } 
        #endregion

        /// <summary>
        /// Builds one text line per position that has a summary and a positive charged amount. Each
        /// line is the amount, the UN description and either the ADR points with the weight or the
        /// weight alone. Positions with no ADR points and zero weight produce no line.
        /// </summary>
        public static string UNAndADRFreightInformationCollectionExport(IEnumerable<Models.Storable.Position> positions)
        {
            string desc = string.Empty;
            string adrPointString = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormADRPoints");
            string cargoWeightString = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormCargoWeight");

            StringBuilder sb = new StringBuilder();
            foreach (Models.Storable.Position position in positions)
            {
                if (position.ArticleSummary != null && position.ChargedAmount > 0)
                {
                    desc = "";
                    // Gross weight is preferred. Net weight is used only when gross is exactly
                    // zero.
                    decimal cargoWeight = position.TotalGrossWeight;
                    if(cargoWeight == 0)
                    {
                        cargoWeight = position.TotalNetWeight;

                    }
                    if (position.ADRPoints > 0)
                    {
                        // Unlike CalculateADRSum, this reads ADRPoints from the position, not from
                        // its article summary.
                        desc = $"{adrPointString} {position.ADRPoints} {cargoWeightString} {cargoWeight} kg";
                    }
                    else if (cargoWeight > 0)
                    {
                        desc = $"{cargoWeightString} {cargoWeight} kg";
                    }
                    if (!String.IsNullOrEmpty(desc))
                    {
                        // When UNNumber is null, the interpolation leaves two spaces after the
                        // amount. For example, "3x  ADR 50 ..." becomes "3x ADR 50 ..." after the
                        // final Replace.
                        sb.AppendLine($"{position.ChargedAmount}x {position.ArticleSummary.UNNumber?.DescriptionExportRow} {desc}");
                    }
                }
            }
            // A single Replace pass turns each pair of spaces into one. A run of three or more
            // spaces is only shortened, not fully collapsed.
            return sb.ToString().Replace("  ", " ");
        }

        #region CalculateProjectFee
        /// <summary>
        /// Berechnet die Projektversicherung
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static Models.Storable.Position CalculateProjectFee(Process process)
        {
            // Returns null and leaves any existing fee position untouched when positions are not
            // loaded, the fee is frozen, no scale is set, or the variation is neither Offer nor
            // Confirmation.
            if (process.PositionsLoaded && !process.FreezeProjectFee && process.ProjectFeeScale != null)
            {
                if (process.ProcessVariation == ProcessVariation.Offer || process.ProcessVariation == ProcessVariation.Confirmation)
                {
                    decimal projectFeeScale = process.ProjectFeeScale != null ? process.ProjectFeeScale.Value : 0;
                    // The fee is a percentage of the subtotals of all positions counted in totals,
                    // excluding the fee position itself so its own price does not feed back in.
                    // For example, subtotals of 1000 and 250 at scale 2.5 give 1250 × 2.5 / 100 =
                    // 31.25. decimal.Round uses banker's rounding to two places.
                    decimal singlePrice     = decimal.Round((process.Positions.Where(p => p.PositionType != PositionType.ProjectFee && p.ConsiderInTotalCalculation).Sum(pos => pos.Subtotal) * projectFeeScale) / 100, 2);
                    // Only the first project fee position is reused. A new one is created and
                    // appended only when none exists.
                    Models.Storable.Position projectFeePosition = process.Positions.FirstOrDefault(p => p.PositionType == PositionType.ProjectFee);
                    if (projectFeePosition == null)
                    {
                        projectFeePosition = new Models.Storable.Position();
                        projectFeePosition.IsLoaded = true;
                        projectFeePosition.PositionType = PositionType.ProjectFee;
                        // int.MaxValue gives the fee position the highest possible order value.
                        projectFeePosition.Order = int.MaxValue;
                        projectFeePosition.Name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ProjectFee");
                        projectFeePosition.IgnoreForDelivery = true;
                        projectFeePosition.ShowOnPacklist = false;

                        process.Positions.Add(projectFeePosition);
                    }

                    // A null Summary on the scale clears the article summary. Account, cost
                    // centers and tax are then not recomputed, but the price is still set below.
                    projectFeePosition.ArticleSummary = process.ProjectFeeScale?.Summary;
                    if (projectFeePosition.ArticleSummary != null)
                    {
                        // Zuerst alle Standardinformationen setzen ...
                        PositionController.CopySummaryDataToPosition(projectFeePosition, true, false, true);

                        // ... dann nachträglich überschreiben
                        projectFeePosition.SetAccount(GetIncomeAccountFromArticle(DataCollection.CurrentInstance, process.Person, projectFeePosition.ArticleSummary));
                        // Both cost centers are adjusted for the process's source warehouse,
                        // starting from the summary's defaults.
                        projectFeePosition.CostCenter = CostCenterController.GetWarehouseSpecificCostCenter(DataCollection.CurrentInstance, projectFeePosition.ArticleSummary.CostCenter, process.SourceWarehouse);
                        projectFeePosition.CounterCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(DataCollection.CurrentInstance, projectFeePosition.ArticleSummary.CounterCostCenter, process.SourceWarehouse);

                        // Falls back to the process tax when the account or its tax is missing.
                        projectFeePosition.SetTax(projectFeePosition.Account?.Tax ?? process.Tax , false);
                    }

                    // Price, day factor and amount are set last, so they hold regardless of what
                    // the summary copy wrote. With an amount of 1, the single price is the whole
                    // fee.
                    projectFeePosition.SinglePrice = singlePrice;
                    projectFeePosition.DayFactor = 1;
                    projectFeePosition.ChargedAmount = 1;
                    return projectFeePosition;
                }
            }

            return null;
        }
        #endregion

        #region CalculateInsurance
        /// <summary>
        /// Berechnet die Versicherung
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static Models.Storable.Position CalculateInsurance(Process process)
        {
            // Delegates entirely to TransportInsuranceController. It exists so callers can reach
            // insurance through ProcessController.
            return TransportInsuranceController.CalculateInsurance(process);
        }
        #endregion 
        #region CalculateDispositionProgress
        /// <summary>
        /// Berechnet den Dispo Fortschritt
        /// </summary>
        /// <param name="positions"></param>
        /// <returns></returns>
        public static decimal? CalculateDispositionProgress(IEnumerable<Models.Storable.Position> positions)
        {
            // Returns only the percentage. It is never null, and it is 0 when no qualifying
            // positions exist.
            CalculateDispositionProgress(positions, out decimal totalAmount, out decimal currentAmount, out decimal currentPercent);
            return currentPercent;
        }
        /// <summary>
        /// Berechnet den Dispo Fortschritt
        /// </summary>
        /// <param name="positions"></param>
        /// <param name="totalAmount"></param>
        /// <param name="currentAmount"></param>
        /// <param name="currentPercent"></param>
        public static void CalculateDispositionProgress(IEnumerable<Models.Storable.Position> positions, out decimal totalAmount, out decimal currentAmount, out decimal currentPercent)
        {
            totalAmount = 0;
            currentAmount = 0;
            currentPercent = 0;

            // Positions without a process are dropped first. The first remaining position's
            // process then decides the variation for the whole set.
            List<Models.Storable.Position> positionList = (positions.Where(p => p.Process != null)).ToList();

            // The qualifying article types are rental types followed by selling types, gathered
            // into one list.
            List<Models.Enum.ArticleType> types = DeviceAssignmentStatus.GetRentalArticleTypes();
            types.AddRange(DeviceAssignmentStatus.GetSellingArticleTypes());

            if (positionList != null && positionList.Any())
            {
                if (positionList.FirstOrDefault().Process.ProcessVariation == ProcessVariation.Offer || positionList.FirstOrDefault().Process.ProcessVariation == ProcessVariation.Confirmation)
                {
                    // Counts rental or selling articles that are disposed individually. Mass
                    // articles are excluded. Containers count only when they are offset
                    // containers. Dispo-ignored positions count only if they are amount-limited
                    // container children.
                    List<Models.Storable.Position> positiondispoList = positionList.Where(p =>
                                                                            p.ArticleSummary != null &&
                                                                            types.Contains(p.ArticleSummary.ArticleType) &&
                                                                            (!p.IgnoreForDispo || p.IsAmountLimitedContainerChild) &&
                                                                            p.ArticleSummary.ManagementType != ArticleManagementType.MassArticle &&
                                                                            (p.ArticleSummary.ArticleVariation != ArticleVariation.Container || p.ArticleSummary.IsOffsetContainer)
                                                                            ).ToList();
                    decimal notAssignedAmount = positiondispoList.Sum(p => p.NotAssignedAmount);
                    decimal chargedAmount = positiondispoList.Sum(p => p.ChargedAmount);


                    totalAmount = chargedAmount;
                    // For example, 10 charged with 4 not assigned gives a total of 10, a current
                    // amount of 6 and 100 − 40 = 60 percent.
                    currentAmount = chargedAmount - notAssignedAmount;
                    // The guard avoids division by zero. A zero charged sum keeps 0 percent while
                    // totals stay 0.
                    if (chargedAmount != 0)
                    {
                        currentPercent = 100 - (notAssignedAmount / chargedAmount * 100);
                    }
                }
            }
        } 
        #endregion

        /// <summary>
        /// Maps a process type to the kind of person it addresses. Charter and purchase processes
        /// map to Supplier. Letters and service processes map to null. Every other type, including
        /// a null type, maps to Customer.
        /// </summary>
        public static PersonType GetPersonType(ProcessType processType)
        {
            PersonType personType = PersonType.Customer;

            // Charter, purchase and letter types are matched by their Value string. The service
            // process is compared against the ProcessType.ServiceProcess instance.
            if (processType != null && (processType.Value == "CHARTERPROCESS" || processType.Value == "PURCHASEPROCESS"))
                personType = PersonType.Supplier;
            else if (processType != null && processType.Value == "LETTER")
                personType = null;
            else if (processType != null && processType == ProcessType.ServiceProcess)
                personType = null;

            return personType;
        }

        #region SlipProcessRuntimes
        /// <summary>
        /// Schiebt die Zeiten eines Vorgangs.
        /// </summary>
        /// <param name="process"></param>
        /// <param name="deltaMinutes"></param>
        public static void SlipProcessRuntimes(Process process, int deltaMinutes)
        {
            // Shifts every date of the process by deltaMinutes. For example, −90 moves 10:00 to
            // 08:30. The delivery and expected invoice dates move only when the process has at
            // least one working day.
            if (process.WorkingDays != null && process.WorkingDays.Count > 0)
            {
                foreach (WorkingDay wd in process.WorkingDays)
                {
                    wd.Date = wd.Date.AddMinutes(deltaMinutes);
                    wd.EndDate = wd.EndDate.AddMinutes(deltaMinutes);
                    wd.HasChanged = true;
                }

                if(process.DeliveryDate != null)
                {
                    process.DeliveryDate = process.DeliveryDate.Value.AddMinutes(deltaMinutes);
                }

                if (process.ExpectedInvoiceDate != null)
                {
                    process.ExpectedInvoiceDate = process.ExpectedInvoiceDate.Value.AddMinutes(deltaMinutes);
                }
            }

            if (process.PositionSubGroups != null && process.PositionSubGroups.Count > 0)
            {
                foreach (PositionSubGroup pgroup in process.PositionSubGroups)
                {
                    // Sub-groups are shifted only when they use their own working days. Groups
                    // with any other usage variation keep their dates unchanged.
                    if (pgroup.WorkingDays != null && pgroup.WorkingDays.Count > 0 && pgroup.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays)
                    {
                        foreach (WorkingDay wd in pgroup.WorkingDays)
                        {
                            wd.Date = wd.Date.AddMinutes(deltaMinutes);
                            wd.EndDate = wd.EndDate.AddMinutes(deltaMinutes);
                            wd.HasChanged = true;
                        }
                        pgroup.HasChanged = true;
                    }

                }
            }

            if (process.Positions != null && process.Positions.Count > 0)
            {
                foreach (Models.Storable.Position position in process.Positions)
                {
                    // Positions follow the same rule as sub-groups: only positions with their own
                    // working days are shifted and marked changed.
                    if (position.WorkingDays != null && position.WorkingDays.Count > 0 && position.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays)
                    {
                        foreach (WorkingDay wd in position.WorkingDays)
                        {
                            wd.Date = wd.Date.AddMinutes(deltaMinutes);
                            wd.EndDate = wd.EndDate.AddMinutes(deltaMinutes);
                            wd.HasChanged = true;
                        }
                        position.HasChanged = true;
                    }
                }
            }

            if (process.Timetable != null && process.Timetable.Count > 0)
            {
                foreach (TimetableEntry te in process.Timetable)
                {
                    // Timetable entries are shifted whether or not the process has working days.
                    te.Start = te.Start.AddMinutes(deltaMinutes);
                    te.End = te.End.AddMinutes(deltaMinutes);
                    te.HasChanged = true;
                }
            }

            process.HasChanged = true;
            // Storage is triggered even when nothing was shifted, because the process is always
            // marked changed first.
            StoringProcessor.HandleStorable(process);
        }
        #endregion SlipProcessRuntimes

        /// <summary>
        /// Setzt die Mahnstufen richtig
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="invoice"></param>
        /// <param name="saveInvoice"></param>
        /// <param name="forceSetIsEncashment"></param>
        /// <param name="connectedProcessesPrecalculated"></param>
        public static void SetInvoiceReminderType(DataCollection dataCollection, Process invoice, bool saveInvoice, bool? forceSetIsEncashment = null, List<Process> connectedProcessesPrecalculated = null)
        {
            try
            {
                // Sets InvoiceReminderType from the reminders raised for the invoice. It can copy
                // late payment interest and fees from the latest reminder and optionally store the
                // invoice. Any exception is logged against the invoice and not rethrown.
                if (invoice == null) return;

                Process expectedReminder = null;
                if (invoice.ProcessVariation == ProcessVariation.Invoice || invoice.ProcessVariation == ProcessVariation.ReLi)
                {
                    // Invoices and ReLi processes with no open claims, and every other variation,
                    // are reset to None.
                    if (invoice.OpenClaims > 0 )
                    {
                        // Because && binds tighter than ||, Encashment is kept when it is already
                        // set and no force value is given. It is also set whenever the force value
                        // is true. A force value of false always falls through to reminder
                        // detection.
                        if (invoice.InvoiceReminderType == InvoiceReminderType.Encashment && !forceSetIsEncashment.HasValue || forceSetIsEncashment.GetValueOrDefault())
                        {
                            invoice.InvoiceReminderType = InvoiceReminderType.Encashment;
                        }
                        else
                        {
                            // The precalculated list is used only when the invoice has no root
                            // hashcode. Otherwise it is replaced by the database query below.
                            var connectedProcesses = connectedProcessesPrecalculated;
                            if (expectedReminder == null && !string.IsNullOrEmpty(invoice.RootProcessHashcode))
                            {
                                var processVariations = new List<ProcessVariation> { ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3 };
                                // Loads all Reminder, Reminder2 and Reminder3 processes under the
                                // invoice's root process.
                                connectedProcesses = ProcessSqlFilter.Filter(DataCollection.CurrentInstance, null, true, true, false, false, null, null, null,
                                                    processVariations, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, new List<string> { invoice.RootProcessHashcode }, null, null, null, out int totalCount, null);
                                // Keeps only active reminders that were raised from this invoice.
                                // Archived and cancelled reminders, the invoice itself and other
                                // invoices' reminders are dropped.
                                connectedProcesses = connectedProcesses.Where(p => !p.IsArchived && !p.IsCancelled && p != invoice && !String.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == invoice.RootProcessHashcode && p.SourceProcessBiased == invoice).ToList();
                            }
                            // With no precalculated list and no root hashcode, the list stays null
                            // and the reminder type is left as it was.
                            if (connectedProcesses != null)
                            {
                                // The highest level present wins, checked from Reminder3 down to
                                // Reminder. The newest reminder of that level, by Created,
                                // supplies the fees below.
                                if (connectedProcesses.Any(p => p.ProcessVariation == ProcessVariation.Reminder3))
                                {
                                    invoice.InvoiceReminderType = InvoiceReminderType.Reminder3;
                                    expectedReminder = connectedProcesses.Where(p => p.ProcessVariation == ProcessVariation.Reminder3).OrderByDescending(p => p.Created).FirstOrDefault();
                                }
                                else if (connectedProcesses.Any(p => p.ProcessVariation == ProcessVariation.Reminder2))
                                {
                                    invoice.InvoiceReminderType = InvoiceReminderType.Reminder2;
                                    expectedReminder = connectedProcesses.Where(p => p.ProcessVariation == ProcessVariation.Reminder2).OrderByDescending(p => p.Created).FirstOrDefault();
                                }
                                else if (connectedProcesses.Any(p => p.ProcessVariation == ProcessVariation.Reminder))
                                {
                                    invoice.InvoiceReminderType = InvoiceReminderType.Reminder;
                                    expectedReminder = connectedProcesses.Where(p => p.ProcessVariation == ProcessVariation.Reminder).OrderByDescending(p => p.Created).FirstOrDefault();
                                }
                                else
                                {
                                    invoice.InvoiceReminderType = InvoiceReminderType.None;
                                }
                            }
                        }
                    }
                    else
                    {
                        invoice.InvoiceReminderType = InvoiceReminderType.None;
                    }
                }
                else
                {
                    invoice.InvoiceReminderType = InvoiceReminderType.None;
                }

                if (expectedReminder != null)
                {
                    // Interest and fees are summed from single prices. Each is copied only when
                    // positive, so a zero sum leaves the invoice's earlier value in place.
                    if (expectedReminder.Positions.Any(p => p.PositionType.In(PositionType.LatePaymentInterest, PositionType.Fee )))
                    {
                        decimal latePaymentInterests = expectedReminder.Positions.Where(p => p.PositionType == PositionType.LatePaymentInterest).Sum(p => p.SinglePrice);
                        decimal latePaymentFees = expectedReminder.Positions.Where(p => p.PositionType == PositionType.Fee).Sum(p => p.SinglePrice);
                        if (latePaymentInterests > 0)
                        {
                            invoice.LatePaymentInterestValue = latePaymentInterests;
                        }
                        if (latePaymentFees > 0)
                        {
                            invoice.LatePaymentFeesValue = latePaymentFees;
                        }
                    }
                }

                if (saveInvoice)
                {
                    invoice.HasChanged = true;
                    // The three fields are marked dirty explicitly so the store writes them,
                    // alongside the changed flag.
                    invoice.SetDirty("InvoiceReminderType", true);
                    invoice.SetDirty("LatePaymentInterestValue", true);
                    invoice.SetDirty("LatePaymentFeesValue", true);
                    StoringProcessor.HandleStorable(invoice);
                }

            }
            catch (Exception ex)
            {
                ex.Log(invoice);
            }
        }

    }
}
