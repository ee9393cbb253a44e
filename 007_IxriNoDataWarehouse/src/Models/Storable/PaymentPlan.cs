/*
 * Persists a payment plan as a row of the paymentplan table, with its root process link, invoice
 * scheduling settings, installment counters and invoice dates. The two static loaders run a stored
 * procedure through the database client and pass each row read to DefinitionReadDataReader, which
 * fills a fresh PaymentPlan from the row's columns by name. The base Created, Changed and
 * IsDeleted members are re-declared here only so that each carries the column name used in the
 * class attribute's flags.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "paymentplan", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class PaymentPlan : StorableBase
    {
        /// <summary>
        /// Holds the in-memory process object; only its hashcode is a storable property, so loading
        /// from the database leaves this null.
        /// </summary>
        private Process _rootProcess;

        /// <summary>
        /// Assigning a process also sets RootProcessHashcode, so the stored link follows the
        /// object; assigning null clears the hashcode to an empty string instead of null.
        /// </summary>
        public Process RootProcess
        {
            get => this._rootProcess;
            set
            {
                this._rootProcess = value;
                if (this._rootProcess != null)
                {
                    // Copies the process's RootProcessHashcode property, so a process hands on the
                    // root it already points to.
                    this.RootProcessHashcode = this._rootProcess.RootProcessHashcode;
                }
                else
                {
                    this.RootProcessHashcode = string.Empty;
                }
            }
        }

        private string _rootProcessHashcode;

        [StorableProperty]
        public string RootProcessHashcode
        {
            get => this._rootProcessHashcode;
            // Setting the hashcode directly leaves RootProcess untouched, so the object and the
            // hashcode can point to different processes.
            set => SetPropertyField(ref this._rootProcessHashcode, value);
        }

        private SpecialDateRelativeDayOfMonth _invoiceCreationDay;

        /// <summary>
        /// Enum-like properties are stored as integer codes and turned back into objects through
        /// StaticTranslatableEnumCollection when read.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "InvoiceCreationDay")]
        public SpecialDateRelativeDayOfMonth InvoiceCreationDay
        {
            get => this._invoiceCreationDay;
            set => SetPropertyField(ref this._invoiceCreationDay, value);
        }

        private PaymentInterval _paymentInterval;

        /// <summary>
        /// The property name differs from its column, InvoiceInterval, which is why the override
        /// name is needed here and in the reader.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "InvoiceInterval")]
        public PaymentInterval PaymentInterval
        {
            get => this._paymentInterval;
            set => SetPropertyField(ref this._paymentInterval, value);
        }

        private PaymentPlanState _state;

        [StorableProperty(ColumnOverrideName = "State")]
        public PaymentPlanState State
        {
            get => this._state;
            set => SetPropertyField(ref this._state, value);
        }

        private int _installments;

        [StorableProperty]
        public int Installments
        {
            get => this._installments;
            set => SetPropertyField(ref this._installments, value);
        }

        private int _installmentsCreated;

        /// <summary>
        /// Kept apart from Installments; nothing in this class limits one against the other.
        /// </summary>
        [StorableProperty]
        public int InstallmentsCreated
        {
            get => this._installmentsCreated;
            set => SetPropertyField(ref this._installmentsCreated, value);
        }

        private DateTime _invoiceFirstDate;

        [StorableProperty(ColumnOverrideName = "InvoiceFirstDate")]
        public DateTime InvoiceFirstDate
        {
            get => this._invoiceFirstDate;
            set => SetPropertyField(ref this._invoiceFirstDate, value);
        }

        private DateTime? _invoiceMostRecentDate;

        /// <summary>
        /// Nullable, so a plan with no invoice yet keeps null here; the reader uses
        /// ToNullableDateTime to allow a null column.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "InvoiceMostRecentDate")]
        public DateTime? InvoiceMostRecentDate
        {
            get => this._invoiceMostRecentDate;
            set => SetPropertyField(ref this._invoiceMostRecentDate, value);
        }

        private DateTime _invoiceLastDate;

        [StorableProperty(ColumnOverrideName = "InvoiceLastDate")]
        public DateTime InvoiceLastDate
        {
            get => this._invoiceLastDate;
            set => SetPropertyField(ref this._invoiceLastDate, value);
        }

        /// <summary>
        /// Hides the base property with new only to attach the DateCreated column name; get and set
        /// forward to the base, so both names see the same value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        new public DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        new public DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        new public bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        /// <summary>
        /// Fills an existing instance from the reader's current row, so the caller must have called
        /// Read first and the result set must contain every column named below.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, PaymentPlan paymentPlan, IDataReader reader)
        {
            paymentPlan.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            paymentPlan.RootProcessHashcode = ReaderConversion.ToString(reader, "RootProcessHashcode");
            // Each integer code is resolved to its enum object; for example, an InvoiceInterval
            // column value is passed to GetObject for PaymentInterval.
            paymentPlan.PaymentInterval = StaticTranslatableEnumCollection<PaymentInterval>.GetObject(ReaderConversion.ToInt32(reader, "InvoiceInterval"));
            paymentPlan.InvoiceCreationDay = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObject(ReaderConversion.ToInt32(reader, "InvoiceCreationDay"));
            paymentPlan.State = StaticTranslatableEnumCollection<PaymentPlanState>.GetObject(ReaderConversion.ToInt32(reader, "State"));
            paymentPlan.Installments = ReaderConversion.ToInt32(reader, "Installments");
            paymentPlan.InstallmentsCreated = ReaderConversion.ToInt32(reader, "InstallmentsCreated");
            paymentPlan.InvoiceFirstDate = ReaderConversion.ToDateTime(reader, "InvoiceFirstDate");
            paymentPlan.InvoiceMostRecentDate = ReaderConversion.ToNullableDateTime(reader, "InvoiceMostRecentDate");
            paymentPlan.InvoiceLastDate = ReaderConversion.ToDateTime(reader, "InvoiceLastDate");
            paymentPlan.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            paymentPlan.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            paymentPlan.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            paymentPlan.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            paymentPlan.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
            // Set last, after every field is copied, marking the instance as matching a stored
            // row.
            paymentPlan.IsStored = true;
            paymentPlan.IsLoaded = true;
        }

        /// <summary>
        /// Creates one new PaymentPlan per row that the delegate reads, adding each to the returned
        /// list, which stays empty if no row comes back.
        /// </summary>
        public static IList<PaymentPlan> GetAllOngoingPaymentPlans(Configuration configuration, Database client)
        {
            IList<PaymentPlan> returnValues = new List<PaymentPlan>();
            client.QueueDbStoredProcCommand("PUBLIC_PAYMENTPLAN_GET_ALL_ONGOING", delegate (IDbCommand command)
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        PaymentPlan paymentPlan = new PaymentPlan();
                        PaymentPlan.DefinitionReadDataReader(configuration, client, paymentPlan, reader);
                        returnValues.Add(paymentPlan);
                    }
                }
            });
            return returnValues;
        }

        /// <summary>
        /// Returns null when no row matches; if several rows come back, each replaces the previous
        /// one, so the last row read wins.
        /// </summary>
        public static PaymentPlan LoadPaymentPlan(Database client, string hashcode)
        {
            try
            {
                PaymentPlan returnValue = null;
                client.QueueDbStoredProcCommand("PUBLIC_PAYMENTPLAN_GET_DEFINITION_BY_HASHCODE", delegate (IDbCommand command)
                {
                    // The hashcode is sent as a command parameter, not built into the command
                    // text.
                    command.Parameters.Add(client.CreateParameter("@hashcode", hashcode));
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            returnValue = new PaymentPlan();
                            // Uses Configuration.Instance because this method takes no
                            // configuration argument.
                            PaymentPlan.DefinitionReadDataReader(Configuration.Instance, client, returnValue, reader);
                        }
                    }
                });
                return returnValue;
            }
            catch (Exception ex)
            {
                // Logs the exception before passing it on to the caller.
                ex.Log(null);
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }
    }
}
