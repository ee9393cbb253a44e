/*
 * Turns a named export-template key into the value a template shows for one process. A single
 * if/else chain compares the key case-sensitively against fixed names, and the first branch whose
 * whole condition holds wins. Matched branches build text from translations, the configured date
 * format, related records looked up in DataCollection.CurrentInstance, and placeholder replacement
 * through ExportableController. Any key that no branch handles falls back to a lookup by property
 * path, then to the custom PropertyValues by property name, and bool, StatusColor and several
 * entity types are turned into plain values. A null result comes back as an empty string, and any
 * exception is logged together with the key and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using System.Globalization;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
    {
        /// <summary>
        /// Unterstützt Exportvorlagen
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetProperty(string key)
        {
            // The whole lookup sits inside the try, so a failure in any branch (a lookup, a format
            // call, First on an empty sequence) is logged with the requested key before it reaches
            // the caller.
            try
            {
                // Stays null when the matching branch assigns nothing, for example an uncancelled
                // process asked for "Cancelled"; the check at the end then returns string.Empty.
                object obj = null;

                // Several later branches pair the key test with a null check, so a known key can
                // still fall through; for example "Identifier" with a null Identifier matches no
                // branch and ends in the generic path lookup at the bottom. For the two incoming
                // variations the receipt number is returned in place of the own identifier.
                if (string.Compare(key, "OriginalIdentifier") == 0)
                {
                    //Ausnahmen
                    if (ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                        obj = ReceiptNumber;
                    else
                        obj = Identifier;

                }
                else if (string.Compare(key, "ExportShortIdentifier") == 0)
                {

                    // A cancelled process gets the literal prefix "S " before its identifier, so
                    // an identifier "R-100" exports as "S R-100".
                    if (IsCancelled)
                        obj = string.Format("S {0}",Identifier);
                    else
                        obj = Identifier;

                }
                else if (string.Compare(key, "Identifier") == 0 && Identifier != null)
                {
                    // The translated "IsCancelled" label and a space are put before the identifier
                    // only when both IsCancelled and IsLegacyCancelled are set; a cancelled
                    // process without the legacy flag shows the bare identifier.
                    if (IsCancelled && IsLegacyCancelled)
                        obj = string.Format("{0} {1}", Configuration.TranslationCollection.GetTranslation("IsCancelled"), Identifier);
                    else
                        obj = Identifier;

                }
                else if (string.Compare(key, "RootIdentifier") == 0 && !string.IsNullOrEmpty(RootProcessHashcode))
                {

                    // Resolves the root process through the shared current data collection; if
                    // there is no current instance or the hashcode finds nothing, obj stays null
                    // and an empty string is returned.
                    var proc = DataCollection.CurrentInstance != null ? DataCollection.CurrentInstance.GetProcess(RootProcessHashcode) : null;

                    if (proc != null)
                        obj = proc.Identifier;

                }
                else if (string.Compare(key, "ProcessType") == 0 && ProcessType != null)
                {
                    //Ausnahmen
                    obj = ProcessType.DisplayNameTranslated;
                }
                else if (string.Compare(key, "ProcessVariation") == 0 && ProcessVariation != null)
                {
                    //Ausnahmen
                    obj = ProcessVariation.DisplayNameTranslated;
                }
                else if (string.Compare(key, "Cancelled") == 0)
                {

                    // Only a cancelled process yields the translated label; otherwise the result
                    // is an empty string, so a template can print the field unconditionally.
                    if (IsCancelled)
                    {
                        obj = Configuration.TranslationCollection.GetTranslation("IsCancelled");
                    }

                }
                else if (string.Compare(key, "IsCancelProcess") == 0)
                {

                    // Gives the same translated text as "Cancelled" but is driven by
                    // IsCancelProcess, so a cancelling document can be marked separately from the
                    // document it cancels.
                    if (IsCancelProcess)
                    {
                        obj = Configuration.TranslationCollection.GetTranslation("IsCancelled");
                    }

                }
                else if (string.Compare(key, "Tax") == 0 && Tax != null)
                {

                    // Gives the tax object's own string form, while "Tax.TaxKey" and
                    // "TaxDescription" expose single parts of it.
                    obj = Tax.ToString();
                }
                else if (string.Compare(key, "Tax.TaxKey") == 0 && Tax != null)
                {

                    // The null-conditional means a tax without a key yields null, which ends as an
                    // empty string.
                    obj = Tax.TaxKey?.ToString();
                }
                else if (string.Compare(key, "TaxDescription") == 0 && Tax != null)
                {
                    //Ausnahmen
                    obj = Tax.DescriptionTranslated;
                }
                else if (string.Compare(key, "Shipping") == 0 && Shipping != null)
                {
                    //Ausnahmen
                    obj = Shipping.TextTranslated;
                }
                else if (string.Compare(key, "ShippingFormatted") == 0 && Shipping != null)
                {
                    //Ausnahmen
                    obj = Shipping.TextTranslated?.Replace(System.Environment.NewLine, " \\line ");
                }
                else if (string.Compare(key, "ShippingReturn") == 0 && ShippingReturn != null)
                {
                    // Plain text keeps its line breaks; the "Formatted" variants of shipping,
                    // return shipping, payment description and terms replace each
                    // Environment.NewLine with " \line " (the RTF line-break control word) so the
                    // text stays multi-line inside RTF output.
                    obj = ShippingReturn.TextTranslated;
                }
                else if (string.Compare(key, "ShippingReturnFormatted") == 0 && ShippingReturn != null)
                {
                    //Ausnahmen
                    obj = ShippingReturn.TextTranslated?.Replace(System.Environment.NewLine, " \\line ");
                }
                else if (string.Compare(key, "ShippingName") == 0 && Shipping != null)
                {
                    //Ausnahmen
                    obj = Shipping.NameTranslated;
                }
                else if (string.Compare(key, "ShippingReturnName") == 0 && ShippingReturn != null)
                {
                    //Ausnahmen
                    obj = ShippingReturn.NameTranslated;
                }
                else if (string.Compare(key, "Payment") == 0 && Payment != null)
                {
                    //Ausnahmen
                    obj = Payment.NameTranslated;
                }
                else if (string.Compare(key, "PaymentDescriptionFormatted") == 0 && Payment != null)
                {
                    //Ausnahmen
                    obj = Payment.DescriptionTranslated?.Replace(System.Environment.NewLine, " \\line ");
                }
                else if (string.Compare(key, "PaymentDescription") == 0 && Payment != null)
                {
                    //Ausnahmen
                    obj = Payment.DescriptionTranslated;
                }
                else if (string.Compare(key, "Terms") == 0 && Terms != null)
                {
                    //Ausnahmen
                    obj = Terms.TextTranslated;
                }
                else if (string.Compare(key, "TermsFormatted") == 0 && Terms != null)
                {
                    //Ausnahmen
                    obj = Terms.TextTranslated?.Replace(System.Environment.NewLine, " \\line ");
                }
                else if (string.Compare(key, "PreText") == 0 && PreText != null && PreText.TextFormattedTranslated != null)
                {
                    // Placeholders in the pre-text are resolved against this process and the
                    // current data collection; the branch is only taken when the translated
                    // formatted text exists.
                    obj = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, this, PreText.TextFormattedTranslated);

                    
                }
                else if (string.Compare(key, "PostText") == 0 && PostText != null && PostText.TextFormattedTranslated != null)
                {
                    // Same placeholder resolution as the pre-text, applied to the post-text.
                    obj = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, this, PostText.TextFormattedTranslated);

                    
                }
                else if (string.Compare(key, "FormattedTextString") == 0)
                {
                    // Unlike the pre- and post-text keys, this branch has no null guard on
                    // FormattedTextString.
                    obj = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, this, FormattedTextString);
                }
                else if (string.Compare(key, "DayFactorPrecalculated") == 0)
                {
                    // "N2" uses the current culture, so a factor of 1.5 is shown as "1.50" or
                    // "1,50" depending on the culture's decimal separator.
                    obj = DayFactorPrecalculated.ToString("N2");

                }
                else if (string.Compare(key, "Positions") == 0 && Positions != null)
                {

                    // Returns a new list sorted by Pos for row output; the Positions collection
                    // itself is not reordered.
                    obj = Positions.OrderBy(pos => pos.Pos).ToList();
                }
                else if (string.Compare(key, "DownPayments") == 0)
                {
                    // Passed through without a null check; a null list ends as an empty string.
                    obj = DownPayments;
                }
                else if (string.Compare(key, "OpenPayments") == 0 && OpenPayments != null)
                {

                    // The collection object is returned unchanged for the template to iterate.
                    obj = OpenPayments;
                }
                else if (string.Compare(key, "InvoiceBookEntries") == 0 && InvoiceBookEntries != null)
                {

                    // Passed through unchanged; the key is only matched while the collection is
                    // not null.
                    obj = InvoiceBookEntries;
                }
                else if (string.Compare(key, "Timetable") == 0 && Timetable != null)
                {

                    // Drops entries whose NotNeeded is true (null and false stay), sorts by Start
                    // and then by category SortOrder; an entry without a category sorts with a
                    // null key, which comes first among entries with an equal Start.
                    obj = Timetable.Where(te => te.NotNeeded != true).OrderBy(t => t.Start).ThenBy(t => t.TimeTableCategory?.SortOrder).ToList();
                }
                else if (string.Compare(key, "Collisions") == 0 && Collisions != null)
                {

                    // The collection is handed to the template as is.
                    obj = Collisions;
                }
                else if (string.Compare(key, "SortableDate") == 0)
                {

                    // Year, month and day with zero padding, so the text sorts in the same order
                    // as the dates; a missing date gives an empty string.
                    obj = Date == null ? string.Empty : Date.Value.ToString("yyyyMMdd");
                }
                else if (string.Compare(key, "Date") == 0)
                {

                    // Uses the configured short date format; a missing date is turned into an
                    // empty string here rather than at the end.
                    obj = Date == null ? string.Empty : Date.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                else if (string.Compare(key, "DeliveryDate") == 0)
                {

                    // Same formatting and empty-string rule as "Date".
                    obj = DeliveryDate == null ? string.Empty : DeliveryDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                else if (string.Compare(key, "PickupDate") == 0)
                {

                    // Same formatting and empty-string rule as "Date".
                    obj = PickupDate == null ? string.Empty : PickupDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                else if (string.Compare(key, "DeliveryDateConfirmed") == 0)
                {
                    //Ausnahmen
                    obj = DeliveryDateConfirmed ? "✓" : "✗";
                }
                //Servicedevice
                else if (string.Compare(key, "ServiceDevicePosition.Name") == 0)
                {

                    // Reads only the first service device position and needs at least one article
                    // in it; when the first position is missing, the lifted comparison null > 0 is
                    // false and the result is an empty string.
                    obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 ? ServiceDevicePositions.FirstOrDefault()?.ArticleSummary?.NameTranslated : string.Empty;


                }
                else if (string.Compare(key, "ServiceDevicePosition.Serial") == 0)
                {

                    // Takes the serial number from the first article of the first service device
                    // position; the Count check keeps First from throwing.
                    obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.SerialNumber : string.Empty;


                }
                else if (string.Compare(key, "ServiceDevicePosition.Condition") == 0)
                {

                    // First looks for the condition recorded for this process, matching
                    // ArticleConditions by Hashcode; counting the matches before First keeps First
                    // from throwing when none exists.
                    obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions != null && (ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.Count(ac => ac.Process?.Hashcode == Hashcode) ?? 0) > 0 ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.First(ac => ac.Process?.Hashcode == Hashcode).Condition : string.Empty;
                    // If no condition for this process exists or its text is empty, falls back to
                    // the condition held directly on the position's first article.
                    if (obj == null || string.IsNullOrEmpty(obj.ToString()))
                        obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition != null ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition.Condition : string.Empty;

                }
                else if (string.Compare(key, "ServiceDevicePosition.Accessories") == 0)
                {

                    // Same two-step lookup as the condition key, reading Accessories: first the
                    // entry recorded for this process, then the article's own condition.
                    obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions != null && (ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.Count(ac => ac.Process?.Hashcode == Hashcode) ?? 0) > 0 ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.First(ac => ac.Process?.Hashcode == Hashcode).Accessories : string.Empty;
                    if (obj == null || string.IsNullOrEmpty(obj.ToString()))
                        obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition != null ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition.Accessories : string.Empty;

                }
                else if (string.Compare(key, "ServiceDevicePosition.Packaging") == 0)
                {

                    // Same two-step lookup, reading Packaging.
                    obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions != null && (ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.Count(ac => ac.Process?.Hashcode == Hashcode) ?? 0) > 0 ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.First(ac => ac.Process?.Hashcode == Hashcode).Packaging : string.Empty;
                    if (obj == null || string.IsNullOrEmpty(obj.ToString()))
                        obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition != null ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition.Packaging : string.Empty;

                }
                else if (string.Compare(key, "ServiceDevicePosition.Flaws") == 0)
                {

                    // Same two-step lookup, reading Flaws.
                    obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions != null && (ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.Count(ac => ac.Process?.Hashcode == Hashcode) ?? 0) > 0 ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.First(ac => ac.Process?.Hashcode == Hashcode).Flaws : string.Empty;
                    if (obj == null || string.IsNullOrEmpty(obj.ToString()))
                        obj = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition != null ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition.Flaws : string.Empty;

                }
                else if (string.Compare(key, "ServiceDevicePosition.Properties") == 0)
                {

                    // Same process-specific lookup, but yields the condition's property list, or
                    // null when nothing matches.
                    var conditionProperties = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions != null && (ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.Count(ac => ac.Process?.Hashcode == Hashcode) ?? 0) > 0 ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().Article?.ArticleConditions.First(ac => ac.Process?.Hashcode == Hashcode).ArticleConditionProperties : null;
                    // An empty list triggers the fallback as well as a null one, so a
                    // process-specific condition without properties does not hide the article's
                    // own properties.
                    if (conditionProperties == null || conditionProperties.Count == 0)
                        conditionProperties = ServiceDevicePositions != null && ServiceDevicePositions.FirstOrDefault()?.Articles.Count > 0 && ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition != null ? ServiceDevicePositions.FirstOrDefault()?.Articles.First().ArticleCondition.ArticleConditionProperties : null;


                    if (conditionProperties != null)
                    {
                        // Sorts by Name even though each line prints FormName, so the printed
                        // order follows Name.
                        conditionProperties = conditionProperties.OrderBy(p => p.Name).ToList();

                        var sb = new StringBuilder();

                        // Writes one line per property as "FormName Value"; AppendLine leaves a
                        // trailing line break after the last entry.
                        foreach (var condProp in conditionProperties)
                            sb.AppendLine(string.Format("{0} {1}", condProp.FormName, condProp.Value));
                        // Two properties give two lines of text; a found but empty list gives an
                        // empty string.
                        obj = sb.ToString();
                    }
                    else
                        obj = string.Empty;

                }
                //Belegdetails

                else if (string.Compare(key, "SubTotalNotDiscounted") == 0)
                {

                    // Passes through the value of the net column property.
                    obj = SubtotalNotDiscountedColumn;
                }
                else if (string.Compare(key, "SubTotalGrossNotDiscounted") == 0)
                {

                    // Passes through the value of the gross column property.
                    obj = SubtotalNotDiscountedGrossColumn;
                }
                else if (string.Compare(key, "BillCollectionDate") == 0)
                {

                    // Passes through the column property as is.
                    obj = BillCollectionDateColumn;
                }
                else if (string.Compare(key, "ReceiptNumber") == 0)
                {

                    // Returns the stored receipt number without the incoming-variation exception
                    // used by "OriginalIdentifier".
                    obj = ReceiptNumber;
                }
                else if (string.Compare(key, "ReceiptDate") == 0)
                {
                    //Ausnahmen

                    if (ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                        obj = ReceiptDate ?? Date;
                    else
                        obj = Date;

                }
                else if (string.Compare(key, "ReceiptDocument") == 0)
                {

                    // Passes through the stored document object.
                    obj = ReceiptDocument;
                }
                else if (string.Compare(key, "FinancialAccountingExportText") == 0)
                {

                    // Cancelled and cancelling processes take the translated format with the
                    // source identifier; with no source process the argument is null, which
                    // string.Format renders as empty.
                    if (IsCancelled || IsCancelProcess)
                    {
                        obj = string.Format(Configuration.TranslationCollection.GetTranslation("FinancialAccountingExportCancelledFormatText"), SourceProcess?.Identifier);
                    }
                    else
                    {

                        // Credit notes with a known source cite it. Otherwise, when a payment
                        // exists, the text is "ExportDue" translation, a space, then "<validity>
                        // <discount> / " only if Payment.Discount > 0, then the due date, " | "
                        // and the payment name; adding null to a string adds nothing.
                        if ((ProcessVariation == ProcessVariation.CreditNote || ProcessVariation == ProcessVariation.IncomingCreditNote) && SourceProcess != null)
                        {
                            obj = string.Format(Configuration.TranslationCollection.GetTranslation("FinancialAccountingExportCreditNoteFormatText"), SourceProcess.Identifier);
                        }
                        else if (Payment != null)
                            obj = Configuration.TranslationCollection.GetTranslation("ExportDue") + " " +
                                  (Payment.Discount > 0
                                      ? SkontoValidityColumn +
                                        " " + PaymentDiscountColumn + " / "
                                      : null) + InvoiceDueDateColumn + " | " + Payment.Name;
                    }

                }
                else if (string.Compare(key, "PaymentShortText") == 0)
                {

                    // Builds the same payment text as the last case of
                    // "FinancialAccountingExportText", without the cancellation and credit-note
                    // cases; with no payment the result is an empty string.
                    if (Payment != null)
                        obj = Configuration.TranslationCollection.GetTranslation("ExportDue") + " " +
                              (Payment.Discount > 0
                                  ? SkontoValidityColumn +
                                    " " + PaymentDiscountColumn + " / "
                                  : null) + InvoiceDueDateColumn + " | " + Payment.Name;

                }
                else if (string.Compare(key, "CashRegisterQrCode") == 0)
                {

                    // Without a cash register entry this returns null directly, bypassing the
                    // empty-string conversion at the end, so this key alone can hand a caller
                    // null.
                    if (CashRegisterEntry != null)
                        obj = CashRegisterEntry.QrCode();
                    else
                        return null;
                }
                else if (string.Compare(key, "DebitCreditMark") == 0)
                {
                    // When the total is negated, the marks are swapped: a debit value shows the
                    // credit mark and a credit value the debit mark.
                    if (TotalValueNegatedDatev)
                    {
                        if (IsDebitValue)
                            obj = Configuration.TranslationCollection.GetTranslation(
                                "CreditMark");
                        else if (IsCreditValue)
                            obj = Configuration.TranslationCollection.GetTranslation(
                                "DebitMark");
                    }

                    // The unswapped case; if neither IsDebitValue nor IsCreditValue holds, no mark
                    // is set and an empty string is returned.
                    if (!TotalValueNegatedDatev)
                    {
                        if (IsDebitValue)
                            obj = Configuration.TranslationCollection.GetTranslation(
                                "DebitMark");
                        else if (IsCreditValue)
                            obj = Configuration.TranslationCollection.GetTranslation(
                                "CreditMark");
                    }
                }

                else if (string.Compare(key, "TimetableText") == 0)
                {

                    // Builds the timetable text through TimetableController from the unfiltered
                    // Timetable collection.
                    obj = TimetableController.TimetableToText(Timetable);
                }
                else if (string.Compare(key, "FormattedTimetableText") == 0)
                {

                    // Same text as "TimetableText", passed through the RTF unicode escaping so it
                    // can be put into RTF output.
                    obj = ExportFileController.GetRtfUnicodeEscapedString(TimetableController.TimetableToText(Timetable), true);
                }
                else if (string.Compare(key, "CrewText") == 0)
                {

                    // Delegates to CrewToText in another part of the class.
                    obj = CrewToText();
                }
                else if (string.Compare(key, "ProjectManager.Signature") == 0)
                {

                    // The project manager's user record is looked up in PersonUser by its
                    // SourceHashcode before the signature is built.
                    if (ProjectManager != null)
                    {
                        var user = DataCollection.CurrentInstance.PersonUser[ProjectManager?.SourceHashcode];
                        obj = GetUserSignature(user);
                    }
                }
                else if (string.Compare(key, "Agent.Signature") == 0)
                {

                    //Verkäufer

                    if (Agent != null)
                    {
                        // Same signature lookup as for the project manager, keyed by the agent's
                        // SourceHashcode.
                        var user = DataCollection.CurrentInstance.PersonUser[Agent?.SourceHashcode];
                        obj = GetUserSignature(user);
                    }
                }
                else if (string.Compare(key, "Client.VATDocument") == 0)
                {

                    if (Client != null)
                    {

                        // The client's documents are loaded first so the document property below
                        // is filled before it is read.
                        Client.LoadDocuments(false);

                        obj = Client.VATDocument;
                    }
                }
                else if (string.Compare(key, "Client.RegisterExtractDocument") == 0)
                {

                    if (Client != null)
                    {

                        // Loads documents the same way before reading the register extract.
                        Client.LoadDocuments(false);

                        obj = Client.RegisterExtractDocument;
                    }
                }
                else if (string.Compare(key, "ProcessProject.Name") == 0)
                {

                    // Needs a project hashcode; without one, or if the lookup returns null, the
                    // result is an empty string.
                    if (!string.IsNullOrEmpty(ProcessProjectHashcode))
                    {
                        // Looked up in the shared ProcessProjects collection of the current data
                        // collection.
                        var processProject = DataCollection.CurrentInstance.ProcessProjects[ProcessProjectHashcode];

                        // Only the project name is returned.
                        if (processProject != null) obj = processProject.Name;
                    }
                }
                else if (string.Compare(key, "ProcessProject.Number") == 0)
                {

                    // Same project lookup as for the name.
                    if (!string.IsNullOrEmpty(ProcessProjectHashcode))
                    {
                        // The same shared collection lookup is repeated for this key.
                        var processProject = DataCollection.CurrentInstance.ProcessProjects[ProcessProjectHashcode];

                        // Only the project number is returned.
                        if (processProject != null) obj = processProject.Number;
                    }
                }
                else if (string.Compare(key, "ReturnDeliveryDate") == 0)
                {
                    // Loads the root process before the scan below; when there is no root hashcode
                    // nothing is loaded and the filter compares against that empty value.
                    if (!string.IsNullOrEmpty(RootProcessHashcode))
                        DataCollection.CurrentInstance.Processes.EnsureLoaded(RootProcessHashcode.SingleObjectToList(), LoadingOptions.Default);

                    // Collects every loaded process that shares this root, is a return delivery
                    // and has a date.
                    var processes = DataCollection.CurrentInstance.Processes.Where(p => p.RootProcessHashcode == RootProcessHashcode && p.ProcessVariation == ProcessVariation.ReturnDelivery && p.Date != null).ToList();


                    // No matching return delivery leaves obj null, giving an empty string.
                    if (processes != null && processes.Count > 0)
                    {
                        // The earliest return delivery date is used, formatted with the short date
                        // format from the data collection's configuration.
                        var date = processes.Min(p => p.Date);
                        obj = date.HasValue ? date.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat) : null;
                    }
                }
                else if (string.Compare(key, "PostingText") == 0)
                {

                    // Built only from an existing project with a non-empty name.
                    if (!string.IsNullOrEmpty(ProcessProjectHashcode))
                    {
                        var processProject = DataCollection.CurrentInstance.ProcessProjects[ProcessProjectHashcode];
                        // The null-conditional covers a hashcode that finds no project.
                        var text = processProject?.Name;
                        if (!string.IsNullOrEmpty(text))
                        {
                            // Stays empty for every variation except invoice and credit note, and
                            // an empty place means no posting text at all.
                            string place = string.Empty;

                            // Only invoices and credit notes get a prefix, taken from the
                            // variation's short name.
                            if (ProcessVariation == ProcessVariation.CreditNote || ProcessVariation == ProcessVariation.Invoice)
                                place = ProcessVariation.DisplayShortName;

                            // A short name "X" and project "Alpha" give "X-Alpha".
                            if (!string.IsNullOrEmpty(place))
                                obj = place + "-" + text;

                        }
                    }
                }
                else if (string.Compare(key, "TotalValueDatevUS") == 0)
                {

                    // us format
                    if (UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask,
                        "PROCESS", "READ_PRICES"))
                    {
                        // Reached only when the current user holds the PROCESS / READ_PRICES
                        // right; without it the value is an empty string.
                        NumberFormatInfo nfi = new NumberFormatInfo();
                        // A fixed '.' decimal separator, whatever the current culture.
                        nfi.NumberDecimalSeparator = ".";
                        // Without a group separator 1234.5 formats as "1234.50" instead of
                        // "1,234.50".
                        nfi.NumberGroupSeparator = "";
                        // "N2" with this format info always gives two decimals.
                        obj = TotalValueDatev.ToString("N2", nfi);
                    }
                }
                else if (string.Compare(key, "ReceiptDateDatev") == 0)
                {
                    // Uses the same date choice as "ReceiptDate", but only for this formatted
                    // output.
                    DateTime? dt;

                    // Incoming documents prefer their receipt date and fall back to the process
                    // date.
                    if (ProcessVariation.In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
                        dt = ReceiptDate ?? Date;
                    else
                        dt = Date;

                    // Day and month only, two digits each, so the 7th of March gives "0703";
                    // without a date the result is an empty string.
                    obj = dt.HasValue ? dt.Value.ToString("ddMM") : null;

                }
                else if (string.Compare(key, "CreditNoteCanceledSourceIdentifier") == 0)
                {
                    // Other variations return this empty string.
                    var identifier = "";
                    // Applies only to cancelled credit notes, credit notes and cancelled invoices.
                    if (ProcessVariation.In(ProcessVariation.CancelledCreditNote, ProcessVariation.CreditNote, ProcessVariation.CancelledInvoice))
                    {
                        // The source process search is limited to the types named in this list.
                        List<string> list = new List<string>();
                        // One of the two type names the source search accepts.
                        list.Add("INVOICE");
                        // The second type name, used as it stands.
                        list.Add("RELI");
                        // The null-conditional covers a missing source process.
                        identifier = GetSourceProcess(list)?.Identifier;

                        // If no source is found, a translated "NoInvoiceFound" text is shown in
                        // place of an identifier.
                        if (string.IsNullOrEmpty(identifier))
                            identifier = DataCollection.CurrentInstance.GetTranslation("NoInvoiceFound");
                    }
                    // Every path leaves a string here, which may be empty for unlisted variations.
                    obj = identifier;
                }
                else if (string.Compare(key, "BUSchluessel") == 0)
                {

                    // Always the constant "0" for this key.
                    obj = "0";
                }
                else if (string.Compare(key, "Festschreibung") == 0)
                {

                    // Always the constant "0" as well.
                    obj = "0";
                }
                else if (string.Compare(key, "ReceiptDocumentDescription") == 0)
                {

                    // A fixed literal, not a translation, so it is the same in every language.
                    obj = "Rechnungsbeleg";
                }
                else if (string.Compare(key, "InsuranceValue") == 0)
                {

                    // Sums Total over the insurance positions and formats it with "N2"; with no
                    // insurance positions the sum is 0, shown as "0.00" in the current culture.
                    obj = Positions.Where(p => p.PositionType == PositionType.Insurance).Sum(p => p.Total).ToString("N2");
                }
                else if (string.Compare(key, "ReleaseGroupSummary") == 0)
                {

                    // Maps this key to the Comment3 field.
                    obj = Comment3;
                }
                else
                {
                    // Any other key is resolved as a property path on this object.
                    obj = IxriNo.Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);

                    // Only if the path gives null are custom property values searched, matching
                    // Property.Name exactly against the key.
                    if (obj == null && PropertyValues != null)
                    {
                        // The first matching entry wins if several share a name.
                        var pv = PropertyValues.FirstOrDefault(value => value.Property != null && value.Property.Name == key);

                        // The stored value is converted to text according to its property type.
                        if (pv != null) obj = PropertyValue.GetValueAsString(pv.Property.PropertyType, pv.Value);
                    }

                    // Booleans from either source become a check mark or a cross, as with
                    // "DeliveryDateConfirmed".
                    if (obj is bool)
                        obj = ((bool)obj) ? "✓" : "✗";

                    // A status colour is exported as its numeric value, not as the object.
                    if (obj is StatusColor)
                        obj = ((StatusColor)obj).NumericValue;

                    // These entity types are turned into their string form so the template gets
                    // text rather than the object.
                    if (obj is ProcessType || obj is ProcessVariation || obj is Customer || obj is PriceGroup || obj is Currency || obj is ProductionType || obj is Country)
                        obj = obj.ToString();
                }


                // Turns every null result into an empty string; only "CashRegisterQrCode" returns
                // null, and it does so earlier.
                if (obj == null)
                    return string.Empty;

                // The type varies by key: strings, lists, documents or numeric values.
                return obj;
            }
            catch (Exception ex)
            {
                // Logs the exception text with the key appended, so the failing template field can
                // be seen in the log.
                new ExceptionLog(ex + " " + key, Configuration.LogPath, this);

                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }

        }
    }
}
