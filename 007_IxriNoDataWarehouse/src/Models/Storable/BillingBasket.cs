using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A named basket of positions to be billed together for a process or a whole project, as an
    /// invoice or as a credit note. With an interval other than Deactivated the scheduled task
    /// invoices it on NextAutoInvoice unless PauseAutoInvoice is set. Stored in "billingbaskets";
    /// its lines are BillingBasketPosition rows pointing back by BillingBasketHashcode.
    /// </summary>
    [StorableClass(TableName = "billingbaskets")]
    public class BillingBasket : StorableBase
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        private Process _process;
        [StorableProperty]
        public Process Process
        {
            get => _process;
            set => SetPropertyField(ref _process, value);
        }

        private ProcessProject _processProject;
        [StorableProperty]
        public ProcessProject ProcessProject
        {
            get => _processProject;
            set => SetPropertyField(ref _processProject, value);
        }

        private bool _isCreditNote;
        [StorableProperty]
        public bool IsCreditNote
        {
            get => _isCreditNote;
            set => SetPropertyField(ref _isCreditNote, value);
        }

        private PaymentInterval _intervalAutoInvoice = PaymentInterval.Deactivated;
        [StorableProperty(ColumnOverrideName = "IntervalAutoInvoice")]
        public PaymentInterval IntervalAutoInvoice
        {
            get => _intervalAutoInvoice;
            set => SetPropertyField(ref _intervalAutoInvoice, value);
        }

        private DateTime? _nextAutoInvoice;
        [StorableProperty]
        public DateTime? NextAutoInvoice
        {
            get => _nextAutoInvoice;
            set => SetPropertyField(ref _nextAutoInvoice, value);
        }

        private DateTime? _lastAutoInvoice;
        [StorableProperty]
        public DateTime? LastAutoInvoice
        {
            get => _lastAutoInvoice;
            set => SetPropertyField(ref _lastAutoInvoice, value);
        }

        private bool _pauseAutoInvoice;
        [StorableProperty]
        public bool PauseAutoInvoice
        {
            get => _pauseAutoInvoice;
            set => SetPropertyField(ref _pauseAutoInvoice, value);
        }
    }
}
