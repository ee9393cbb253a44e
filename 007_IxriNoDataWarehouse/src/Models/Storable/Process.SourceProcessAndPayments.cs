/*
 * Part of the Process class. It resolves which earlier process a given process derives from,
 * decides whether invoices and credit notes are still open, and computes debit, credit and
 * not-yet-invoiced amounts. It also renders amounts and addresses as strings for export columns
 * and holds a set of stored fields, including kickback receivers, construction and breakdown
 * dates, and cancellation data. Lookups, translations, date formats and the current user's rights
 * all go through the shared DataCollection.CurrentInstance. Every price column is also gated by
 * the static Configuration through UserRightsController. The address properties call EnsureLoaded
 * on the process collection before searching it, so that related processes are in memory when
 * FirstOrDefault runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Google.Apis.Auth.OAuth2;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.ViewModels;
using RenreTra.Common;
using RenreTra.LocalData;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
    {
        //Gets the source process for both a biased dataflow: left to right and right to left
        
        public Process SourceProcessBiased
        {
            get
            {
                // Sales-side process types. A reminder, cancelled invoice or credit note points
                // back to an invoice ("INVOICE" or "RELI"), a cancelled credit note to a credit
                // note, and a confirmation to an offer. Every other variation, including a null
                // one, falls through to "CONFIRMATION". ServiceProcess is only in this group, so
                // it never reaches the purchase branch below.
                if (ProcessType == ProcessType.RentalProcess ||
                    ProcessType == ProcessType.InstallationProcess ||
                    ProcessType == ProcessType.ManufacturingProcess ||
                    ProcessType == ProcessType.SellingProcess ||
                    ProcessType == ProcessType.ServiceProcess)
                {
                    // The null check comes before In so that a process without a variation skips
                    // this branch instead of calling In on null.
                    if (ProcessVariation != null && ProcessVariation.In(ProcessVariation.Reminder,ProcessVariation.Reminder2, ProcessVariation.Reminder3, ProcessVariation.CancelledInvoice, ProcessVariation.CreditNote))
                    {
                        return GetSourceProcess(new List<string>() {"INVOICE", "RELI"});
                    }
                    if (ProcessVariation == ProcessVariation.CancelledCreditNote)
                    {
                        return GetSourceProcess(new List<string>() {"CREDITNOTE"});
                    }
                    if (ProcessVariation == ProcessVariation.Confirmation)
                    {
                        return GetSourceProcess(new List<string>() {"OFFER"});
                    }
                   
                    return GetSourceProcess(new List<string>() {"CONFIRMATION"});
                }
                // Purchase-side types mirror the sales chain: incoming invoice, incoming credit
                // note, inquiry, and "ORDER" as the fallback. Types in neither group get null
                // without a lookup.
                if (ProcessType == ProcessType.CharterProcess || ProcessType == ProcessType.PurchaseProcess )
                {
                    if (ProcessVariation != null && ProcessVariation.In(ProcessVariation.CancelledIncomingInvoice, ProcessVariation.IncomingCreditNote))
                    {
                        return GetSourceProcess(new List<string>() { "INCOMINGINVOICE" });
                    }
                    if (ProcessVariation == ProcessVariation.CancelledIncomingCreditNote)
                    {
                        return GetSourceProcess(new List<string>() { "INCOMINGCREDITNOTE" });
                    }
                    if (ProcessVariation == ProcessVariation.Order)
                    {
                        return GetSourceProcess(new List<string>() { "INQUIRY" });
                    }
                    return GetSourceProcess(new List<string>() { "ORDER" });
                }
                
                return null;
            }
        }

        public Process SourceProcess
        {
            get
            {
                // This is resolved on every access from the stored hashcode and is not cached. A
                // null or empty hashcode yields null without querying DataCollection.
                if (!string.IsNullOrEmpty(SourceProcessHashcode))
                {
                    return DataCollection.CurrentInstance.GetProcess(SourceProcessHashcode);
                }
                return null;
            }
        }

       
        public List<Position> RemovedPositions
        {
            get { return _removedPositions; }
            // Like the other backed list properties here, assignment goes through SetPropertyField
            // instead of writing the field directly.
            set { SetPropertyField(ref _removedPositions, value);}
        }

        public List<ProcessPayment> ProcessPayments
        {
            get => _processPayments;
            set => SetPropertyField(ref _processPayments, value);
        }

        public List<ProcessPayment> RemovedProcessPayments
        {
            get => _removedProcessPayments;
            set => SetPropertyField(ref _removedProcessPayments, value);
        }

        /// <summary>
        /// True only for an invoice-like process whose residual, computed by CalculateResidualValue
        /// from TotalPrecalculated and PaidClaims, is above zero. A residual of zero or less leaves
        /// the result false.
        /// </summary>
        public bool IsNotPayed
        {
            get
            {
                bool ret = false;
                // Only these outgoing variations are checked: INVOICE, RELI, REMINDER2 and
                // REMINDER3, compared through the variation's string Value.
                if (ProcessType == ProcessType.RentalProcess ||
                    ProcessType == ProcessType.InstallationProcess ||
                    ProcessType == ProcessType.ManufacturingProcess ||
                    ProcessType == ProcessType.SellingProcess ||
                    ProcessType == ProcessType.ServiceProcess)
                {
                    if(ProcessVariation.Value == "INVOICE" || ProcessVariation.Value == "RELI" || ProcessVariation.Value == "REMINDER2" || ProcessVariation.Value == "REMINDER3")
                    {
                            if (CalculateResidualValue(TotalPrecalculated, PaidClaims) > 0)
                        {
                            ret = true;
                        }
                    }
                }

                // ServiceProcess is in both groups, so a service process with an IncomingInvoice
                // variation is judged by this second check. Both checks only ever set ret to true,
                // so either one can make the result true.
                if (ProcessType == ProcessType.PurchaseProcess ||
                    ProcessType == ProcessType.CharterProcess ||
                    ProcessType == ProcessType.ServiceProcess)
                {
                    if (ProcessVariation ==  ProcessVariation.IncomingInvoice && CalculateResidualValue(TotalPrecalculated, PaidClaims) > 0)
                        {
                            ret = true;
                        }
                    }
                return ret;
            }
            set {
                // The setter only stores into _dummyB. The getter always recomputes from the
                // process data, so an assigned value never shows up when the property is read.
                _dummyB = value;
            }
        }

        /// <summary>
        /// True only for a sales-side CreditNote whose residual from TotalPrecalculated and
        /// PaidClaims is above zero. Every other type or variation gives false.
        /// </summary>
        public bool IsOpenCreditNote
        {
            get
            {
                bool ret = false;
                if (ProcessType == ProcessType.RentalProcess ||
                    ProcessType == ProcessType.InstallationProcess ||
                    ProcessType == ProcessType.ManufacturingProcess ||
                    ProcessType == ProcessType.SellingProcess ||
                    ProcessType == ProcessType.ServiceProcess)
                {
                    if (ProcessVariation ==  ProcessVariation.CreditNote && CalculateResidualValue(TotalPrecalculated, PaidClaims) > 0)
                        {
                            ret = true;
                        }
                    }

                return ret;
            }
            // Shares _dummyB with IsNotPayed. Writing this property does not change what either
            // getter returns.
            set { _dummyB = value; }
        }
        
        /// <summary>
        /// Decodes the stored FormattedText bytes with the platform's default encoding. A null byte
        /// array gives an empty string rather than null.
        /// </summary>
        public string FormattedTextString
        {
            get
            {
                if(FormattedText == null)
                    return string.Empty;
                return System.Text.Encoding.Default.GetString(FormattedText);
            }
        }

      
        public List<TrackingIdentifier> TrackingIdentifiers
        {
            get => _trackingIdentifiers;
            set => SetPropertyField(ref _trackingIdentifiers, value);
        }

        public List<TrackingIdentifier> RemovedTrackingIdentifiers
        {
            get => _removedTrackingIdentifiers;
            set => SetPropertyField(ref _removedTrackingIdentifiers, value);
        }

        public List<Position> ServiceDevicePositions
        {
            get
            {
                // Recomputed on each read from the current Positions, so the returned list is a
                // fresh copy and not a live view.
                return GetServicePositionsFromPositions(ProcessType, Positions);
            }
        }

        /// <summary>
        /// Returns an empty list for any process type other than ServiceProcess. In that case
        /// positions is never enumerated. For a service process, only positions whose PositionType
        /// is Service are kept.
        /// </summary>
        public static List<Position> GetServicePositionsFromPositions(ProcessType processType, IEnumerable<Position> positions)
        {
            
            // Starting from an empty list means the ToList call below is valid on both paths. The
            // Where is deferred until ToList runs.
            var servicePositions = new List<Position>() as IEnumerable<Position>;
                
            if (processType == ProcessType.ServiceProcess)
            {
                servicePositions = positions.Where(p => p.PositionType == PositionType.Service);
            }
            

            return servicePositions.ToList();
        }

        public string ShippingTimes
        {
            get
            {
                // The formatting of WorkingDays into a display string is left entirely to
                // WorkingDayController.
                return WorkingDayController.GetShippingTimesString(WorkingDays);
            }
        }

        
        public decimal ArticleSummaryAmountCache
        {
            get => _articleSummaryAmountCache;
            set
            {
                SetPropertyField(ref _articleSummaryAmountCache, value);
            }
        }

        /// <summary>
        /// Static, so one configuration is shared by every Process instance. Each export column
        /// property below passes it to the READ_PRICES rights check.
        /// </summary>
        public static Configuration Configuration { get; set; }
      
        public BasicNodeNetwork<Position, PositionFollowUpNodeConnection> FollowUpPositionNodeNetwork
        {
            get => _followUpPositionNodeNetwork;
            set => SetPropertyField(ref _followUpPositionNodeNetwork, value);
        }
                  
        public BasicNodeNetwork<Process, ProcessNodeConnection> FollowUpProcessNodeNetwork
        {
            get => _followUpProcessNodeNetwork;
            set => SetPropertyField(ref _followUpProcessNodeNetwork, value);
        }

        public decimal TempInvoicedTotal
        {
            get => _tempInvoicedTotal;
            set => SetPropertyField(ref _tempInvoicedTotal, value);
        }

        /// <summary>
        /// A plain auto-property with no StorableProperty attribute and no SetPropertyField call,
        /// unlike the stored members further down.
        /// </summary>
        public bool TotalValueNegatedDatev { get; set; }

        /// <summary>
        /// The cancellation flag handed on is true if the process is cancelled or is itself a
        /// cancel process, so both count the same for the debit/credit decision.
        /// </summary>
        public bool IsDebitValue => CheckIfIsDebitValue(ProcessType, ProcessVariation, IsCancelled || IsCancelProcess);

        public bool IsCreditValue => CheckIfIsCreditValue(ProcessType, ProcessVariation, IsCancelled || IsCancelProcess);

        /// <summary>
        /// Null whenever the process is not a debit value. Otherwise CalculateDebitValue computes
        /// it from the positions and process discount, using the same combined cancellation flag.
        /// </summary>
        public decimal? DebitValue => IsDebitValue ? CalculateDebitValue(ProcessType, ProcessVariation, Positions, ProcessDiscount, IsCancelled || IsCancelProcess) : null;

        public decimal? CreditValue => IsCreditValue ? CalculateCreditValue(ProcessType, ProcessVariation, Positions, ProcessDiscount, IsCancelled || IsCancelProcess) : null;        


        /// <summary>
        /// Empty when there is no debit value or the current user lacks the "PROCESS"/"READ_PRICES"
        /// right. The "0.00" format adds no group separators, so 1234.5 becomes "1234.50" in a
        /// culture that uses a dot.
        /// </summary>
        public string DebitValueExportColumn
        {
            get
            {
                var ret = string.Empty;

                if (DebitValue.HasValue && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    ret = DebitValue.Value.ToString("0.00");
                }

                return ret;
            }

        }

        public string CreditValueExportColumn
        {
            get
            {
                var ret = string.Empty;
                // Same gate as the debit column: a value must exist and the current user's
                // combined rights bitmask must grant READ_PRICES on PROCESS.
                if (CreditValue.HasValue && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    ret = CreditValue.Value.ToString("0.00");
                }


                return ret;
            }
        }

        public decimal? TotalNotInvoicedGrossPrecalculated
        {
            get
            {
                decimal? ret = null;
               
                // Only confirmations and orders have a not-invoiced remainder. Every other
                // variation returns null, which the column properties turn into an empty string.
                if (ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Order)
                {
                    // A missing invoiced gross total counts as zero. For example,
                    // TotalPrecalculated 1000 with 400 invoiced gives 600, and with nothing
                    // invoiced it gives the full 1000.
                    ret = TotalPrecalculated - (TotalInvoicedGrossPrecalculated ?? 0);
                }

                return ret;
            }
            
        }

        public string TotalNotInvoicedGrossPrecalculatedColumn
        {
            get
            {
                string ret = string.Empty;
                if (TotalNotInvoicedGrossPrecalculated.HasValue && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    // Unlike the debit and credit columns, "N2" includes group separators, so
                    // 1234.5 renders as "1,234.50" under a culture using comma grouping.
                    ret = TotalNotInvoicedGrossPrecalculated.Value.ToString("N2");
                }
                return ret;
            }
        }
                
        public decimal? TotalNotInvoicedGrossPrecalculatedNormalized
        {

            get
            {
                // Converts the remainder with CurrencyExchangeFactor through
                // CalculationController. A null remainder stays null instead of being converted as
                // zero.
                return TotalNotInvoicedGrossPrecalculated != null ? CalculationController.CalculateExchangePrice(TotalNotInvoicedGrossPrecalculated.Value, CurrencyExchangeFactor) : default(decimal?);
            }

           
        }

        public string TotalNotInvoicedGrossPrecalculatedNormalizedColumn
        {
            get
            {
                string ret = string.Empty;
                // Checks the normalized value rather than the raw one, though both are null in
                // exactly the same cases because the conversion preserves null.
                if (TotalNotInvoicedGrossPrecalculatedNormalized.HasValue && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    ret = TotalNotInvoicedGrossPrecalculatedNormalized.Value.ToString("N2");
                }
                return ret;
            }
        }
        public decimal? TotalNotInvoicedNetPrecalculated
        {
            get
            {
                decimal? ret = null;

                // The same variation gate as the gross remainder, but the net figure starts from
                // SubtotalDiscountedPrecalculated instead of TotalPrecalculated.
                if (ProcessVariation == ProcessVariation.Confirmation
                    || ProcessVariation == ProcessVariation.Order)
                {
                    // A missing invoiced net total counts as zero, so nothing invoiced yields
                    // the full discounted subtotal.
                    ret = SubtotalDiscountedPrecalculated - (TotalInvoicedNetPrecalculated ?? 0);
                }

                return ret;
            }

        }

        public string TotalNotInvoicedNetPrecalculatedColumn
        {
            get
            {
                string ret = string.Empty;
                // An empty string covers two cases: the variation is not a confirmation or order,
                // or the user may not read prices.
                if (TotalNotInvoicedNetPrecalculated.HasValue && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    ret = TotalNotInvoicedNetPrecalculated.Value.ToString("N2");
                }
                return ret;
            }
        }

        public decimal? TotalNotInvoicedNetPrecalculatedNormalized
        {
            get
            {
                // Null passes through unchanged. Otherwise the net remainder is converted with the
                // process's CurrencyExchangeFactor.
                return TotalNotInvoicedNetPrecalculated != null ? CalculationController.CalculateExchangePrice(TotalNotInvoicedNetPrecalculated.Value, CurrencyExchangeFactor) : default(decimal?);
            }
        }
        public string TotalNotInvoicedNetPrecalculatedNormalizedColumn
        {
            get
            {
                string ret = string.Empty;
                // Same READ_PRICES gate and "N2" formatting as the other not-invoiced columns.
                if (TotalNotInvoicedNetPrecalculatedNormalized.HasValue && UserRightsController.ProoveUserRight(Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
                {
                    ret = TotalNotInvoicedNetPrecalculatedNormalized.Value.ToString("N2");
                }
                return ret;
            }
        }

        public CashRegisterEntry CashRegisterEntry
        {
            get { return _cashRegisterEntry; }
            set { SetPropertyField(ref _cashRegisterEntry, value); }
        }

        /// <summary>
        /// Builds the confirmation address line from the confirmation process's Person.
        /// </summary>
        public string ActualConfirmationAddress
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                
                string actualAddress = "";
                Process confirmation = null;

                // Without a root hashcode this process is treated as its own confirmation, so its
                // own Person supplies the address.
                if (string.IsNullOrEmpty(RootProcessHashcode))
                {
                    confirmation = this;
                }
                else
                {
                    if(!string.IsNullOrEmpty(RootProcessHashcode))
                        DataCollection.CurrentInstance.Processes.EnsureLoaded(RootProcessHashcode.SingleObjectToList());

                    // Picks the first process sharing this root whose variation is Confirmation.
                    // If none exists, the result is an empty string.
                    confirmation = DataCollection.CurrentInstance.Processes.FirstOrDefault(p => p.RootProcessHashcode == RootProcessHashcode && p.ProcessVariation == ProcessVariation.Confirmation);
                }
                

                if (confirmation != null)
                {
                    actualAddress = GetActualAdress(sb, confirmation.Person);
                    // The translated label is concatenated directly in front of the joined
                    // address, with no separator added here.
                    actualAddress = DataCollection.CurrentInstance.GetTranslation("FormExportConfirmationAddress") + actualAddress;
                    
                }

                return actualAddress;
            }
        }

        public string ActualDeliveryAddress
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                string actualAddress = "";
                // The delivery address exists only within a process tree. Without a root hashcode,
                // nothing is loaded or searched and the result is empty.
                if (!string.IsNullOrEmpty(RootProcessHashcode))
                    DataCollection.CurrentInstance.Processes.EnsureLoaded(RootProcessHashcode.SingleObjectToList());
                if (!string.IsNullOrEmpty(RootProcessHashcode))
                {
                    // Takes the first DeliveryNote under the same root. With several delivery
                    // notes, the one reached first in the collection wins.
                    var delivery = DataCollection.CurrentInstance.Processes.FirstOrDefault(p => p.RootProcessHashcode == RootProcessHashcode && p.ProcessVariation == ProcessVariation.DeliveryNote);

                    if (delivery != null)
                    {
                        actualAddress = GetActualAdress(sb, delivery.Person);
                        actualAddress = DataCollection.CurrentInstance.GetTranslation("FormExportDeliveryAddress") + actualAddress;

                    }
                }

                return actualAddress;
            }
        }
        
        public string ActualInvoiceAddress
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                string actualAddress = "";

                // An alternative invoice recipient on this process takes precedence over the
                // address of an Invoice in the same tree.
                if(AlternativeInvoiceRecipient != null)
                {
                    actualAddress = GetActualAdress(sb, AlternativeInvoiceRecipient);
                    actualAddress = DataCollection.CurrentInstance.GetTranslation("FormExportInvoiceAddress") + actualAddress;
                }

                // The fallback runs only when the first step produced no text and a root hashcode
                // exists. It then loads the tree and uses the first Invoice found under the same
                // root.
                if(string.IsNullOrEmpty(actualAddress) && !string.IsNullOrEmpty(RootProcessHashcode))
                {
                    DataCollection.CurrentInstance.Processes.EnsureLoaded(RootProcessHashcode.SingleObjectToList());
                    var invoice = DataCollection.CurrentInstance.Processes.FirstOrDefault(p => p.RootProcessHashcode == RootProcessHashcode && p.ProcessVariation == ProcessVariation.Invoice);

                    if (invoice != null)
                    {
                        actualAddress = GetActualAdress(sb, invoice.Person);
                        actualAddress = DataCollection.CurrentInstance.GetTranslation("FormExportInvoiceAddress") + actualAddress;

                    }
                }

                return actualAddress;
            }
        }

        /// <summary>
        /// Appends " · " plus each non-empty field in the fixed order company, street, zipcode,
        /// city, country display name. A null person appends nothing.
        /// </summary>
        private string GetActualAdress(StringBuilder addressBuilder, Person person)
        {
            if (person != null)
            {
               
                if (!string.IsNullOrEmpty(person.Company))
                {
                    addressBuilder.Append(" · ");
                    addressBuilder.Append(person.Company);
                }

                if (!string.IsNullOrEmpty(person.Street))
                {
                    addressBuilder.Append(" · ");
                    addressBuilder.Append(person.Street);
                }

                if (!string.IsNullOrEmpty(person.Zipcode))
                {
                    addressBuilder.Append(" · ");
                    addressBuilder.Append(person.Zipcode);
                }

                if (!string.IsNullOrEmpty(person.City))
                {
                    addressBuilder.Append(" · ");
                    addressBuilder.Append(person.City);
                }

                if (!string.IsNullOrEmpty(person.Country?.DisplayName))
                {
                    addressBuilder.Append(" · ");
                    addressBuilder.Append(person.Country?.DisplayName);
                }
            }
            // Trimming whitespace, then '·', then whitespace again removes the leading separator.
            // For example, " · Street · City" becomes "Street · City". With no fields at all, the
            // result is an empty string.
            return addressBuilder.ToString().Trim().Trim(new char[] { '·' }).Trim();
        }

        public SharepointController SharepointController
        {
            get => _sharepointController;
            set => SetPropertyField(ref _sharepointController, value);
        }

        public bool? SharepointSyncInProgress
        {
            get => _sharepointSyncInProgress;
            set => SetPropertyField(ref _sharepointSyncInProgress, value);
        }

        /// <summary>
        /// Fifteen variations count as sub-processes. Confirmations, orders, offers and credit
        /// notes are not in the list, so they are not sub-processes here.
        /// </summary>
        public bool IsSubProcess => ProcessVariation.In(ProcessVariation.ReLi, ProcessVariation.DeliveryNote, ProcessVariation.Invoice, ProcessVariation.ProformaInvoice, ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3, ProcessVariation.ReceiptNote, ProcessVariation.ReturnDelivery, ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote, ProcessVariation.CancelledInvoice, ProcessVariation.CancelledIncomingInvoice, ProcessVariation.CancelledCreditNote, ProcessVariation.CancelledIncomingCreditNote);

        /// <summary>
        /// A process counts as a cancel process when it is cancelled and also flagged
        /// IsLegacyCancelled, or when its variation is one of the four cancelled invoice or credit
        /// note variations, whatever the cancelled flag says.
        /// </summary>
        public bool IsCancelProcess => (IsCancelled && IsLegacyCancelled) || ProcessVariation.In( ProcessVariation.CancelledInvoice, ProcessVariation.CancelledCreditNote,ProcessVariation.CancelledIncomingInvoice,ProcessVariation.CancelledIncomingCreditNote);

        [StorableProperty()]
        public string KickbackReceiverHashcode
        {
            get => _kickbackReceiverHashcode;
            set => SetPropertyField(ref _kickbackReceiverHashcode, value);
        }

        [StorableProperty()]
        public Person KickbackReceiver
        {
            get => _kickbackReceiver;
            set
            {

                // The object field is set first and then the hashcode is derived from it, so the
                // two stay in sync. Clearing the receiver also clears KickbackReceiverHashcode.
                SetPropertyField(ref _kickbackReceiver, value);
                if (_kickbackReceiver != null)
                {
                    // Assigning KickbackReceiverHashcode directly does not update this object, so
                    // the sync only runs in this direction.
                    KickbackReceiverHashcode = _kickbackReceiver.Hashcode;
                }
                else
                {
                    KickbackReceiverHashcode = null;
                }
            }
        }

        [StorableProperty()]
        public string KickbackReceiver2Hashcode
        {
            get => _kickbackReceiver2Hashcode;
            set => SetPropertyField(ref _kickbackReceiver2Hashcode, value);
        }

        [StorableProperty()]
        public Person KickbackReceiver2
        {
            get => _kickbackReceiver2;
            set
            {

                // Mirrors KickbackReceiver: a non-null person copies its Hashcode, and null clears
                // KickbackReceiver2Hashcode.
                SetPropertyField(ref _kickbackReceiver2, value);
                if (_kickbackReceiver2 != null)
                {
                    KickbackReceiver2Hashcode = _kickbackReceiver2.Hashcode;
                }
                else
                {
                    KickbackReceiver2Hashcode = null;
                }
            }
        }

        [StorableProperty()]
        public DateTime? StartConstruction
        {
            get => _startConstruction;
            set => SetPropertyField(ref _startConstruction, value);
        }

        [StorableProperty()]
        public DateTime? EndConstruction
        {
            get => _endConstruction;
            set => SetPropertyField(ref _endConstruction, value);
        }

        [StorableProperty()]
        public DateTime? StartBreakdown
        {
            get => _startBreakdown;
            set => SetPropertyField(ref _startBreakdown, value);
        }

        [StorableProperty()]
        public DateTime? EndBreakdown
        {
            get => _endBreakdown;
            set => SetPropertyField(ref _endBreakdown, value);
        }

        /// <summary>
        /// Reads the backing fields directly. Both start and end must be set; if either is missing,
        /// the result is an empty string.
        /// </summary>
        public string BreakdownPeriod
        {
            get
            {
                var ret = string.Empty;
                if (_startBreakdown.HasValue && _endBreakdown.HasValue)
                    ret = $"{_startBreakdown.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)} - {_endBreakdown.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)}";
                return ret;
            }
        }

        public string ConstructionPeriod
        {
            get
            {
                var ret = string.Empty;
                // Same rule as BreakdownPeriod: a one-sided construction range gives an empty
                // string.
                if (_startConstruction.HasValue && _endConstruction.HasValue)
                    ret = $"{_startConstruction.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)} - {_endConstruction.Value.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat)}";
                return ret;
            }
        }

        [StorableProperty()]
        public string SupplierVehicleHashcode
        {
            get => _supplierVehicleHashcode;
            set => SetPropertyField(ref _supplierVehicleHashcode, value);
        }

        /// <summary>
        /// Looked up from SupplierVehicleHashcode on every access and not cached. It has no setter,
        /// so the vehicle is changed by changing the hashcode.
        /// </summary>
        public PersonVehicle PersonVehicle => DataCollection.CurrentInstance.GetPersonVehicle(SupplierVehicleHashcode);

        [StorableProperty(ColumnOverrideName = "ProcessShippingStatus")]
        public ProcessShippingStatus ProcessShippingStatus
        {
            get => _processShippingStatus;
            set => SetPropertyField(ref _processShippingStatus, value);
        }

        [StorableProperty(ColumnOverrideName = "InvoiceReminderType")]
        public InvoiceReminderType InvoiceReminderType
        {
            get => _invoiceReminderType;
            set => SetPropertyField(ref _invoiceReminderType, value);
        }      

        /// <summary>
        /// Stored with the HashcodeReference storable type, unlike the kickback receivers, which
        /// keep a separate string hashcode property alongside the object.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.HashcodeReference)]
        public CancellationReason CancellationReason
        {
            get => _cancellationReason;
            set => SetPropertyField(ref _cancellationReason, value);
        }

        
        [StorableProperty(Type = StorableProperty.StorableType.HashcodeReference)]
        public IxriNo.DataWarehouse.Models.Storable.Competitor Competitor
        {
            get => _competitor;
            set => SetPropertyField(ref _competitor, value);
        }

        [StorableProperty()]
        public string CancellationDetails
        {
            get => _cancellationDetails;
            set => SetPropertyField(ref _cancellationDetails, value);
        }

        /// <summary>
        /// A plain auto-property with no StorableProperty attribute, so it is not among the stored
        /// fields.
        /// </summary>
        public bool IsSelected { get; set; }
    }

}
