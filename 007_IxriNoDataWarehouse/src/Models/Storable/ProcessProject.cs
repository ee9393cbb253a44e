/*
 * Represents a stored process project. It holds its own columns, archived copies of its type,
 * customer and two project managers, and in-memory lists of dependent records, each mutable list
 * with a Removed list for pending deletions. OnObjectLoaded fills those lists from the shared
 * DataCollection.CurrentInstance. Saving first copies the pre- and post-text blocks into their
 * string columns, then writes the copies and dependents after the project row. Clone fills another
 * project from this one with a newly reserved number. GetProperty answers export lookups by key,
 * fills placeholders in the texts and never returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using CyraRex.DataWarehouse;
using DataCollection = IxriNo.DataWarehouse.DataCollection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// The On... methods in the load/save region implement IStoringEventListener and hold the load
    /// and save logic. The Export region implements IExportable.
    /// </summary>
    [StorableClass(TableName = "processprojects")]
    public class ProcessProject : StorableBase, IStoringEventListener, IExportable
    {
        private Client _client;
        private string _Name;
        private string _number;
        private string _details;
        private ProcessProjectStatus _processProjectStatus;
        /// <summary>
        /// The constructor also sets this to Undefined, so a new project starts Undefined either
        /// way. TrafficLightStatus maps that to Gray.
        /// </summary>
        private ProcessProjectTrafficLightStatus _processProjectTrafficLightStatus = ProcessProjectTrafficLightStatus.Undefined;
        private DateTime? _lastStatusConfirmation;
        private DateTime? _nextReminder1Date;
        private string _nextReminder1Subject;
        private DateTime? _nextReminder2Date;
        private string _nextReminder2Subject;
        private DateTime? _nextReminder3Date;
        private string _nextReminder3Subject;
        private string _lastStatusConfirmationByHashcode;
        private string _costObjectNumber;
        private EventDetails _eventDetails;
        private Warehouse _sourceWarehouse;
        private Warehouse _targetWarehouse;
        /// <summary>
        /// This field has no StorableProperty attribute and nothing in this class loads or saves
        /// it, so it is kept in memory only.
        /// </summary>
        private IList<ProcessProjectRequiredDocumentDefinitionGroup> _processProjectRequiredDocumentDefinitionGroups;

        private string _directoryDocumentPath;

        private bool _isArchived;

        

        /// <summary>
        /// Persisted as a collection of storables in another table rather than as a column of the
        /// project row.
        /// </summary>
        private List<ProductionTeam> _productionTeams;
        
        

        private Priority _priority;

        private PositionDayFactorType _dayFactorType;
        private decimal _overwrittenDayFactor;
        private int _offerAvailabilityWeeks;
        private DateTime? _offerAvailabilityDateTime;


        /// <summary>
        /// These are snapshots, not live references. The Set... methods fill them from a source
        /// object, and SaveDependentObjects stores them as records of their own.
        /// </summary>
        private ProcessProjectTypeCopy _processProjectType;
        
        private ProcessPersonCopy _customer;
        
        private ProcessProjectManagerCopy _projectManager;
        private ProcessProjectManagerCopy _projectManager2;



        


        

        /// <summary>
        /// None of these lists carries a StorableProperty attribute. OnObjectLoaded fills them and
        /// SaveDependentObjects writes them after the project row is stored.
        /// </summary>
        private List<TimetableEntry> _timeTableEntries;
        private List<WorkingDay> _workingDays;
        private List<Process> _processes;
        private List<Document> _documents;
        private List<ProcessUser> _processUser;
        private List<ReservedArticle> _reservedArticles;
        private List<ProcessProjectProcessesGroup> _processesGroups;
        /// <summary>
        /// The four strings are the stored columns behind the PreText and PostText blocks. Each
        /// setter pushes its value into the block, and RefreshPropertiesWithGetter pulls the block
        /// back into the strings before a save.
        /// </summary>
        private string _preTextText;
        private string _preTextDocument;
        private string _postTextText;
        private string _postTextDocument;
        private TextBlock _preText;
        private TextBlock _postText;

        /// <summary>
        /// Defaults to the current client of DataCollection.CurrentInstance in the constructor.
        /// Clone copies it and uses it to pick the number assignment.
        /// </summary>
        [StorableProperty]
        public Client Client
        {
            get => _client;
            set
            {
                SetPropertyField(ref _client, value);
            }
        }


        [StorableProperty]
        public string Name
        {
            get => _Name;
            set => SetPropertyField(ref _Name, value);
        }

        [StorableProperty]
        public string Number
        {
            get => _number;
            set => SetPropertyField(ref _number, value);
        }

        [StorableProperty]
        public string Details
        {
            get => _details;
            set => SetPropertyField(ref _details, value);
        }

        [StorableProperty(ColumnOverrideName = "ProcessProjectStatus")]
        public ProcessProjectStatus ProcessProjectStatus
        {
            get => _processProjectStatus;
            set => SetPropertyField(ref _processProjectStatus, value);
        }

        [StorableProperty(ColumnOverrideName = "ProcessProjectTrafficLightStatus")]
        public ProcessProjectTrafficLightStatus ProcessProjectTrafficLightStatus
        {
            get => _processProjectTrafficLightStatus;
            set => SetPropertyField(ref _processProjectTrafficLightStatus, value);
        }

        /// <summary>
        /// Computed on every read and not stored. Undefined, and any value not tested below, falls
        /// through to Gray.
        /// </summary>
        public StatusColor TrafficLightStatus
        {
            get
            {
                var ret = StatusColor.Gray;
                if (ProcessProjectTrafficLightStatus == ProcessProjectTrafficLightStatus.Green)
                    ret = StatusColor.Green;
                else if (ProcessProjectTrafficLightStatus == ProcessProjectTrafficLightStatus.Yellow)
                    ret = StatusColor.Yellow;
                else if (ProcessProjectTrafficLightStatus == ProcessProjectTrafficLightStatus.Red)
                    ret = StatusColor.Red;
                else if (ProcessProjectTrafficLightStatus == ProcessProjectTrafficLightStatus.Anarchy)
                    ret = StatusColor.Shit;

                return ret;
            }
        }

        [StorableProperty]
        public DateTime? LastStatusConfirmation
        {
            get => _lastStatusConfirmation;
            set => SetPropertyField(ref _lastStatusConfirmation, value);
        }

        /// <summary>
        /// The age is measured against local DateTime.Now on each read, so the color changes over
        /// time without any setter running. Example: confirmed 7.5 days ago gives Yellow (not &gt;
        /// 10, but &gt; 5). Exactly 10 days is still Yellow, 10.1 days is Red, 3 days is Green, and
        /// no confirmation at all is Gray.
        /// </summary>
        public StatusColor LastStatusConfirmationStatus
        {
            get
            {
                var ret = StatusColor.Gray;

                if (LastStatusConfirmation.HasValue)
                {
                    var confirmationAge = (DateTime.Now - LastStatusConfirmation.Value).TotalDays;

                    if (confirmationAge > 10)
                    {
                        ret = StatusColor.Red;
                    }
                    else if (confirmationAge > 5)
                    {
                        ret = StatusColor.Yellow;
                    }
                    else
                    {
                        ret = StatusColor.Green;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Three fixed reminder slots, each a date and subject pair. Nothing in this class
        /// schedules or clears them.
        /// </summary>
        [StorableProperty]
        public DateTime? NextReminder1Date
        {
            get => _nextReminder1Date;
            set => SetPropertyField(ref _nextReminder1Date, value);
        }

        [StorableProperty]
        public string NextReminder1Subject
        {
            get => _nextReminder1Subject;
            set => SetPropertyField(ref _nextReminder1Subject, value);
        }

        [StorableProperty]
        public DateTime? NextReminder2Date
        {
            get => _nextReminder2Date;
            set => SetPropertyField(ref _nextReminder2Date, value);
        }

        [StorableProperty]
        public string NextReminder2Subject
        {
            get => _nextReminder2Subject;
            set => SetPropertyField(ref _nextReminder2Subject, value);
        }

        [StorableProperty]
        public DateTime? NextReminder3Date
        {
            get => _nextReminder3Date;
            set => SetPropertyField(ref _nextReminder3Date, value);
        }

        [StorableProperty]
        public string NextReminder3Subject
        {
            get => _nextReminder3Subject;
            set => SetPropertyField(ref _nextReminder3Subject, value);
        }

        /// <summary>
        /// Stores a person's hashcode rather than a name. LastStatusConfirmationBy resolves it to a
        /// display name when read.
        /// </summary>
        [StorableProperty]
        public string LastStatusConfirmationByHashcode
        {
            get => _lastStatusConfirmationByHashcode;
            set => SetPropertyField(ref _lastStatusConfirmationByHashcode, value);
        }

        public string LastStatusConfirmationBy
        {
            // Resolved through DataCollection.CurrentInstance on each read. The null-conditional
            // gives null when GetPerson finds no person for the hashcode.
            get => DataCollection.CurrentInstance.GetPerson(LastStatusConfirmationByHashcode, true)?.FirstnameLastname;
        }

        [StorableProperty]
        public string CostObjectNumber
        {
            get => _costObjectNumber;
            set => SetPropertyField(ref _costObjectNumber, value);
        }

        /// <summary>
        /// Stored as a separate storable record. SaveDependentObjects writes it and registers it in
        /// the shared EventDetails collection.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.Storable)]
        public EventDetails EventDetails
        {
            get => _eventDetails;
            set => SetPropertyField(ref _eventDetails, value);
        }

        [StorableProperty]
        public Warehouse SourceWarehouse
        {
            get => _sourceWarehouse;
            set => SetPropertyField(ref _sourceWarehouse, value);
        }

        [StorableProperty]
        public Warehouse TargetWarehouse
        {
            get => _targetWarehouse;
            set => SetPropertyField(ref _targetWarehouse, value);
        }

        /// <summary>
        /// Not marked storable, so values assigned here are not persisted by the storing
        /// attributes.
        /// </summary>
        public IList<ProcessProjectRequiredDocumentDefinitionGroup> ProcessProjectRequiredDocumentDefinitionGroups
        {
            get => _processProjectRequiredDocumentDefinitionGroups;
            set => SetPropertyField(ref _processProjectRequiredDocumentDefinitionGroups, value);
        }


        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get => _directoryDocumentPath;
            set => SetPropertyField(ref _directoryDocumentPath, value);
        }

        [StorableProperty]
        public bool IsArchived
        {
            get => _isArchived;
            set => SetPropertyField(ref _isArchived, value);
        }

        /// <summary>
        /// The attribute stores these teams as records in another table, not as a column of the
        /// project row.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.Collection,
            CollectionType = StorableProperty.CollectionDataType.StorablesInOtherTable)]
        public List<ProductionTeam> ProductionTeams
        {
            get => _productionTeams;
            set => SetPropertyField(ref _productionTeams, value);
        }
        
        /*Priority*/

        [StorableProperty]
        
        public Priority Priority
        {
            get => _priority;
            set => SetPropertyField(ref _priority, value);
        }
        
        /// <summary>
        /// Chooses the branch that EffectiveDayFactor takes: Default, OverrideDayFactor, or any
        /// other value, which counts charged days.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DayFactorType")]
        public PositionDayFactorType DayFactorType
        {
            get => _dayFactorType;
            set => SetPropertyField(ref _dayFactorType, value);
        }

        /// <summary>
        /// Only read when DayFactorType is OverrideDayFactor, and then rounded to two decimals by
        /// EffectiveDayFactor.
        /// </summary>
        [StorableProperty]
        public decimal OverwrittenDayFactor
        {
            get => _overwrittenDayFactor;
            set => SetPropertyField(ref _overwrittenDayFactor, value);
        }

        [StorableProperty]
        public int OfferAvailabilityWeeks
        {
            get => _offerAvailabilityWeeks;
            set => SetPropertyField(ref _offerAvailabilityWeeks, value);
        }

        [StorableProperty]
        public DateTime? OfferAvailabilityDateTime
        {
            get
            {
                // A stored date always wins. Otherwise the date is derived from the week count
                // relative to now. Example: no stored date and OfferAvailabilityWeeks = 3 gives
                // DateTime.Now + 21 days, recomputed on every read. With 0 or fewer weeks the
                // getter returns null.
                var date = _offerAvailabilityDateTime;

                if (!date.HasValue && OfferAvailabilityWeeks > 0)
                {
                    date = CalculateOfferAvailabilityDateTime(DateTime.Now, OfferAvailabilityWeeks);
                }
                
                return date;
            }
            set => SetPropertyField(ref _offerAvailabilityDateTime, value);
        }

        /// <summary>
        /// The project row keeps the copy under the ProcessProjectTypeCopyHashcode column. The copy
        /// record itself is written in SaveDependentObjects.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ProcessProjectTypeCopyHashcode", Type = StorableProperty.StorableType.Storable)]
        public ProcessProjectTypeCopy ProcessProjectType
        {
            get => _processProjectType;
            set
            {
                SetPropertyField(ref _processProjectType, value);
            }
        }

        /// <summary>
        /// Reuses the existing copy object when there is one, so the project keeps pointing at the
        /// same copy record while its fields are overwritten from the source. Null clears the
        /// reference but does not delete the old copy record.
        /// </summary>
        public void SetProcessProjectType(ProcessProjectType processProjectType)
        {
            if (processProjectType != null)
            {
                if (ProcessProjectType == null)
                {
                    ProcessProjectType = new ProcessProjectTypeCopy();
                }

                // The copy is held in a variable of the base type because Clone takes that type by
                // ref.
                ProcessProjectType ppType = ProcessProjectType;
                processProjectType.Clone(ref ppType);

                // When the source is itself an archive copy, for example another project's copy
                // passed in by Clone, its SourceHashcode is carried over. The new copy then points
                // at the original type, not at the intermediate copy.
                if (processProjectType is IArchiveCopy c)
                {
                    ProcessProjectType.SourceHashcode = c.SourceHashcode;
                }
                else if (processProjectType != null)
                {
                    ProcessProjectType.SourceHashcode = processProjectType.Hashcode;
                }

                // A copy that is already stored is not flagged here. A new copy marks the
                // ProcessProjectType property dirty so the project records the new reference on
                // its next save.
                if(!ProcessProjectType.IsStored)
                    SetDirty("ProcessProjectType");
            }
            else
            {
                ProcessProjectType = null;
            }
        }

        [StorableProperty(ColumnOverrideName = "CustomerCopyHashcode", Type = StorableProperty.StorableType.Storable)]
        public ProcessPersonCopy Customer
        {
            get => _customer;
            set
            {
                SetPropertyField(ref _customer, value);
            }
        }

        /// <summary>
        /// Follows the same pattern as SetProcessProjectType. It reuses or creates the copy, clones
        /// the person's fields into it, and points SourceHashcode at the original person or at the
        /// source copy's SourceHashcode. A new copy marks Customer dirty, and null clears the
        /// reference.
        /// </summary>
        public void SetCustomer(Person customer)
        {
            if (customer != null)
            {
                if (Customer == null)
                {
                    Customer = new ProcessPersonCopy();
                }

                Person pp = Customer;
                (customer ?? new Person()).Clone(ref pp);

                if (customer is IArchiveCopy c)
                {
                    Customer.SourceHashcode = c.SourceHashcode;
                }
                else if (customer != null)
                {
                    Customer.SourceHashcode = customer.Hashcode;
                }

                if(!Customer.IsStored)
                    SetDirty("Customer");
            }
            else
            {
                Customer = null;
            }
        }

        [StorableProperty(ColumnOverrideName = "ProjectManagerCopyHashcode",
            Type = StorableProperty.StorableType.Storable)]
        public ProcessProjectManagerCopy ProjectManager
        {
            get => _projectManager;
            set
            {
                SetPropertyField(ref _projectManager, value);
            }
        }

        /// <summary>
        /// Same pattern as SetCustomer. The PersonUser is cloned into the copy through a variable
        /// of type Person, so only what Person.Clone copies reaches the snapshot.
        /// </summary>
        public void SetProjectManager(PersonUser projectManager)
        {
            if (projectManager != null)
            {
                if (ProjectManager == null)
                {
                    ProjectManager = new ProcessProjectManagerCopy();
                }

                Person pp = ProjectManager;
                (projectManager ?? new Person()).Clone(ref pp);

                if (projectManager is IArchiveCopy c)
                {
                    ProjectManager.SourceHashcode = c.SourceHashcode;
                }
                else if (projectManager != null)
                {
                    ProjectManager.SourceHashcode = projectManager.Hashcode;
                }

                if(!ProjectManager.IsStored)
                    SetDirty("ProjectManager");
            }
            else
            {
                ProjectManager = null;
            }
        }
        
        [StorableProperty(ColumnOverrideName = "ProjectManager2CopyHashcode",
            Type = StorableProperty.StorableType.Storable)]
        public ProcessProjectManagerCopy ProjectManager2
        {
            get => _projectManager2;
            set
            {
                SetPropertyField(ref _projectManager2, value);
            }
        }

        /// <summary>
        /// Same pattern as SetProjectManager, applied to the second manager slot and its own copy
        /// record.
        /// </summary>
        public void SetProjectManager2(PersonUser projectManager2)
        {
            if (projectManager2 != null)
            {
                if (ProjectManager2 == null)
                {
                    ProjectManager2 = new ProcessProjectManagerCopy();
                }

                Person pp = ProjectManager2;
                (projectManager2 ?? new Person()).Clone(ref pp);

                if (projectManager2 is IArchiveCopy c)
                {
                    ProjectManager2.SourceHashcode = c.SourceHashcode;
                }
                else if (projectManager2 != null)
                {
                    ProjectManager2.SourceHashcode = projectManager2.Hashcode;
                }

                if(!ProjectManager2.IsStored)
                    SetDirty("ProjectManager2");
            }
            else
            {
                ProjectManager2 = null;
            }
        }


        /// <summary>
        /// OnObjectLoaded does not assign this list directly. It passes the project to
        /// TimetableEntry.LoadTimetableEntriesForProcessProject.
        /// </summary>
        public List<TimetableEntry> TimeTableEntries
        {
            get => _timeTableEntries;
            set
            {
                SetPropertyField(ref _timeTableEntries, value);
            }
        }

        /// <summary>
        /// Entries taken out of the project go here. SaveDependentObjects flags them deleted,
        /// writes them and clears the list, so an entry removed from TimeTableEntries without being
        /// parked here is not deleted.
        /// </summary>
        public List<TimetableEntry> RemovedTimeTableEntries { get; set; }


        /// <summary>
        /// Has no Removed list. On save, duplicates are removed by
        /// WorkingDayController.DedupWorkingDays and the rest are bulk saved.
        /// </summary>
        public List<WorkingDay> WorkingDays
        {
            get => _workingDays;
            set => SetPropertyField(ref _workingDays, value);
        }

        public List<Process> Processes
        {
            get => _processes;
            set
            {
                SetPropertyField(ref _processes, value);
            }
        }

        /// <summary>
        /// On save, processes here are only unlinked from this project by clearing their
        /// ProcessProjectHashcode. They are not flagged deleted.
        /// </summary>
        public List<Process> RemovedProcesses { get; set; }

        public List<Document> Documents
        {
            get => _documents;
            set
            {
                SetPropertyField(ref _documents, value);
            }
        }


        /// <summary>
        /// UpdateDocuments flags these deleted, writes them and then clears the list.
        /// </summary>
        public List<Document> RemovedDocuments { get; set; }


        /// <summary>
        /// Starts as an empty list in the constructor. It has no Removed list.
        /// </summary>
        public List<ProcessUser> ProcessUser
        {
            get => _processUser;
            set
            {
                SetPropertyField(ref _processUser, value);
            }
        }

        public List<ReservedArticle> ReservedArticles
        {
            get => _reservedArticles;
            set
            {
                SetPropertyField(ref _reservedArticles, value);
            }
        }

        /// <summary>
        /// Flagged deleted, written and removed from the shared ReservedArticles collection by
        /// SaveDependentObjects.
        /// </summary>
        public List<ReservedArticle> RemovedReservedArticles { get; set; }

        public List<ProcessProjectProcessesGroup> ProcessesGroups
        {
            get => _processesGroups;
            set
            {
                SetPropertyField(ref _processesGroups, value);
            }
        }

        /// <summary>
        /// Flagged deleted, written and removed from the shared group collection by
        /// SaveDependentObjects.
        /// </summary>
        public List<ProcessProjectProcessesGroup> RemovedProcessesGroups { get; set; }

        [StorableProperty]
        public string PreTextText
        {
            get => _preTextText;
            set
            {
                // The constructor creates the PreText block before any stored value arrives, so a
                // column value set while loading also lands in the block.
                if (_preText != null)
                {
                    _preText.Text = value;
                }
                SetPropertyField(ref _preTextText, value);
            }
        }

        [StorableProperty]
        public string PreTextDocument
        {
            get => _preTextDocument;
            set
            {
                // Keeps the block's formatted text in step with the column, as PreTextText does
                // for the plain text.
                if (_preText != null)
                {
                    _preText.TextFormatted = value;
                }

                SetPropertyField(ref _preTextDocument, value);
            }
        }

        [StorableProperty]
        public string PostTextText
        {
            get => _postTextText;
            set
            {
                // Mirrors PreTextText for the post text block.
                if (_postText != null)
                {
                    _postText.Text = value;
                }
                SetPropertyField(ref _postTextText, value);
            }
        }

        [StorableProperty]
        public string PostTextDocument
        {
            get => _postTextDocument;
            set
            {
                // Mirrors PreTextDocument for the post text block.
                if (_postText != null)
                {
                    _postText.TextFormatted = value;
                }
                SetPropertyField(ref _postTextDocument, value);
            }
        }

        /* Text Properties created on Setting*/
        public TextBlock PreText
        {
            get => _preText;
            set
            {
                // The block's hashcode is derived from the project's hashcode when the block is
                // assigned. Example: project "abc" gives "abcPreText". A later change to the
                // project's hashcode does not reach the block until it is assigned again.
                _preText = value;

                if (_preText != null)
                {
                    _preText.Hashcode = Hashcode + "PreText";
                }
            }
        }

        public TextBlock PostText
        {
            get => _postText;
            set
            {
                // Derived the same way as PreText's hashcode. Example: project "abc" gives
                // "abcPostText".
                _postText = value;

                if (_postText != null)
                {
                    _postText.Hashcode = Hashcode + "PostText";
                }
            }
        }

        /// <summary>
        /// Example: Number "P-12" and Name "Stage" give "P-12 | Stage". A null part becomes an
        /// empty string through concatenation.
        /// </summary>
        public string NameAndNumber => Number + " | " + Name;

        /// <summary>
        /// Null when there are no working days. Otherwise the start time is taken from
        /// WorkingDayController over the whole list.
        /// </summary>
        public DateTime? FirstWorkingDay
        {
            get
            {
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    return WorkingDayController.GetStartTime(WorkingDays);
                }

                return null;
            }
        }

        /// <summary>
        /// Null when there are no working days. Otherwise the end time is taken from
        /// WorkingDayController.
        /// </summary>
        public DateTime? LastWorkingDay
        {
            get
            {
                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    return WorkingDayController.GetEndTime(WorkingDays);
                }

                return null;
            }
        }

        /// <summary>
        /// Empty string, not null, when there are no working days.
        /// </summary>
        public string WorkingDaysPrecalculated
        {
            get
            {
                var ret = string.Empty;

                if (WorkingDays != null && WorkingDays.Count > 0)
                {
                    ret = WorkingDay.GetWorkingDaysTimeSpanString(WorkingDays);
                }
                return ret;
            }
        }

        /// <summary>
        /// Default computes the factor from the client's default rental scales over the working
        /// days. OverrideDayFactor returns the overwritten value rounded to two places, for example
        /// 1.456 gives 1.46 and the midpoint 1.445 gives 1.44 under decimal.Round's to-even rule.
        /// Any other type returns the number of charged days.
        /// </summary>
        public decimal? EffectiveDayFactor
        {
            get
            {
                if (DayFactorType == PositionDayFactorType.Default)
                {
                    return RentalScale.CalculateFactor(RentalScale.GetDefaultRentalScales(DataCollection.CurrentInstance), WorkingDays, 0);
                }

                if (DayFactorType == PositionDayFactorType.OverrideDayFactor)
                {
                    return decimal.Round(OverwrittenDayFactor, 2);
                }
                
                return WorkingDay.GetAmountChargedDays(WorkingDays);
            }
        }


        /// <summary>
        /// Needs DataCollection.CurrentInstance to be available because the client is read from it.
        /// Every list is created non-null so that the ForEach calls in SaveDependentObjects and
        /// UpdateDocuments work until a setter replaces a list with null.
        /// </summary>
        public ProcessProject()
        {
            Client = DataCollection.CurrentInstance.CurrentClient;
            ProcessProjectStatus = ProcessProjectStatus.Undefined;
            ProcessProjectTrafficLightStatus = ProcessProjectTrafficLightStatus.Undefined;
            TimeTableEntries = new List<TimetableEntry>();
            WorkingDays = new List<WorkingDay>();
            RemovedTimeTableEntries = new List<TimetableEntry>();
            Processes = new List<Process>();
            RemovedProcesses = new List<Process>();
            ProductionTeams = new List<ProductionTeam>();
            ReservedArticles = new List<ReservedArticle>();
            RemovedReservedArticles = new List<ReservedArticle>();
            Documents = new List<Document>();
            RemovedDocuments = new List<Document>();
            ProcessesGroups = new List<ProcessProjectProcessesGroup>();
            RemovedProcessesGroups = new List<ProcessProjectProcessesGroup>();
            
            ProcessUser = new List<ProcessUser>();

            PreText = new TextBlock();
            PostText = new TextBlock();
        }

        /// <summary>
        /// clone a process project to target process project
        /// </summary>
        /// <param name="dataCollection">the data container</param>
        /// <param name="clonedProcessProject">the assigned clone (can be filled with data)</param>
        public void Clone(DataCollection dataCollection, ref ProcessProject clonedProcessProject, bool cloneDocuments = false)
        {
            clonedProcessProject.Client = Client;
            // The name gets a translated "Copy" suffix in parentheses, for example "Stage" becomes
            // "Stage (" plus the translation of "Copy" plus ")".
            clonedProcessProject.Name = Name + " (" + dataCollection.GetTranslation("Copy") + ")";

            // The clone does not copy Number. It takes a new number reserved from the process
            // project number assignment of this client.
            var gn = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments,
                GenericNumberTargetType.ProcessProject, Client);

            clonedProcessProject.Number = gn.ReserveNumber();
            clonedProcessProject.ProcessProjectStatus = ProcessProjectStatus;
            // Passing this project's copies through the Set... methods fills the clone's own copy
            // objects instead of sharing them, so saving the clone does not overwrite this
            // project's copy records.
            clonedProcessProject.SetProcessProjectType(ProcessProjectType);
            clonedProcessProject.SetProjectManager(ProjectManager);
            clonedProcessProject.SetProjectManager2(ProjectManager2);
            clonedProcessProject.SetCustomer(Customer);
            clonedProcessProject.Details = Details;
            clonedProcessProject.CostObjectNumber = CostObjectNumber;
            clonedProcessProject.SourceWarehouse = SourceWarehouse;
            clonedProcessProject.TargetWarehouse = TargetWarehouse;

            // Entries are appended to the clone's existing list rather than replacing it, and each
            // is re-pointed to the clone by hashcode.
            if (TimeTableEntries is { Count: > 0 })
            {
                foreach (TimetableEntry entry in TimeTableEntries)
                {
                    TimetableEntry clonedEntry = new TimetableEntry();
                    entry.Clone(ref clonedEntry);
                    clonedEntry.ProcessProjectHashcode = clonedProcessProject.Hashcode;
                    clonedProcessProject.TimeTableEntries.Add(clonedEntry);
                }
            }

            if (WorkingDays is { Count: > 0 })
            {
                // Replaces the clone's working days. Links to a process or position are cleared so
                // the copies belong to the project alone.
                clonedProcessProject.WorkingDays = WorkingDayController.CloneWorkingDays(WorkingDays);
                foreach (WorkingDay wd in clonedProcessProject.WorkingDays)
                {
                    wd.ProcessProject = clonedProcessProject;
                    wd.Process = null;
                    wd.Position = null;
                }
            }
            
            // Priority, offer availability, status dates, reminders, production teams, processes
            // and process groups are not carried over to the clone.
            clonedProcessProject.DayFactorType = DayFactorType;
            clonedProcessProject.OverwrittenDayFactor = OverwrittenDayFactor;

            // A deep copy is made so that later edits to the clone's event details leave this
            // project's record untouched. Without source details the clone's are set to null.
            if (EventDetails != null)
            {
                EventDetails clonedEventDetails = new EventDetails();
                EventDetails.Clone(ref clonedEventDetails);
                clonedProcessProject.EventDetails = clonedEventDetails;
            }
            else
                clonedProcessProject.EventDetails = null;

            // Reserved articles link to their project by object, so each copy is pointed at the
            // clone before it is added.
            if (ReservedArticles is { Count: > 0 })
            {
                foreach (ReservedArticle reservedArticle in ReservedArticles)
                {
                    ReservedArticle cpyReservedArticle = new ReservedArticle();
                    reservedArticle.Clone(ref cpyReservedArticle);
                    cpyReservedArticle.ProcessProject = clonedProcessProject;
                    clonedProcessProject.ReservedArticles.Add(cpyReservedArticle);
                }
            }

            // Only Blob-type documents are copied, and the clone's document list is replaced with
            // just those copies. The copies get no owner here; UpdateDocuments assigns
            // OwnerHashcode when the clone is saved.
            if (cloneDocuments)
            {
                var cpyDocs = new List<Document>();

                for (var i = 0; i < Documents.Count; i++)
                {
                    if (Documents[i].DocumentType == DocumentType.Blob)
                    {
                        // The file content is loaded first when it is missing or empty, so the
                        // copy carries the bytes rather than an empty file.
                        if (Documents[i].File == null || Documents[i].File.Length == 0)
                        {
                            Documents[i].LoadFile(false);
                        }

                        var cpyDoc = new Document();
                        Documents[i].Clone(ref cpyDoc, false);
                        // The flags mark the copy as already loaded, not yet stored and unchanged.
                        // When saved it is written as a new record carrying the copied content.
                        cpyDoc.IsLoaded = true;
                        cpyDoc.IsStored = false;
                        cpyDoc.HasChanged = false;
                        cpyDocs.Add(cpyDoc);
                    }
                }

                clonedProcessProject.Documents = cpyDocs;
            }

            if (PreText != null)
            {
                // A new block is created rather than shared. Assigning it through the PreText
                // setter gives it a hashcode derived from the clone.
                clonedProcessProject.PreText = new TextBlock
                {
                    Text = PreText.Text,
                    TextFormatted = PreText.TextFormatted
                };
            }

            if (PostText != null)
            {
                clonedProcessProject.PostText = new TextBlock
                {
                    Text = PostText.Text,
                    TextFormatted = PostText.TextFormatted
                };
            }            
                // Translations are copied after both blocks exist, so they attach to the clone's
                // new blocks.
                TranslationController.CopyTranslations(PreText, clonedProcessProject.PreText);
                TranslationController.CopyTranslations(PostText, clonedProcessProject.PostText);
        }

        /// <summary>
        /// Documents loaded from a document reference are left as they are. All others are given
        /// this project as owner and marked changed so they are written. Deletion flags are set
        /// before the removed list is handled so that HandleStorable sees them.
        /// SaveDependentObjects calls this on every save.
        /// </summary>
        public void UpdateDocuments()
        {
            Documents.ForEach((d) =>
            {
                if (!d.IsLoadedFromDocumentReference)
                {
                    d.OwnerHashcode = Hashcode;
                    d.OwnerType = OwnerType.ProcessProject;
                    d.HasChanged = true;
                }
            });
            RemovedDocuments.ForEach((t) => t.IsDeleted = true);
            StoringProcessor.HandleStorable(Documents);
            StoringProcessor.HandleStorable(RemovedDocuments);
            
            // Cleared after handling so the same documents are not deleted again on the next save.
            RemovedDocuments.Clear();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Stores a copy of the given block, so later edits to the source block do not change this
        /// project's text. The PreText setter gives the copy its hashcode. A null block leaves the
        /// current text as it is.
        /// </summary>
        public void SetPretext(DataCollection dataCollection, TextBlock textBlock)
        {
            if (textBlock != null)
            {
                TextBlock copyTextBlock = new TextBlock();
                textBlock.Clone(ref copyTextBlock);
                PreText = copyTextBlock;
                TranslationController.CopyTranslations(textBlock, PreText);
            }

        }

        /// <summary>
        /// Works like SetPretext for the post text. A null block keeps the current post text.
        /// </summary>
        public void SetPostText(DataCollection dataCollection, TextBlock textBlock)
        {
            if (textBlock != null)
            {
                TextBlock copyTextBlock = new TextBlock();
                textBlock.Clone(ref copyTextBlock);
                PostText = copyTextBlock;
                TranslationController.CopyTranslations(textBlock, PostText);
            }
        }

        /// <summary>
        /// Weeks are converted to whole days. Example: 2 weeks adds 14 days, and a negative count
        /// moves the date back.
        /// </summary>
        public static DateTime CalculateOfferAvailabilityDateTime(DateTime date, int weeks)
        {
            return date.AddDays(weeks * 7);
        }

        #region load/save

        /// <summary>
        /// Fills the dependent lists after the project row is loaded. Any exception is logged and
        /// swallowed, so the project stays usable with whatever lists were filled before the
        /// failure.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
            try
            {
                TimetableEntry.LoadTimetableEntriesForProcessProject(DataCollection.CurrentInstance, this);
                WorkingDays = WorkingDay.LoadWorkingDaysForProcessProject(this);
                
                Documents = Document.LoadDocuments(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, Hashcode, OwnerType.ProcessProject, DirectoryDocumentPath);
                // When the shared process list excludes archived processes, archived processes of
                // this project are appended first so that the filter below finds them too. Single
                // quotes in the hashcode are doubled inside the filter string.
                if (!DataCollection.CurrentInstance.ProcessesIncludeArchived)
                {
                    DataCollection.CurrentInstance.AppendProcesses("IsArchived = 1 AND ProcessProjectHashcode = '" + Hashcode?.Replace("'", "''") + "'");    
                }

                // Processes are matched by hashcode, while reserved articles and groups are
                // matched through their ProcessProject reference. All three are taken from
                // collections already held in DataCollection.CurrentInstance.
                Processes = DataCollection.CurrentInstance.Processes.Where(p => p.ProcessProjectHashcode == Hashcode)
                    .ToList();

                ReservedArticles = DataCollection.CurrentInstance.ReservedArticles
                    .Where(ra => ra.ProcessProject?.Hashcode == Hashcode)
                    .ToList();

                ProcessesGroups = DataCollection.CurrentInstance.ProcessProjectProcessesGroups
                    .Where(g => g.ProcessProject?.Hashcode == Hashcode)
                    .ToList();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Copies the text blocks into their string columns before the row is written. A failure is
        /// logged and not rethrown, so the save goes ahead with the previous column values.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
            try
            {
                RefreshPropertiesWithGetter();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }

        /// <summary>
        /// Same refresh as before a first store, applied before an update.
        /// </summary>
        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
            try
            {
                RefreshPropertiesWithGetter();
            }
            catch (Exception e)
            {
                e.Log();
            }
        }
        /// <summary>
        /// Dependent records are saved after the project row, so they reference a stored owner.
        /// Exceptions are logged and rethrown.
        /// </summary>
        public void OnObjectStored(StorableEventArgs args)
        {
            try
            {
                SaveDependentObjects();
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Same as OnObjectStored, for updates. Failures are logged and rethrown.
        /// </summary>
        public void OnObjectUpdated(StorableEventArgs args)
        {
            try
            {
                SaveDependentObjects();
            }
            catch (Exception e)
            {
                e.Log();
                throw;
            }
        }

        /// <summary>
        /// Nothing happens on delete, so dependent records are not removed here.
        /// </summary>
        public void OnObjectDeleted(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Writes the snapshot copies, then each dependent list, and keeps the shared collections
        /// in DataCollection.CurrentInstance in step. Each Removed list is cleared after it is
        /// handled so the next save does not repeat the work.
        /// </summary>
        private void SaveDependentObjects()
        {
            // Each copy is written and then added to its shared collection through AddUnique, so
            // repeated saves do not list it twice.
            if (ProcessProjectType != null)
            {
                StoringProcessor.HandleStorable(ProcessProjectType);
                DataCollection.CurrentInstance.ProcessProjectTypeCopies.AddUnique(ProcessProjectType);
            }
            if (Customer != null)
            {
                StoringProcessor.HandleStorable(Customer);
                DataCollection.CurrentInstance.ProcessPersonCopies.AddUnique(Customer);
            }

            if (ProjectManager != null)
            {
                StoringProcessor.HandleStorable(ProjectManager);
                DataCollection.CurrentInstance.ProcessProjectManagerCopies.AddUnique(ProjectManager);
            }

            if (ProjectManager2 != null)
            {
                StoringProcessor.HandleStorable(ProjectManager2);
                DataCollection.CurrentInstance.ProcessProjectManagerCopies.AddUnique(ProjectManager2);
            }

            if (EventDetails != null)
            {
                StoringProcessor.HandleStorable(EventDetails);
                DataCollection.CurrentInstance.EventDetails.AddUnique(EventDetails);
            }

            // Entries are stamped with this project's hashcode before writing, because entries
            // cloned or added elsewhere may still point at another owner.
            TimeTableEntries.ForEach((t) => t.ProcessProjectHashcode = Hashcode);
            RemovedTimeTableEntries.ForEach((t) => t.IsDeleted = true);
            StoringProcessor.HandleStorable(TimeTableEntries);
            StoringProcessor.HandleStorable(RemovedTimeTableEntries);
            DataCollection.CurrentInstance.TimetableEntries.AddUniqueRange(TimeTableEntries);
            DataCollection.CurrentInstance.TimetableEntries.Remove(RemovedTimeTableEntries);
            RemovedTimeTableEntries.Clear();

            // Working days are bound to the project alone. Duplicates found by DedupWorkingDays
            // are deleted before the remaining days are saved in one bulk call.
            WorkingDays.ForEach((t) =>
            {
                t.ProcessProjectHashcode = Hashcode;
                t.ProcessHashcode = null;
                t.PositionHashcode = null;
            });
            var removeWdList = WorkingDayController.DedupWorkingDays(WorkingDays, Hashcode);
            DataCollection.CurrentInstance.GenericStorableController.Delete(removeWdList);
            WorkingDay.BulkSave(DataCollection.CurrentInstance.Client, WorkingDays);

            // Only processes that still point at this project are unlinked, so a process already
            // moved to another project keeps its new link.
            foreach (Process p in RemovedProcesses.Where(p => p.ProcessProjectHashcode == Hashcode).ToList())
            {
                p.ProcessProjectHashcode = null;
            }

            foreach (Process p in Processes)
            {
                p.ProcessProjectHashcode = Hashcode;
            }

            // Removed processes are written before current ones. A process in both lists therefore
            // ends up linked to this project.
            StoringProcessor.HandleStorable(RemovedProcesses);
            StoringProcessor.HandleStorable(Processes);
            RemovedProcesses.Clear();

            // Documents go through UpdateDocuments, which sets their owner and handles deletions.
            UpdateDocuments();

            // Same sequence as timetable entries, but the link is set by object reference.
            ReservedArticles.ForEach((ra) => ra.ProcessProject = this);
            RemovedReservedArticles.ForEach((ra) => ra.IsDeleted = true);
            StoringProcessor.HandleStorable(ReservedArticles);
            StoringProcessor.HandleStorable(RemovedReservedArticles);
            DataCollection.CurrentInstance.ReservedArticles.AddUniqueRange(ReservedArticles);
            DataCollection.CurrentInstance.ReservedArticles.Remove(RemovedReservedArticles);
            RemovedReservedArticles.Clear();

            // Process groups follow the same sequence as reserved articles.
            ProcessesGroups.ForEach((ra) => ra.ProcessProject = this);
            RemovedProcessesGroups.ForEach((ra) => ra.IsDeleted = true);
            StoringProcessor.HandleStorable(ProcessesGroups);
            StoringProcessor.HandleStorable(RemovedProcessesGroups);
            DataCollection.CurrentInstance.ProcessProjectProcessesGroups.AddUniqueRange(ProcessesGroups);
            DataCollection.CurrentInstance.ProcessProjectProcessesGroups.Remove(RemovedProcessesGroups);
            RemovedProcessesGroups.Clear();
        }

        /// <summary>
        /// A null block gives null columns. Each setter also writes the same value back into the
        /// block, which leaves it unchanged.
        /// </summary>
        public void RefreshPropertiesWithGetter()
        {
            PreTextText = PreText?.Text;
            PreTextDocument = PreText?.TextFormatted;
            PostTextText = PostText?.Text;
            PostTextDocument = PostText?.TextFormatted;
        }

        #endregion

        #region Export

        /// <summary>
        /// Name under which this type is exposed to the export code.
        /// </summary>
        public string ExportName => "ProcessProject";

        /// <summary>
        /// Gives an empty string for any key and list.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// TimetableText renders the timetable entries as text. PreText and PostText return the
        /// translated formatted text with placeholders filled, but only when that text exists. Any
        /// other key, or a text key whose text is missing, is resolved as a property path on this
        /// object. Exceptions are logged, and a null result becomes an empty string.
        /// </summary>
        public object GetProperty(string key)
        {
            object retVal = null;
            try
            {
                if (string.Equals(key, "TimetableText"))
                {
                    retVal = TimetableController.TimetableToText(TimeTableEntries);
                }
                else if (string.Compare(key, "PreText") == 0 && PreText != null && PreText.TextFormattedTranslated != null)
                {
                    // the difference is that the string syntax is parsed for placeholders.
                    // For example ProcessNumber will replace $ProcessNumber$ with the actual number
                    retVal = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, this, PreText.TextFormattedTranslated);
                }
                else if (string.Compare(key, "PostText") == 0 && PostText != null && PostText.TextFormattedTranslated != null)
                {
                    // the difference is that the string syntax is parsed for placeholders.
                    // For example ProcessNumber will replace $ProcessNumber$ with the actual number
                    retVal = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, this, PostText.TextFormattedTranslated);
                }
                else
                {
                    retVal = this.GetPropertyByPath(key);
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            finally
            {
                retVal = retVal ?? string.Empty;
            }

            return retVal;
        }

        #endregion

    }
}
