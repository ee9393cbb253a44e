/*
 * Models a process record for the "processes" table. It groups person copies, event data, status
 * flags, prices, warehouse hashcodes and on-demand lists of positions and timetable entries. Most
 * properties keep a private field and write it through the inherited SetPropertyField. The copy,
 * currency, price and text properties are plain auto-properties that skip it. The Assignment
 * setter keeps AssignmentHashcode matched to the object it is given. The static helper redirects
 * parent references inside a set of copied positions so they point at the copies instead of at the
 * positions they were copied from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Models.Enum;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;


namespace IxriNo.Core.Models.Transfer.Storable
{
    /// <summary>
    /// The class attribute names DateCreated as the created-date flag and Deleted as the deleted
    /// flag. The hiding Created and IsDeleted properties near the end carry those same column
    /// names.
    /// </summary>
    [StorableClass(TableName = "processes", CreatedDateFlag = "DateCreated", DeletedFlag = "Deleted")]
    [JsonSchemaFlatten]
    public class Process : TransferStorableBase
    {
        /// <summary>
        /// Both on-demand collections start as empty lists, so a new process never returns null for
        /// Positions or Timetable. Timetable's assignment here already runs through its setter and
        /// SetPropertyField.
        /// </summary>
        public Process()
        {
            Positions = new List<Position>();
            Timetable = new List<TimetableEntry>();
        }

        private string _customerHashcode;
        [StorableProperty]
        public string CustomerHashcode { get => _customerHashcode; set => SetPropertyField(ref _customerHashcode, value); }

        private ProcessPersonCopy _customer;
        /// <summary>
        /// Each copy property carries a column override ending in CopyHashcode. The tax, shipping,
        /// payment and terms copies further down follow the same pattern.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "PersonCopyHashcode")]
        public ProcessPersonCopy Customer { get => _customer; set => SetPropertyField(ref _customer, value); }

        private ProcessAgentCopy _agent;
        [StorableProperty(ColumnOverrideName = "AgentCopyHashcode")]
        public ProcessAgentCopy Agent { get => _agent; set => SetPropertyField(ref _agent, value); }

        private ProcessProjectManagerCopy _projectManager;
        [StorableProperty(ColumnOverrideName = "ProjectManagerCopyHashcode")]
        public ProcessProjectManagerCopy ProjectManager { get => _projectManager; set => SetPropertyField(ref _projectManager, value); }

        private string _identifier;
        [StorableProperty]
        public string Identifier { get => _identifier; set => SetPropertyField(ref _identifier, value); }

        private string _eventName;
        [StorableProperty]
        public string EventName { get => _eventName; set => SetPropertyField(ref _eventName, value); }

        private string _eventDetails;
        [StorableProperty]
        public string EventDetails { get => _eventDetails; set => SetPropertyField(ref _eventDetails, value); }

        private ProcessType _processType;
        [StorableProperty(ColumnOverrideName = "ProcessType")]
        public ProcessType ProcessType { get => _processType; set => SetPropertyField(ref _processType, value); }

        private ProcessVariation _processVariation;
        [StorableProperty(ColumnOverrideName = "ProcessVariation")]
        public ProcessVariation ProcessVariation { get => _processVariation; set => SetPropertyField(ref _processVariation, value); }

        /// <summary>
        /// Positions is a plain auto-property, so unlike Timetable its assignments skip
        /// SetPropertyField. Both lists are marked OnDemand.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.OnDemand)]
        public List<Position> Positions { get; set; }

        private List<TimetableEntry> _timetable;
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.OnDemand)]
        public List<TimetableEntry> Timetable { get => _timetable; set => SetPropertyField(ref _timetable, value); }

        private decimal? _dispositionProgress;
        [StorableProperty]
        public decimal? DispositionProgress { get => _dispositionProgress; set => SetPropertyField(ref _dispositionProgress, value); }

        private DateTime? _fistWorkingDay;
        [StorableProperty]
        public DateTime? FirstWorkingDay { get => _fistWorkingDay; set => SetPropertyField(ref _fistWorkingDay, value); }

        private DateTime? _lastWorkingDay;
        [StorableProperty]
        public DateTime? LastWorkingDay { get => _lastWorkingDay; set => SetPropertyField(ref _lastWorkingDay, value); }

        private DateTime? _date;
        [StorableProperty]
        public DateTime? Date { get => _date; set => SetPropertyField(ref _date, value); }

        private Client _client;
        /// <summary>
        /// Client, CancellationReason and Competitor are the only properties in this class marked
        /// Linked instead of using the default storable type.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.Linked)]
        public Client Client { get => _client; set => SetPropertyField(ref _client, value); }

        private DateTime? _offerAvailabilityDateTime;
        [StorableProperty]
        public DateTime? OfferAvailabilityDateTime { get => _offerAvailabilityDateTime; set => SetPropertyField(ref _offerAvailabilityDateTime, value); }

        private string _eventStreet;
        [StorableProperty]
        public string EventStreet { get => _eventStreet; set => SetPropertyField(ref _eventStreet, value); }

        private string _eventZipcode;
        [StorableProperty]
        public string EventZipcode { get => _eventZipcode; set => SetPropertyField(ref _eventZipcode, value); }

        private string _eventCity;
        [StorableProperty]
        public string EventCity { get => _eventCity; set => SetPropertyField(ref _eventCity, value); }
        /// <summary>
        /// This is a read-only address built from the three event fields and carries no storable
        /// attribute. For example, "Main St 1", "12345" and "Town" give "Main St 1, 12345 Town".
        /// With no street the result is "12345 Town". With only a street it becomes "Main St 1,",
        /// because the trailing spaces are trimmed but the comma stays.
        /// </summary>
        public string EventAddress
        {
            get
            {
                var temp = new StringBuilder();
                temp.Append(EventStreet);
                // The comma separator is added only after a non-empty street, so an address
                // without a street never starts with ", ".
                if (!string.IsNullOrEmpty(EventStreet))
                    temp.Append(", ");
                temp.Append(EventZipcode);
                temp.Append(" ");
                temp.Append(EventCity);
                // Trim drops the lone space left when zip or city is missing. If all three fields
                // are empty, the single " " trims to an empty string.
                return temp.ToString().Trim();
            }
        }

        private ProcessStatus _processStatus;
        [StorableProperty(ColumnOverrideName = "ProcessStatus")]
        public ProcessStatus ProcessStatus { get => _processStatus; set => SetPropertyField(ref _processStatus, value); }

        private bool _isCancelled;
        [StorableProperty]
        public bool IsCancelled { get => _isCancelled; set => SetPropertyField(ref _isCancelled, value); }

        private bool _isArchived;
        [StorableProperty]
        public bool IsArchived { get => _isArchived; set => SetPropertyField(ref _isArchived, value); }

        private ProductionType _productionType;
        [StorableProperty]
        public ProductionType ProductionType { get => _productionType; set => SetPropertyField(ref _productionType, value); }

        private string _assignmentHashcode;
        [StorableProperty]
        public string AssignmentHashcode { get => _assignmentHashcode; set => SetPropertyField(ref _assignmentHashcode, value); }

        private string _personHashcode;
        [StorableProperty(ColumnOverrideName = "CustomerHashcode")]
        public string PersonHashcode { get => _personHashcode; set => SetPropertyField(ref _personHashcode, value); }

        private string _rootProcessHashcode;
        [StorableProperty]
        public string RootProcessHashcode { get => _rootProcessHashcode; set => SetPropertyField(ref _rootProcessHashcode, value); }

        private string _sourceProcessHashcode;
        [StorableProperty]
        public string SourceProcessHashcode { get => _sourceProcessHashcode; set => SetPropertyField(ref _sourceProcessHashcode, value); }

        /// <summary>
        /// The tax, shipping, payment and terms copies are plain auto-properties, so assigning them
        /// does not pass through SetPropertyField.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "TaxCopyHashcode")]
        public ProcessTaxCopy TaxCopy { get; set; }

        [StorableProperty(ColumnOverrideName = "ShippingCopyHashcode")]
        public ProcessShippingCopy ShippingCopy { get; set; }

        [StorableProperty(ColumnOverrideName = "PaymentCopyHashcode")]
        public ProcessPaymentCopy PaymentCopy { get; set; }

        [StorableProperty(ColumnOverrideName = "TermsCopyHashcode")]
        public ProcessTermsCopy TermsCopy { get; set; }

        /// <summary>
        /// The two alternate addresses carry no storable attribute, unlike the properties around
        /// them.
        /// </summary>
        public Person AlternateShippingAddress { get; set; }

        public Person AlternateReturnShippingAddress { get; set; }

        [StorableProperty(ColumnOverrideName = "Currency")]
        public Currency Currency { get; set; }

        [StorableProperty]
        public decimal SubtotalDiscountedPrecalculated { get; set; }

        [StorableProperty]
        public decimal TotalPrecalculated { get; set; }

        [StorableProperty]
        public bool IsGrossPrice { get; set; }

        [StorableProperty]
        public string ExternalIdentifier { get; set; }

        [StorableProperty]
        public bool IsExported { get; set; }

        [StorableProperty]
        public string PreTextText { get; set; }

        [StorableProperty]
        public string PostTextText { get; set; }

        private ProcessProgress _progressPrecalculated;
        [StorableProperty(ColumnOverrideName = "ProgressPrecalculated")]
        public ProcessProgress ProgressPrecalculated { get => _progressPrecalculated; set => SetPropertyField(ref _progressPrecalculated, value); }


        private string _targetWarehouseHashcode;
        [StorableProperty]
        public string TargetWarehouseHashcode { get => _targetWarehouseHashcode; set => SetPropertyField(ref _targetWarehouseHashcode, value); }

        private string _sourceWarehouseHashcode;
        [StorableProperty]
        public string SourceWarehouseHashcode { get => _sourceWarehouseHashcode; set => SetPropertyField(ref _sourceWarehouseHashcode, value); }

        private CancellationReason _cancellationReason;
        [StorableProperty(Type = StorableProperty.StorableType.Linked)]
        public CancellationReason CancellationReason { get => _cancellationReason; set => SetPropertyField(ref _cancellationReason, value); }


        private Competitor _competitor;
        [StorableProperty(Type = StorableProperty.StorableType.Linked)]
        public Competitor Competitor { get => _competitor; set => SetPropertyField(ref _competitor, value); }

        private string _cancellationDetails;
        [StorableProperty]
        public string CancellationDetails { get => _cancellationDetails; set => SetPropertyField(ref _cancellationDetails, value); }

        private Assignment _assignment;
        [StorableProperty]
        public Assignment Assignment
        {
            get => _assignment;
            set
            {
                // The field is written first, so the hashcode below comes from whatever
                // SetPropertyField left in _assignment.
                SetPropertyField(ref _assignment, value);
                // An assignment with hashcode "x" sets AssignmentHashcode to "x". A null
                // assignment, or one whose hashcode is null or empty, clears it. Writing
                // AssignmentHashcode directly does not change Assignment, so the link only flows
                // in this direction.
                if (_assignment != null && !string.IsNullOrEmpty(_assignment.Hashcode))
                    AssignmentHashcode = _assignment.Hashcode;
                else
                    AssignmentHashcode = null;
            }
        }

        private DateTime? _expectedInvoiceDate;
        [StorableProperty]
        public DateTime? ExpectedInvoiceDate { get => _expectedInvoiceDate; set => SetPropertyField(ref _expectedInvoiceDate, value); }

        private string _projectPrecalculated;
        [StorableProperty]
        public string ProjectPrecalculated { get => _projectPrecalculated; set => SetPropertyField(ref _projectPrecalculated, value); }

        /// <summary>
        /// These three members hide the base properties only to attach storable column names:
        /// DateCreated, DateChanged and Deleted. They read and write the base storage, so a
        /// base-typed reference sees the same values.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }

        /// <summary>
        /// This rewrites three parent references on each position in place. A reference is resolved
        /// against the same collection, either by a position's Hashcode or by its
        /// SourcePositionHashcode. Passing null throws when the loop starts. The sequence is
        /// enumerated again for every lookup, so the cost grows with the square of its length.
        /// </summary>
        public static void ReplaceReferenceParentHashcodeFromCopiedPosition(IEnumerable<Position> copiedPositions)
        {
            // Hashcode and SourcePositionHashcode are never changed here, so the processing order
            // does not affect which position a reference resolves to.
            foreach (var copiedPosition in copiedPositions)
            {
                if (!string.IsNullOrEmpty(copiedPosition.ReferenceParentPositionHashcode))
                {
                    // Say an original has hashcode "a1" and its copy has Hashcode "c1" with
                    // SourcePositionHashcode "a1". A child whose reference is "a1" is then set to
                    // "c1". A reference that is already "c1" matches by Hashcode and stays "c1".
                    var foundPos = copiedPositions.FirstOrDefault(cp => cp.Hashcode == copiedPosition.ReferenceParentPositionHashcode || cp.SourcePositionHashcode == copiedPosition.ReferenceParentPositionHashcode);
                    // A reference that matches no position in the copied set is cleared, so it
                    // never points outside the set.
                    if (foundPos != null)
                        copiedPosition.ReferenceParentPositionHashcode = foundPos.Hashcode;
                    else
                        copiedPosition.ReferenceParentPositionHashcode = null;
                }

                // The same lookup is applied to the direct parent reference.
                if (!string.IsNullOrEmpty(copiedPosition.ParentPositionHashcode))
                {
                    var foundPos = copiedPositions.FirstOrDefault(cp => cp.Hashcode == copiedPosition.ParentPositionHashcode || cp.SourcePositionHashcode == copiedPosition.ParentPositionHashcode);
                    if (foundPos != null)
                        copiedPosition.ParentPositionHashcode = foundPos.Hashcode;
                    else
                        copiedPosition.ParentPositionHashcode = null;
                }

                // The same lookup is applied to the planning parent reference.
                if (!string.IsNullOrEmpty(copiedPosition.ParentPlanningPositionHashcode))
                {
                    var foundPos = copiedPositions.FirstOrDefault(cp => cp.Hashcode == copiedPosition.ParentPlanningPositionHashcode || cp.SourcePositionHashcode == copiedPosition.ParentPlanningPositionHashcode);
                    if (foundPos != null)
                        copiedPosition.ParentPlanningPositionHashcode = foundPos.Hashcode;
                    else
                        copiedPosition.ParentPlanningPositionHashcode = null;
                }
            }
        }

    }
}
