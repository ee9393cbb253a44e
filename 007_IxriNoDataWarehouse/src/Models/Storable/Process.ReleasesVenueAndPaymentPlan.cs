/*
 * Declares part of the Process entity: the properties for release flags, venue data, fees and
 * insurance, the payment plan, late-payment values, manufacturing data, export tracking and
 * several related lists. Most setters route through SetPropertyField. Some object-valued setters
 * also write a matching hashcode string, so the object and its hashcode stay in step. A few
 * getters are computed rather than plain reads. PaidClaims and LatePaymentInterest may load data
 * through DataCollection.CurrentInstance or Load(true) before returning. The properties whose
 * names end in "Column" build display strings from other properties, using translations and "N2"
 * number formatting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Handler;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System.Windows.Threading;
using AutoMapper;
using Newtonsoft.Json;
using Person = IxriNo.DataWarehouse.Models.Storable.Person;

namespace IxriNo.DataWarehouse.Models.Storable
{
        public partial class Process : StorableBase, IProcessTemplateList
        {
            /// <summary>
            /// Written by the ReleasedForInvoiceBy setter. If a caller assigns this directly,
            /// ReleasedForInvoiceBy is not changed, so the two can then disagree.
            /// </summary>
            [StorableProperty]
        public string ReleasedForInvoiceByHashcode
        {
            get
            {
                return _releasedForInvoiceByHashcode;
            }

            set
            {
                SetPropertyField(ref _releasedForInvoiceByHashcode, value, "ReleasedForInvoiceByHashcode");
            }
        }
            /// <summary>
            /// Holds the user who released the process for invoicing. The setter keeps
            /// ReleasedForInvoiceByHashcode in step with this user.
            /// </summary>
            [StorableProperty]
        public PersonUser ReleasedForInvoiceBy
        {
            get
            {
                return _releasedForInvoiceBy;
            }

            set
            {
                SetPropertyField(ref _releasedForInvoiceBy, value, "ReleasedForInvoiceBy");

                // The field is assigned first, so the hashcode is read from the value just stored.
                // Clearing the user to null also clears the hashcode to null.
                if (_releasedForInvoiceBy == null)
                {
                    ReleasedForInvoiceByHashcode = null;
                }
                else
                {
                    ReleasedForInvoiceByHashcode = _releasedForInvoiceBy.Hashcode;
                }
            }
        }
            /// <summary>
            /// A plain flag. Setting ReleasedForConfirmationBy does not change it, and this flag
            /// does not change the person.
            /// </summary>
            [StorableProperty]
        public bool ReleasedForConfirmation
        {
            get
            {
                return _releasedForConfirmation;
            }

            set
            {
                SetPropertyField(ref _releasedForConfirmation, value, "ReleasedForConfirmation");
            }
        }
            /// <summary>
            /// Written by the ReleasedForConfirmationBy setter. It can also be assigned on its own
            /// without touching the person.
            /// </summary>
            [StorableProperty]
        public string ReleasedForConfirmationByHashcode
        {
            get
            {
                return _releasedForConfirmationByHashcode;
            }

            set
            {
                SetPropertyField(ref _releasedForConfirmationByHashcode, value, "ReleasedForConfirmationByHashcode");
            }
        }
            /// <summary>
            /// Typed as Person, which the using alias maps to
            /// IxriNo.DataWarehouse.Models.Storable.Person, unlike the PersonUser type used by the
            /// other "released by" properties.
            /// </summary>
            [StorableProperty]
        public Person ReleasedForConfirmationBy
        {
            get
            {
                return _releasedForConfirmationBy;
            }

            set
            {
                SetPropertyField(ref _releasedForConfirmationBy, value, "ReleasedForConfirmationBy");

                // Follows the same rule as the invoice releaser: a null person gives a null
                // hashcode, otherwise the hashcode is copied from the person just stored.
                if (_releasedForConfirmationBy == null)
                {
                    ReleasedForConfirmationByHashcode = null;
                }
                else
                {
                    ReleasedForConfirmationByHashcode = _releasedForConfirmationBy.Hashcode;
                }
            }
        }
            /// <summary>
            /// A plain release flag, stored independently of ReleasedForDispoBy.
            /// </summary>
            [StorableProperty]
        public bool ReleasedForDispo
        {
            get
            {
                return _releasedForDispo;
            }

            set
            {
                SetPropertyField(ref _releasedForDispo, value, "ReleasedForDispo");
            }
        }
            /// <summary>
            /// Unlike the invoice and confirmation releasers, this setter only stores the user. No
            /// hashcode property is kept in step here.
            /// </summary>
            [StorableProperty]
        public PersonUser ReleasedForDispoBy
        {
            get
            {
                return _releasedForDispoBy;
            }

            set
            {
                SetPropertyField(ref _releasedForDispoBy, value, "ReleasedForDispoBy");
            }
        }
            /// <summary>
            /// A plain release flag, stored independently of ReleasedForOrderBy.
            /// </summary>
            [StorableProperty]
        public bool ReleasedForOrder
        {
            get
            {
                return _releasedForOrder;
            }

            set
            {
                SetPropertyField(ref _releasedForOrder, value, "ReleasedForOrder");
            }
        }
            /// <summary>
            /// Only the user is stored. No hashcode is derived from it in this setter.
            /// </summary>
            [StorableProperty]
        public PersonUser ReleasedForOrderBy
        {
            get
            {
                return _releasedForOrderBy;
            }

            set
            {
                SetPropertyField(ref _releasedForOrderBy, value, "ReleasedForOrderBy");
            }
        }
            /// <summary>
            /// Setting Venue does not fill VenueName or the contact and detail strings below. Those
            /// are separate stored values that must be set on their own.
            /// </summary>
            [StorableProperty]
        public Venue Venue
        {
            get
            {
                return _venue;
            }

            set
            {
                SetPropertyField(ref _venue, value, "Venue");
            }
        }
            /// <summary>
            /// Stored independently of Venue, so it can differ from the name on the linked Venue
            /// object.
            /// </summary>
            [StorableProperty]
        public string VenueName
        {
            get
            {
                return _venueName;
            }

            set
            {
                SetPropertyField(ref _venueName, value, "VenueName");
            }
        }
            /// <summary>
            /// First venue contact. Name, phone and mail are three independent strings with no
            /// format check in these setters.
            /// </summary>
            [StorableProperty]
        public string VenueContactName
        {
            get
            {
                return _venueContactName;
            }

            set
            {
                SetPropertyField(ref _venueContactName, value, "VenueContactName");
            }
        }
            [StorableProperty]
        public string VenueContactPhone
        {
            get
            {
                return _venueContactPhone;
            }

            set
            {
                SetPropertyField(ref _venueContactPhone, value, "VenueContactPhone");
            }
        }
            [StorableProperty]
        public string VenueContactMail
        {
            get
            {
                return _venueContactMail;
            }

            set
            {
                SetPropertyField(ref _venueContactMail, value, "VenueContactMail");
            }
        }
            /// <summary>
            /// Second venue contact, kept in the same three-field shape as the first.
            /// </summary>
            [StorableProperty]
        public string VenueContact2Name
        {
            get
            {
                return _venueContact2Name;
            }

            set
            {
                SetPropertyField(ref _venueContact2Name, value, "VenueContact2Name");
            }
        }
            [StorableProperty]
        public string VenueContact2Phone
        {
            get
            {
                return _venueContact2Phone;
            }

            set
            {
                SetPropertyField(ref _venueContact2Phone, value, "VenueContact2Phone");
            }
        }
            [StorableProperty]
        public string VenueContact2Mail
        {
            get
            {
                return _venueContact2Mail;
            }

            set
            {
                SetPropertyField(ref _venueContact2Mail, value, "VenueContact2Mail");
            }
        }
            /// <summary>
            /// The first of three free-text detail fields for the venue. VenueDetails2 and
            /// VenueDetails3 follow the same pattern.
            /// </summary>
            [StorableProperty]
        public string VenueDetails
        {
            get
            {
                return _venueDetails;
            }

            set
            {
                SetPropertyField(ref _venueDetails, value, "VenueDetails");
            }
        }
            [StorableProperty]
        public string VenueDetails2
        {
            get
            {
                return _venueDetails2;
            }

            set
            {
                SetPropertyField(ref _venueDetails2, value, "VenueDetails2");
            }
        }
            [StorableProperty]
        public string VenueDetails3
        {
            get
            {
                return _venueDetails3;
            }

            set
            {
                SetPropertyField(ref _venueDetails3, value, "VenueDetails3");
            }
        }
            /// <summary>
            /// A plain stored flag. Nothing in this file reads it.
            /// </summary>
            [StorableProperty]
        public bool IsLegacyCancelled
        {
            get
            {
                return _isLegacyCancelled;
            }

            set
            {
                SetPropertyField(ref _isLegacyCancelled, value, "IsLegacyCancelled");
            }
        }
            /// <summary>
            /// Written by the ProjectFeeScale setter. It can also be assigned directly without
            /// changing ProjectFeeScale.
            /// </summary>
            [StorableProperty]
        public string ProjectFeeScaleHashcode
        {
            get
            {
                return _projectFeeScaleHashcode;
            }

            set
            {
                SetPropertyField(ref _projectFeeScaleHashcode, value, "ProjectFeeScaleHashcode");
            }
        }
            [StorableProperty]
        public ProjectFeeScale ProjectFeeScale
        {
            get
            {
                return _projectFeeScale;
            }

            set
            {
                SetPropertyField(ref _projectFeeScale, value, "ProjectFeeScale");
                // The null-conditional operator gives a null hashcode when the scale is cleared,
                // so no null check is needed before reading Hashcode.
                ProjectFeeScaleHashcode = _projectFeeScale?.Hashcode;
            }
        }
            /// <summary>
            /// Stores only the rate object. No hashcode property is kept in step with it here.
            /// </summary>
            [StorableProperty]
        public SecurityDepositRate SecurityDepositRate
        {
            get
            {
                return _securityDepositRate;
            }

            set
            {
                SetPropertyField(ref _securityDepositRate, value, "SecurityDepositRate");
            }
        }
            /// <summary>
            /// Stores only the insurance object. FreezeInsurance is a separate flag that this
            /// setter does not consult.
            /// </summary>
            [StorableProperty]
        public Insurance Insurance
        {
            get
            {
                return _insurance;
            }

            set
            {
                SetPropertyField(ref _insurance, value, "Insurance");
            }
        }
            /// <summary>
            /// A plain flag. Its getter and setter apply no rule of their own.
            /// </summary>
            [StorableProperty]
        public bool FreezeInsurance
        {
            get
            {
                return _freezeInsurance;
            }

            set
            {
                SetPropertyField(ref _freezeInsurance, value, "FreezeInsurance");
            }
        }
            /// <summary>
            /// A plain flag, stored independently of ProjectFeeScale.
            /// </summary>
            [StorableProperty]
        public bool FreezeProjectFee
        {
            get
            {
                return _freezeProjectFee;
            }

            set
            {
                SetPropertyField(ref _freezeProjectFee, value, "FreezeProjectFee");
            }
        }
            [StorableProperty]
        public string EventRequirements
        {
            get
            {
                return _eventRequirements;
            }

            set
            {
                SetPropertyField(ref _eventRequirements, value, "EventRequirements");
            }
        }
            /// <summary>
            /// The getter returns null for any process type outside selling, rental, installation
            /// and manufacturing, whatever is stored. For those four types, Offer and Confirmation
            /// variations report 0.0 when nothing is stored. Every other case returns the stored
            /// value, which may be null. For example, a rental Offer with no stored value yields
            /// 0.0, while a rental Invoice with no stored value yields null.
            /// </summary>
            [StorableProperty]
        public decimal? DispositionProgress
        {
            get
            {
                // This check runs before the variation check, so an unsupported type returns null
                // even when a progress value has been stored.
                if (!ProcessType.In(ProcessType.SellingProcess,
                    ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess))
                {
                    return null;
                }                

                if (ProcessVariation == ProcessVariation.Offer || ProcessVariation == ProcessVariation.Confirmation)
                {
                    // The 0.0 default is only reported by the getter. It is not written to the
                    // field, so _dispositionProgress stays null until a value is assigned.
                    if (!_dispositionProgress.HasValue)
                    {
                        //On create dispo should be 0,0
                        return 0.0M;
                    }
                }

                // Reached for the four supported types when the variation is not Offer or
                // Confirmation, or when a value is stored. Returns the stored value, or null if
                // none.
                if (_dispositionProgress.HasValue)
                {
                    return _dispositionProgress;
                }
                return null;
            }
            set
            {
                SetPropertyField(ref _dispositionProgress, value, "DispositionProgress");
            }
        }
            /// <summary>
            /// BoardingMail and BoardingMailSubject are plain stored strings. The code here does
            /// not build or validate them.
            /// </summary>
            [StorableProperty]
        public string BoardingMail
        {
            get
            {
                return _boardingMail;
            }

            set
            {
                SetPropertyField(ref _boardingMail, value, "BoardingMail");
            }
        }
            [StorableProperty]
        public string BoardingMailSubject
        {
            get
            {
                return _boardingMailSubject;
            }

            set
            {
                SetPropertyField(ref _boardingMailSubject, value, "BoardingMailSubject");
            }
        }
            /// <summary>
            /// Written by the PaymentPlan setter, but it can also be assigned on its own.
            /// </summary>
            [StorableProperty]
        public string PaymentPlanHashcode
        {
            get { return _paymentPlanHashcode; }
            set
            {
                SetPropertyField(ref _paymentPlanHashcode, value, "PaymentPlanHashcode");
            }
        }
        /// <summary>
        /// This property carries no StorableProperty attribute; only PaymentPlanHashcode does. A
        /// cleared plan sets the hashcode to string.Empty rather than null, so a check for a
        /// missing plan must test for empty as well as null.
        /// </summary>
        public PaymentPlan PaymentPlan
        {
            get { return _paymentPlan; }

            set
            {
                SetPropertyField(ref _paymentPlan, value, "PaymentPlan");
                if (_paymentPlan != null)
                {
                    PaymentPlanHashcode = _paymentPlan.Hashcode;
                }
                else
                {
                    PaymentPlanHashcode = string.Empty;
                }
            }
        }
            /// <summary>
            /// The attribute maps this property to the column name
            /// "AlternativeInvoiceRecipientCopyHashcode".
            /// </summary>
            [StorableProperty(ColumnOverrideName = "AlternativeInvoiceRecipientCopyHashcode")]
        public ProcessPersonCopy AlternativeInvoiceRecipient
        {
            get
            {
                return _alternativeInvoiceRecipient;
            }

            set
            {
                SetPropertyField(ref _alternativeInvoiceRecipient, value, "AlternativeInvoiceRecipient");
            }
        }
            /// <summary>
            /// For reminder variations with a source process, the getter returns the source
            /// process's PaidClaims, which may in turn follow its own source. Otherwise it may
            /// recompute the value from ProcessPayments before returning the stored field. For
            /// example, payments of 100 and 50.25 make the getter store and return 150.25.
            /// </summary>
            [StorableProperty]
        public decimal PaidClaims
        {
            get
            {
                // Matches on the string Value of the variation for the three reminder levels.
                if(ProcessVariation.Value == "REMINDER" || ProcessVariation.Value == "REMINDER2" || ProcessVariation.Value == "REMINDER3")
                {
                    if(!string.IsNullOrEmpty(SourceProcessHashcode))
                    {
                        // EnsureLoaded is called before GetProcess so the source process is
                        // available in the collection when it is looked up.
                        DataCollection.CurrentInstance.Processes.EnsureLoaded(SourceProcessHashcode);
                        var sourceProcess = DataCollection.CurrentInstance.GetProcess(SourceProcessHashcode);
                        if (sourceProcess != null)
                        {
                            // If the source process is not found, the code does not return here.
                            // It falls through to the local payment sum below.
                            return sourceProcess.PaidClaims;
                        }
                    }
                }

                if(ProcessPayments != null)
                {
                    // The sum is skipped when payments are not loaded and the list is empty. This
                    // keeps a stored figure from being overwritten with zero before the payments
                    // have been read.
                    if (PaymentsLoaded || ProcessPayments.Count > 0)
                    {
                        // The getter writes through the PaidClaims setter. Reading the property
                        // can therefore change _paidClaims.
                        PaidClaims = ProcessPayments.Sum(p => p.Value);
                    }
                }
                
                return _paidClaims;
            }

            set
            {
                SetPropertyField(ref _paidClaims, value, "PaidClaims");
            }
        }
        /// <summary>
        /// Computed lazily on first read and cached in _latePaymentInterest. There is no setter.
        /// Only a process with a Date and one of the three reminder variations gets a value.
        /// </summary>
        public LatePaymentInterest LatePaymentInterest
        {
            get
            {
                if (_latePaymentInterest == null)
                {
                    if (Date.HasValue && ProcessVariation.In(ProcessVariation.Reminder, ProcessVariation.Reminder2, ProcessVariation.Reminder3))
                    {
                        // Loads the positions first if they have not been loaded, because the fee
                        // percentage comes from a position.
                        if (!PositionsLoaded)
                        {
                            Load(true);
                        }
                        // Only the first position of type LatePaymentInterest is used. If there
                        // are several, the rest are ignored.
                        var feePercentagePosition = Positions.FirstOrDefault(p => p.PositionType == PositionType.LatePaymentInterest);
                        if (feePercentagePosition != null)
                        {
                            _latePaymentInterest = new LatePaymentInterest();
                            // The since-date and the source sum both come from the
                            // LatePaymentInterest object, which is given this process.
                            var date = _latePaymentInterest.GetCaclulateSinceDate(this);
                            var sum = _latePaymentInterest.GetSourceSum(this);
                            // The day count is the whole-day difference between this process's
                            // Date and the since-date. For example, if Date is 30 days after the
                            // since-date, Calculate receives 30 along with the position's
                            // percentage and the source sum.
                            _latePaymentInterest.Calculate((Date.Value - date).Days, feePercentagePosition.FeePercentageValue, sum);
                        }
                    }
                }
                // Returns null when the conditions fail or no matching position exists. Nothing is
                // cached in that case, so the next read tries again and may call Load again.
                return _latePaymentInterest;
            }
        }
        /// <summary>
        /// Gives a display text for the reminder level. An Invoice whose reminder type is None gets
        /// a translated "no reminder available" text. Any other non-null reminder type shows its
        /// translated display name. A null type gives an empty string.
        /// </summary>
        public string LatePaymentReminderLevelColumn
        {
            get
            {
                // This check comes first, so an Invoice with type None never reaches the
                // display-name branch.
                if (ProcessVariation == ProcessVariation.Invoice && InvoiceReminderType == InvoiceReminderType.None)
                {
                    return DataCollection.CurrentInstance.GetTranslation("GridNoPaymentReminderAvailable");
                }
                if (InvoiceReminderType != null)
                {
                    return InvoiceReminderType.DisplayNameTranslated;
                }
                return string.Empty;
            }
        }
            /// <summary>
            /// Read by LatePaymentFeesColumn and OpenClaimsWithLatePaymentReminderFeesColumn.
            /// </summary>
            [StorableProperty]
        public decimal? LatePaymentFeesValue
        {
            get
            {
                return _latePaymentFeesValue;
            }

            set
            {
                SetPropertyField(ref _latePaymentFeesValue, value, "LatePaymentFeesValue");
            }
        }

        /// <summary>
        /// Shows the fees only for Invoice variations that have a value. It uses "N2" formatting,
        /// which gives two decimals and group separators in the current culture, for example 1234.5
        /// becomes "1,234.50" under an English culture. All other cases give an empty string.
        /// </summary>
        public string LatePaymentFeesColumn
        {
            get
            {
                if (ProcessVariation == ProcessVariation.Invoice)
                {
                    if (LatePaymentFeesValue != null)
                    {
                        return LatePaymentFeesValue?.ToString("N2");
                    }
                }
                return string.Empty;
            }
        }

            /// <summary>
            /// Read by LatePaymentInterestColumn and OpenClaimsWithLatePaymentReminderFeesColumn.
            /// </summary>
            [StorableProperty]
        public decimal? LatePaymentInterestValue
        {
            get
            {
                return _latePaymentInterestValue;
            }

            set
            {
                SetPropertyField(ref _latePaymentInterestValue, value, "LatePaymentInterestValue");
            }
        }

        /// <summary>
        /// Same rule as LatePaymentFeesColumn: for Invoice variations with a value, the interest is
        /// formatted with "N2", otherwise an empty string is returned.
        /// </summary>
        public string LatePaymentInterestColumn
        {
            get
            {
                if (ProcessVariation == ProcessVariation.Invoice)
                {
                    if (LatePaymentInterestValue != null)
                    {
                        return LatePaymentInterestValue?.ToString("N2");
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Used only for invoices. It adds OpenClaims, the interest value and the fees value,
        /// counting a null interest or fee as 0. For example, 200 open, 12.50 interest and no fees
        /// gives "212.50".
        /// </summary>
        public string OpenClaimsWithLatePaymentReminderFeesColumn
        {
            get
            {
                if (ProcessVariation == ProcessVariation.Invoice)
                {
                    var openClaims = OpenClaims;
                    // The local name says "Invoice", but it holds LatePaymentInterestValue.
                    var latePaymentInvoiceValue = LatePaymentInterestValue.HasValue ? LatePaymentInterestValue.Value : 0;
                    var latePaymentFeesValue = LatePaymentFeesValue.HasValue ? LatePaymentFeesValue.Value : 0;
                    var claims = openClaims + latePaymentInvoiceValue + latePaymentFeesValue;
                    return claims.ToString("N2");
                }
                return string.Empty;
            }
        }
            /// <summary>
            /// A plain hashcode string. It is not written by the ManufacturingArticleSummary
            /// setter.
            /// </summary>
            [StorableProperty]
        public string ManufacturingArticleSummaryHashcode
        {
            get
            {
                return _manufacturingArticleSummaryHashcode;
            }

            set
            {
                SetPropertyField(ref _manufacturingArticleSummaryHashcode, value, "ManufacturingArticleSummaryHashcode");
            }
        }
            [StorableProperty]
        public bool MarkForStocktaking
        {
            get
            {
                return _markForStocktaking;
            }

            set
            {
                SetPropertyField(ref _markForStocktaking, value, "MarkForStocktaking");
            }
        }
            /// <summary>
            /// A plain flag. Nothing in this file reads it.
            /// </summary>
            [StorableProperty]
        public bool ConfirmationCheckComplete
        {
            get
            {
                return _confirmationCheckComplete;
            }

            set
            {
                SetPropertyField(ref _confirmationCheckComplete, value, "ConfirmationCheckComplete");
            }
        }
            /// <summary>
            /// The setter stores only the client object. The ClientHashcode backing field is not
            /// touched here.
            /// </summary>
            [StorableProperty]
        public Client Client
        {
            get
            {
                return _client;
            }

            set
            {
                SetPropertyField(ref _client, value, "Client");
            }
        }

        /// <summary>
        /// Not marked StorableProperty. An explicitly assigned non-empty hashcode takes priority.
        /// Otherwise the getter falls back to Client?.Hashcode, which is null when there is no
        /// client.
        /// </summary>
        public string ClientHashcode
        {
            get
            {
                if (!string.IsNullOrEmpty(_clientHashcode))
                {
                    return _clientHashcode;
                }
                else
                {
                    return Client?.Hashcode;
                }
            }
            set
            {
                // The setter assigns the field directly without SetPropertyField. Assigning null
                // or an empty string makes the getter fall back to the client again.
                _clientHashcode = value;
            }
        }
            /// <summary>
            /// Stored separately from ManufacturingArticleSummaryHashcode. This setter does not
            /// update that string.
            /// </summary>
            [StorableProperty]
        public ArticleSummary ManufacturingArticleSummary
        {
            get
            {
                return _manufacturingArticleSummary;
            }

            set
            {
                SetPropertyField(ref _manufacturingArticleSummary, value, "ManufacturingArticleSummary");
            }
        }
            [StorableProperty]
        public int ManufacturingArticleAmount
        {
            get
            {
                return _manufacturingArticleAmount;
            }

            set
            {
                SetPropertyField(ref _manufacturingArticleAmount, value, "ManufacturingArticleAmount");
            }
        }
        /// <summary>
        /// Not marked StorableProperty, like the other list-valued properties in this file.
        /// </summary>
        public List<DownPayment> DownPayments
        {
            get
            {
                return _downPayments;
            }

            set
            {
                SetPropertyField(ref _downPayments, value, "DownPayments");
            }
        }
            [StorableProperty]
        public string SignPdfLink
        {
            get
            {
                return _signPdfLink;
            }

            set 
            {
                SetPropertyField(ref _signPdfLink, value, "SignPdfLink");
            }
        }
            [StorableProperty]
        public string ProcessProjectHashcode
        {
            get
            {
                return _processProjectHashcode;
            }

            set
            {
                SetPropertyField(ref _processProjectHashcode, value, "ProcessProjectHashcode");
            }
        }
            [StorableProperty]
        public string CostObjectNumber
        {
            get
            {
                return _costObjectNumber;
            }

            set
            {
                SetPropertyField(ref _costObjectNumber, value, "CostObjectNumber");
            }
        }

        /// <summary>
        /// The attribute maps this property to the column name "DayFactorType", which is the same
        /// as the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DayFactorType")]
        public PositionDayFactorType DayFactorType
        {
            get { return _dayFactorType; }
            set
            {
                SetPropertyField(ref _dayFactorType, value, "DayFactorType");
            }
        }

        /// <summary>
        /// A stored decimal. Nothing here links it to DayFactorType.
        /// </summary>
        [StorableProperty]
        public decimal OverwrittenDayFactor
        {
            get { return _overwrittenDayFactor; }
            set
            {
                SetPropertyField(ref _overwrittenDayFactor, value, "OverwrittenDayFactor");
            }
        }
            [StorableProperty]
        public bool ReleasedVacationInquiry
        {
            get
            {
                return _releasedVacationInquiry;
            }

            set
            {
                SetPropertyField(ref _releasedVacationInquiry, value, "ReleasedVacationInquiry");
            }
        }
            /// <summary>
            /// A nullable stored decimal. The code here applies no default and no range check.
            /// </summary>
            [StorableProperty]
        public decimal? DefaultDiscountForFlatRates
        {
            get
            {
                return _defaultDiscountForFlatRates;
            }

            set
            {
                SetPropertyField(ref _defaultDiscountForFlatRates, value, "DefaultDiscountForFlatRates");
            }
        }

        /// <summary>
        /// The attribute maps this property to the column name "BillingType", the same as the
        /// property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "BillingType")]
        public BillingType BillingType
        {
            get { return _billingType; }
            set
            {
                SetPropertyField(ref _billingType, value, "BillingType");
            }
        }

        [StorableProperty]
        public bool IsAdditionalProcess
        {
            get { return _isAdditionalProcess; }
            set { SetPropertyField(ref _isAdditionalProcess, value, "IsAdditionalProcess"); }
        }
        /// <summary>
        /// A reference to another Process, stored through SetPropertyField like the scalar
        /// properties.
        /// </summary>
        [StorableProperty]
        public Process CounterProcess
        {
            get { return _counterProcess; }
            set { SetPropertyField(ref _counterProcess, value, "CounterProcess"); }
        }

        [StorableProperty]
        public bool IsLackQuantityOrder
        {
            get { return _isLackQuantityOrder; }
            set { SetPropertyField(ref _isLackQuantityOrder, value, "IsLackQuantityOrder"); }
        }

        /// <summary>
        /// A plain stored string.
        /// </summary>
        [StorableProperty]
        public string DunningBlockInfo
        {
            get { return _dunningBlockInfo; }
            set { SetPropertyField(ref _dunningBlockInfo, value, "DunningBlockInfo"); }
        }
            /// <summary>
            /// LastExportedDate, LastExportedBy and LastExportedVia are three independent stored
            /// values. No setter here fills in the others.
            /// </summary>
            [StorableProperty]
        public DateTime? LastExportedDate
        {
            get
            {
                return _lastExportedDate;
            }

            set
            {
                SetPropertyField(ref _lastExportedDate, value, "LastExportedDate");
            }
        }
            [StorableProperty]
        public PersonUser LastExportedBy
        {
            get
            {
                return _lastExportedBy;
            }

            set
            {
                SetPropertyField(ref _lastExportedBy, value, "LastExportedBy");
            }
        }
            [StorableProperty]
        public string LastExportedVia
        {
            get
            {
                return _lastExportedVia;
            }

            set
            {
                SetPropertyField(ref _lastExportedVia, value, "LastExportedVia");
            }
        }
            [StorableProperty]
        public bool AutomaticTimeTrackingPresetsCreated
        {
            get
            {
                return _automaticTimeTrackingPresetsCreated;
            }

            set
            {
                SetPropertyField(ref _automaticTimeTrackingPresetsCreated, value, "AutomaticTimeTrackingPresetsCreated");
            }
        }
            /// <summary>
            /// Used by ProgressBillingInvoiceCountColumn. A value of 0 or less switches that column
            /// to the Identifier.
            /// </summary>
            [StorableProperty]
        public int ProgressBillingInvoiceCount
        {
            get
            {
                return _progressBillingInvoiceCount;
            }

            set
            {
                SetPropertyField(ref _progressBillingInvoiceCount, value, "ProgressBillingInvoiceCount");
            }
        }
            [StorableProperty]
        public bool ProgressBillingIsFinalInvoice
        {
            get
            {
                return _progressBillingIsFinalInvoice;
            }

            set
            {
                SetPropertyField(ref _progressBillingIsFinalInvoice, value, "ProgressBillingIsFinalInvoice");
            }
        }

        /// <summary>
        /// For a count above 0, a final invoice shows the translated final-invoice text. Otherwise
        /// the translated template is formatted with the count as argument {0}, so a count of 3
        /// fills 3 into the template. With no count, the process Identifier is shown.
        /// </summary>
        public string ProgressBillingInvoiceCountColumn
        {
            get
            {
                if (ProgressBillingInvoiceCount > 0)
                {
                    if (ProgressBillingIsFinalInvoice)
                    {
                        return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridProgressBillingFinalInvoice");
                    }
                    else
                    {
                        return string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridProgressBillingInvoiceCountColumn"), ProgressBillingInvoiceCount);
                    }
                }

                return Identifier;
            }
        }

        /// <summary>
        /// Joins each payment date in short date format with ", ". An empty payment list gives an
        /// empty string.
        /// </summary>
        public string PaymentDateColumn
        {
            get
            {
                return string.Join(", ", ProcessPayments.Select(pp => pp.Date.ToShortDateString()));
            }
        }
            /// <summary>
            /// Unlike most properties here, the setter assigns the field directly instead of
            /// calling SetPropertyField.
            /// </summary>
            [StorableProperty]
        public string AbsenceReplacementPersonHashcode
        {
            get
            {
                return _absenceReplacementPersonHashcode;
            }

            set
            {
                _absenceReplacementPersonHashcode = value;
            }
        }
            [StorableProperty]
        public string AbsenceApprovalPersonHashcode
        {
            get
            {
                return _absenceApprovalPersonHashcode;
            }

            set
            {
                SetPropertyField(ref _absenceApprovalPersonHashcode, value, "AbsenceApprovalPersonHashcode");
            }
        }

        /// <summary>
        /// The "new" modifier hides the base property only to attach the column name "DateCreated".
        /// Reads and writes go to base.Created, so both names share one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get
            {
                return base.Created;
            }
            set
            {
                base.Created = value;
            }
        }

        /// <summary>
        /// Forwards to base.Changed and maps it to the column name "DateChanged".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get
            {
                return base.Changed;
            }
            set
            {
                base.Changed = value;
            }
        }

        /// <summary>
        /// Forwards to base.IsDeleted and maps it to the column name "Deleted".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get
            {
                return base.IsDeleted;
            }
            set
            {
                base.IsDeleted = value;
            }
        }

        /// <summary>
        /// Returns an empty string unless WorkingDays has entries and both the first and last
        /// charged working day are set. Only then does it build the dates string from those two
        /// values.
        /// </summary>
        public string PaidWorkingDayDates
        {
            get
            {
                var result = string.Empty;
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    if (FirstChargedWorkingDay != null)
                    {
                        if (LastChargedWorkingDay != null)
                        {
                            result = WorkingDay.GetWorkingDaysDatesString(FirstChargedWorkingDay.Value, LastChargedWorkingDay.Value);
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// An auto-property, so assigning it bypasses SetPropertyField.
        /// </summary>
        public CashBook RemovedCashBook { get; set; }
        public Document RemovedOrderConfirmation
        {
            get
            {
                return _removedOrderConfirmation;
            }
            set
            {
                SetPropertyField(ref _removedOrderConfirmation, value, "RemovedOrderConfirmation");
            }
        }
        
        /// <summary>
        /// Expenditures and the lists below are set through SetPropertyField but carry no
        /// StorableProperty attribute.
        /// </summary>
        public List<Expenditure> Expenditures
        {
            get { return _expenditures; }
            set
            {
                SetPropertyField(ref _expenditures, value, "Expenditures");
            }
        }
        public List<ProcessKickbackProfitShareResult> ProcessKickbackProfitShareResults
        {
            get { return _processKickbackProfitShareResult; }
            set
            {
                SetPropertyField(ref _processKickbackProfitShareResult, value, "ProcessKickbackProfitShareResults");
            }
        }

        /// <summary>
        /// Returns the partner of the first kickback result, or null when the list is null or
        /// empty.
        /// </summary>
        public Person ProcessKickbackProfitShareResultFirstPerson
        {
            get
            {
                if(ProcessKickbackProfitShareResults != null && ProcessKickbackProfitShareResults.Count >= 1)
                {
                    return ProcessKickbackProfitShareResults[0].Partner;
                }

                return null;
            }
        }
        /// <summary>
        /// The first result's TotalNetColumn, or "" when there is no first result.
        /// </summary>
        public string ProcessKickbackProfitShareResultFirstTotalNet
        {
            get
            {
                if (ProcessKickbackProfitShareResults != null && ProcessKickbackProfitShareResults.Count >= 1)
                {
                    return ProcessKickbackProfitShareResults[0].TotalNetColumn;
                }
                return "";
            }
        }

        /// <summary>
        /// Needs at least two results. Otherwise it returns null even if one result exists.
        /// </summary>
        public Person ProcessKickbackProfitShareResultSecondPerson
        {
            get
            {
                if (ProcessKickbackProfitShareResults != null && ProcessKickbackProfitShareResults.Count >= 2)
                {
                    return ProcessKickbackProfitShareResults[1].Partner;
                }

                return null;
            }
        }
        /// <summary>
        /// The second result's TotalNetColumn, or "" when fewer than two results exist.
        /// </summary>
        public string ProcessKickbackProfitShareResultSecondTotalNet
        {
            get
            {
                if (ProcessKickbackProfitShareResults != null && ProcessKickbackProfitShareResults.Count >= 2)
                {
                    return ProcessKickbackProfitShareResults[1].TotalNetColumn;
                }

                return "";
            }
        }

        /// <summary>
        /// Backing store for the process template list. The class also declares
        /// IProcessTemplateList.
        /// </summary>
        public List<ProcessTemplate> ProcessTemplates 
        {
            get 
            { return _processTemplates; }
            set
            {
                SetPropertyField(ref _processTemplates, value, "ProcessTemplates");
            }
        }

        public List<ProcessUser> ProcessUser
        {
            get { return _processUser; }
            set
            {
                SetPropertyField(ref _processUser, value, "ProcessUser");
            }
        }

        public List<ProcessWarehouseUser> ProcessWarehouseUser
        {
            get { return _processWarehouseUser; }
            set
            {
                SetPropertyField(ref _processWarehouseUser, value, "ProcessWarehouseUser");
            }
        }

        public List<ProcessWarehouse> ProcessWarehouses
        {
            get { return _processWarehouses; }
            set
            {
                SetPropertyField(ref _processWarehouses, value, "ProcessWarehouses");
            }
        }

        public List<ProcessSupplierTargetWarehouse> ProcessSupplierTargetWarehouses
        {
            get { return _processSupplierTargetWarehouses; }
            set
            {
                SetPropertyField(ref _processSupplierTargetWarehouses, value, "ProcessSupplierTargetWarehouses");
            }
        }

        /// <summary>
        /// Typed IList rather than List, so any IList implementation can be assigned.
        /// </summary>
        public IList<ProcessRequiredDocumentDefinitionGroup> ProcessRequiredDocumentDefinitionGroups
        {
            get { return _processRequiredDocumentDefinitionGroups; }
            set
            {
                SetPropertyField(ref _processRequiredDocumentDefinitionGroups, value, "ProcessRequiredDocumentDefinitionGroups");
            }
        }
    }
}
