/*
 * Holds one stored device check protocol, whose marked properties are saved through
 * SetPropertyField and whose DeviceCheckArticles children are kept as a collection reference with
 * child column DeviceCheckProtocolHashcode. Read-only properties derive display and export values,
 * mostly from the child with the lowest DeviceCheckOrder among those that carry an
 * ArticleInstance. The static LoadDeviceCheckArticles fills the children of many protocols with
 * one fetch and records them as old values. Before a store or update, the storing hooks copy live
 * article data into the precalculated columns and relink the children; after the store they write
 * history entries. GetProperty serves named values to the exporter, and GetDummyProtocol builds an
 * unsaved sample protocol.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// DeletedFlag names the same Deleted column that the IsDeleted override below maps with
    /// ColumnOverrideName, so the flag and the property refer to one column.
    /// </summary>
    [StorableClass(TableName = "devicecheckprotocols", DeletedFlag = "Deleted")]
    public class DeviceCheckProtocol : StorableBase, IExportable, IStoringEventListener
    {
        /// <summary>
        /// Starting with an empty list lets GetDummyProtocol add children at once and lets
        /// UpdateDependentObjectReferences loop over a new object's children without a null check.
        /// </summary>
        public DeviceCheckProtocol()
        {
            DeviceCheckArticles = new List<DeviceCheckArticle>();
        }

        #region Properties
        [StorableProperty]
        public string Identifier
        {
            get { return _identifier; }
            set { SetPropertyField(ref _identifier, value, nameof(Identifier)); }
        }
        private string _identifier;

        [StorableProperty]
        public DateTime? DateTimeStart
        {
            get { return _dateTimeStart; }
            set { SetPropertyField(ref _dateTimeStart, value, nameof(DateTimeStart)); }
        }
        private DateTime? _dateTimeStart;

        [StorableProperty]
        public DateTime? DateTimeEnd
        {
            get { return _dateTimeEnd; }
            set { SetPropertyField(ref _dateTimeEnd, value, nameof(DateTimeEnd)); }
        }
        private DateTime? _dateTimeEnd;

        /// <summary>
        /// UpdateDependentObjectReferences points each child's DeviceCheckProtocol back at this
        /// object before a store or update, and LoadDeviceCheckArticles groups loaded children by
        /// that same back-reference's Hashcode.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.CollectionReference, CollectionType = StorableProperty.CollectionDataType.StorableObject, ChildColumnOverrideName = "DeviceCheckProtocolHashcode", ColumnOverrideName = "DeviceCheckProtocolHashcode", DeleteRemovedChildren = true, DeleteChildren = true)]
        public List<DeviceCheckArticle> DeviceCheckArticles
        {
            get { return _deviceCheckArticles; }
            set { SetPropertyField(ref _deviceCheckArticles, value, nameof(DeviceCheckArticles)); }
        }
        private List<DeviceCheckArticle> _deviceCheckArticles;

        [StorableProperty]
        public bool IsSuccessful
        {
            get { return _isSuccessful; }
            set { SetPropertyField(ref _isSuccessful, value, nameof(IsSuccessful)); }
        }
        private bool _isSuccessful;

        [StorableProperty]
        public bool IsDone
        {
            get { return _isDone; }
            set { SetPropertyField(ref _isDone, value, nameof(IsDone)); }
        }
        private bool _isDone;

        [StorableProperty]
        public string TestingPerson
        {
            get { return _testingPerson; }
            set { SetPropertyField(ref _testingPerson, value, nameof(TestingPerson)); }
        }
        private string _testingPerson;

        [StorableProperty]
        public int TestInterval
        {
            get { return _testInterval; }
            set { SetPropertyField(ref _testInterval, value, nameof(TestInterval)); }
        }
        private int _testInterval;

        [StorableProperty]
        public string ArticleNamePrecalculated
        {
            get
            {
                // The live Article wins whenever one resolves, and the stored value is only a
                // fallback, for example before LoadDeviceCheckArticles has filled the list; with
                // neither, an empty string comes back.
                string result = string.Empty;
                if (Article != null)
                    result = Article.Summary.Name;
                else if (!string.IsNullOrEmpty(_articleNamePrecalculated))
                    result = _articleNamePrecalculated;
                return result;
            }
            set { SetPropertyField(ref _articleNamePrecalculated, value, nameof(ArticleNamePrecalculated)); }
        }
        private string _articleNamePrecalculated;

        [StorableProperty]
        public string ScanCodePrecalculated
        {
            get
            {
                string result = string.Empty;
                // With scan codes A and B this yields "A, B"; an empty ScanCodes list yields an
                // empty string, which is still returned instead of the stored fallback.
                if (Article != null)
                    result = string.Join(", ", Article.ScanCodes);
                else if (!string.IsNullOrEmpty(_scanCodePrecalculated))
                    result = _scanCodePrecalculated;
                return result;
            }
            set { SetPropertyField(ref _scanCodePrecalculated, value, nameof(ScanCodePrecalculated)); }
        }
        private string _scanCodePrecalculated;

        [StorableProperty]
        public string SerialNumberPrecalculated
        {
            get
            {
                string result = string.Empty;
                // The serial number is taken as is, so a null serial on a live article comes back
                // as null and is not replaced by the stored value.
                if (Article != null)
                    result = Article.SerialNumber;
                else if (!string.IsNullOrEmpty(_serialNumberPrecalculated))
                    result = _serialNumberPrecalculated;
                return result;
            }
            set { SetPropertyField(ref _serialNumberPrecalculated, value, nameof(SerialNumberPrecalculated)); }
        }
        private string _serialNumberPrecalculated;

        [StorableProperty]
        public bool Released
        {
            get { return _released; }
            set { SetPropertyField(ref _released, value, nameof(Released)); }
        }
        private bool _released;

        [StorableProperty]
        public PersonUser ReleasedBy
        {
            get { return _releasedBy; }
            set { SetPropertyField(ref _releasedBy, value, nameof(ReleasedBy)); }
        }
        private PersonUser _releasedBy;

        [StorableProperty]
        public string DocumentHashcode
        {
            get { return _documentHashcode; }
            set { SetPropertyField(ref _documentHashcode, value, nameof(DocumentHashcode)); }
        }
        private string _documentHashcode;

        [StorableProperty]
        public bool IsArchived
        {
            get { return _isArchived; }
            set { SetPropertyField(ref _isArchived, value, nameof(IsArchived)); }
        }
        private bool _isArchived;

        [StorableProperty]
        public string ProcessHashcode
        {
            get { return _processHashcode; }
            set { SetPropertyField(ref _processHashcode, value, nameof(ProcessHashcode)); }
        }
        private string _processHashcode;

        /// <summary>
        /// The new modifier hides the base property so the attribute can map it to the Deleted
        /// column; reads and writes go straight to base.IsDeleted, so both share one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        #region not stored
        public string DateColumn
        {
            get
            {
                string result = string.Empty;
                // Created is formatted with the configured short date format; without a
                // configuration the column stays empty and no default format is used.
                if (DataCollection.CurrentInstance.Configuration != null)
                {
                    result = Created.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
                }
                return result;
            }
        }

        /// <summary>
        /// This works like DateColumn but uses the full DateFormat pattern, and GetProperty serves
        /// it for the Date key.
        /// </summary>
        public string DateTimeColumn
        {
            get
            {
                string result = string.Empty;
                if (DataCollection.CurrentInstance.Configuration != null)
                {
                    result = Created.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.DateFormat);
                }
                return result;
            }
        }

        /// <summary>
        /// The creator is looked up from CreatedByHashcode on every read; the result is null when
        /// there is no current DataCollection, and GetProperty turns a null agent into an empty
        /// name.
        /// </summary>
        public PersonUser Agent
        {
            get
            {
                PersonUser result = null;
                if (DataCollection.CurrentInstance != null)
                {
                    result = DataCollection.CurrentInstance.GetPersonUser(CreatedByHashcode);
                }
                return result;
            }
        }

        public string TimeSpanColumn
        {
            get
            {
                string result = string.Empty;
                // Both ends are needed. A start of 10:00:00 and an end of 11:30:15 on the same day
                // prints as "01:30:15" in the default TimeSpan format, and an end before the start
                // gives a negative span with a leading minus.
                if (DateTimeStart != null && DateTimeEnd != null)
                {
                    DateTime dtStart = (DateTime)DateTimeStart;
                    result = ((DateTime)DateTimeEnd).Subtract(dtStart).ToString();
                }
                return result;
            }
        }

        public ArticleInstance Article
        {
            get
            {
                ArticleInstance ai = null;
                if (DeviceCheckArticles != null && DeviceCheckArticles.Any())
                {
                    // Children without an ArticleInstance are dropped first, so the sort key never
                    // reads through a null. Among the rest the smallest Summary.DeviceCheckOrder
                    // wins, and because OrderBy is stable, ties keep list order: for orders 3, 1,
                    // 1 the first child with order 1 is chosen.
                    ai = DeviceCheckArticles.Where(d => d.ArticleInstance != null).OrderBy(dca => dca.ArticleInstance.Summary.DeviceCheckOrder).FirstOrDefault()?.ArticleInstance;
                }
                return ai;
            }
        }

        public DeviceCheckArticle DeviceCheckArticle
        {
            get
            {
                DeviceCheckArticle dca = null;
                if (DeviceCheckArticles != null && DeviceCheckArticles.Any())
                {
                    // Like Article, this skips children without an ArticleInstance, so it picks
                    // the same entry as Article does, or null when none has one.
                    dca = DeviceCheckArticles.Where(d => d.ArticleInstance != null).OrderBy(d => d.ArticleInstance.Summary.DeviceCheckOrder).FirstOrDefault();
                }
                return dca;
            }
        }

        public DeviceCheckTemplate DeviceCheckTemplate
        {
            get
            {
                DeviceCheckTemplate result = null;
                if (DeviceCheckArticles != null && DeviceCheckArticles.Any())
                {
                    // Unlike Article, this takes the first child in list order without filtering,
                    // then that child's first template link; the result is null when the list is
                    // empty or that child has no template links.
                    result = DeviceCheckArticles.First().ArticleSummaryDeviceCheckTemplates.FirstOrDefault()?.DeviceCheckTemplate;
                }
                return result;
            }
        }

        #endregion
        #endregion

        #region Load/Save methods        
        public static void LoadDeviceCheckArticles(DataCollection dataCollection, List<DeviceCheckProtocol> protocols)
        {
            // A single fetch covers every protocol, and the lookup groups the results by their
            // back-reference's Hashcode; children without a DeviceCheckProtocol fall under a null
            // key, which ILookup accepts. A protocol with no children gets an empty list, because
            // indexing an ILookup with a missing key yields an empty sequence.
            ILookup<string, DeviceCheckArticle> dcaLookup = dataCollection.GetDeviceCheckArticlesForProtocol(protocols).ToLookup(dca => dca.DeviceCheckProtocol?.Hashcode);
            foreach (DeviceCheckProtocol deviceCheckProtocol in protocols)
            {
                deviceCheckProtocol.DeviceCheckArticles = dcaLookup[deviceCheckProtocol?.Hashcode].ToList();
                // ToList gives the old value its own list, so later adds or removes on
                // DeviceCheckArticles do not change what was recorded as loaded.
                deviceCheckProtocol.SetOldValue(nameof(DeviceCheckArticles), deviceCheckProtocol.DeviceCheckArticles.ToList());
            }
        }

        public void LoadDeviceCheckArticles(DataCollection dataCollection)
        {
            // The protocol is wrapped in a one-item list so a single protocol goes through the
            // same batch path.
            LoadDeviceCheckArticles(dataCollection, Extensions.SingleObjectToList(this));
        }
        #endregion

        #region IExportable         
        public string ExportName
        {
            get
            {
                string result = string.Empty;
                // The name falls back to an empty string when no configuration instance exists.
                if (Configuration.Instance != null)
                {
                    result = Configuration.Instance.TranslationCollection.GetTranslation("DeviceCheckProtocol");
                }
                return result;
            }
        }

        public Object GetProperty(string key)
        {
            // Keys are matched by exact, case-sensitive comparison, and an unknown key leaves this
            // initial empty string. A null from any branch, such as an unset Identifier or
            // TestingPerson, becomes an empty string at the end, so callers never get null.
            // TestInterval comes back boxed as an int, and the two list keys return new lists.
            Object result = string.Empty;
            if (key == nameof(Identifier))
            {
                result = Identifier;
            }
            else if (key == "Date")
            {
                result = DateTimeColumn;
            }
            else if (key == "Agent")
            {
                result = Agent != null ? Agent.FirstnameLastname : string.Empty;
            }
            else if (key == "Name")
            {
                result = Article != null ? Article.Summary.Name : string.Empty;
            }
            else if (key == "ArticleNumber")
            {
                result = Article != null ? Article.ArticleNumber : string.Empty;
            }
            else if (key == "ArticleNumberAsterisk")
            {
                // The asterisk-wrapped forms give, for example, "*VM-00000*" for article number
                // VM-00000.
                result = Article != null ? "*" + Article.ArticleNumber + "*" : string.Empty;
            }
            else if (key == "Serial")
            {
                result = Article != null ? Article.SerialNumber : string.Empty;
            }
            else if (key == "SerialAsterisk")
            {
                result = Article != null ? "*" + Article.SerialNumber + "*" : string.Empty;
            }
            else if (key == "DeviceCheckArticle.DeviceCheckTemplatePropertyValues")
            {
                // Values whose template property is missing or not marked VisibleOnPrintout are
                // dropped, and the rest are sorted by SortIndex, so values with SortIndex 2, 0, 1
                // come back in the order 0, 1, 2.
                result = (DeviceCheckArticle != null && DeviceCheckArticle.DeviceCheckTemplatePropertyValues != null ? DeviceCheckArticle.DeviceCheckTemplatePropertyValues : new List<DeviceCheckTemplatePropertyValue>()).Where(i => i.DeviceCheckTemplateProperty != null && i.DeviceCheckTemplateProperty.VisibleOnPrintout).ToList().OrderBy(i => i.DeviceCheckTemplateProperty != null ? i.DeviceCheckTemplateProperty.SortIndex : 0).ToList();
            }
            else if (key == "DeviceCheckArticles")
            {
                // This uses the same filter and DeviceCheckOrder sort as Article, so the first
                // item of this list is the child that Article reads.
                result = (DeviceCheckArticles != null ? DeviceCheckArticles : new List<DeviceCheckArticle>()).Where(i => i.ArticleInstance != null).ToList().OrderBy(i => i.ArticleInstance.Summary.DeviceCheckOrder).ToList();
            }
            else if (key == nameof(TestingPerson))
            {
                result = TestingPerson;
            }
            else if (key == nameof(TestInterval))
            {
                result = TestInterval;
            }
            if (result == null)
                result = string.Empty;
            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            // Every key and list gets an empty string, so this type adds no unique list values to
            // an export.
            return string.Empty;
        }

        public static DeviceCheckProtocol GetDummyProtocol(DataCollection dataCollection)
        {
            // Builds an in-memory sample with fixed texts and one child, and this method stores
            // nothing. The creator is set to the current user so that Agent, which looks up
            // CreatedByHashcode, can find a person.
            DeviceCheckProtocol result = new DeviceCheckProtocol();
            result.Identifier = "987895";
            result.Created = DateTime.Now;
            result.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            ArticleInstance ai = new ArticleInstance();
            ai.Summary = new ArticleSummary();
            // The instance is added to its summary's ArticleInstances, so the summary and the
            // instance refer to each other.
            ai.Summary.ArticleInstances.Add(ai);
            ai.Summary.Name = "Projector XYZ";
            ai.ArticleNumber = "VM-00000";
            ai.SerialNumber = "ABCD1234";

            DeviceCheckArticle dca = new DeviceCheckArticle();
            dca.ArticleInstance = ai;

            //1st Value Decimal:
            Generic.Property p1 = new Generic.Property(dataCollection.Configuration, dataCollection.Client);
            p1.Name = "Centerlux";
            p1.PropertyType = PropertyType.Decimal;
            p1.OwnerType = OwnerType.ArticleInstance;
            DeviceCheckTemplateProperty temp1 = new DeviceCheckTemplateProperty();
            temp1.Property = p1;           
            DeviceCheckTemplatePropertyValue dca_value_1 = new DeviceCheckTemplatePropertyValue();
            dca_value_1.DeviceCheckTemplateProperty = temp1;
            // The M suffix makes this a decimal, matching PropertyType.Decimal; each of the other
            // sample values also matches its property's type.
            dca_value_1.Value = 1245.56M;
            dca.DeviceCheckTemplatePropertyValues.Add(dca_value_1);

            //2nd Value Integer:
            Generic.Property p2 = new Generic.Property(dataCollection.Configuration, dataCollection.Client);
            p2.Name = "Amnt. pieces";
            p2.PropertyType = PropertyType.Integer;
            p2.OwnerType = OwnerType.ArticleInstance;
            DeviceCheckTemplateProperty temp2 = new DeviceCheckTemplateProperty();
            temp2.Property = p2;
            DeviceCheckTemplatePropertyValue dca_value_2 = new DeviceCheckTemplatePropertyValue();
            dca_value_2.DeviceCheckTemplateProperty = temp2;
            dca_value_2.Value = 3;
            dca.DeviceCheckTemplatePropertyValues.Add(dca_value_2);

            //3rd Value Bool:                       
            Generic.Property p3 = new Generic.Property(dataCollection.Configuration, dataCollection.Client);
            p3.Name = "Is OK";
            p3.PropertyType = PropertyType.Bool;
            p3.OwnerType = OwnerType.ArticleInstance;
            DeviceCheckTemplateProperty temp3 = new DeviceCheckTemplateProperty();
            temp3.Property = p3;
            DeviceCheckTemplatePropertyValue dca_value_3 = new DeviceCheckTemplatePropertyValue();
            dca_value_3.DeviceCheckTemplateProperty = temp3;
            dca_value_3.Value = true;
            dca.DeviceCheckTemplatePropertyValues.Add(dca_value_3);

            //4th Value Text:
            Generic.Property p4 = new Generic.Property(dataCollection.Configuration, dataCollection.Client);
            p4.Name = "Description";
            p4.PropertyType = PropertyType.Text;
            p4.OwnerType = OwnerType.ArticleInstance;
            DeviceCheckTemplateProperty temp4 = new DeviceCheckTemplateProperty();
            temp4.Property = p4;
            DeviceCheckTemplatePropertyValue dca_value_4 = new DeviceCheckTemplatePropertyValue();
            dca_value_4.DeviceCheckTemplateProperty = temp4;
            dca_value_4.Value = "My description...";
            dca.DeviceCheckTemplatePropertyValues.Add(dca_value_4);

            //5th Value YesNo:
            Generic.Property p5 = new Generic.Property(dataCollection.Configuration, dataCollection.Client);
            p5.Name = "Incl. powersupply";
            p5.PropertyType = PropertyType.YesNo;
            p5.OwnerType = OwnerType.ArticleInstance;
            DeviceCheckTemplateProperty temp5 = new DeviceCheckTemplateProperty();
            temp5.Property = p5;
            DeviceCheckTemplatePropertyValue dca_value_5 = new DeviceCheckTemplatePropertyValue();
            dca_value_5.DeviceCheckTemplateProperty = temp5;
            // The YesNo value is stored as the numeric value of the configured YES status, not as
            // a bool.
            dca_value_5.Value = YesNoStatus.GetYesNoStatus(dataCollection.Configuration, "YES").NumericValue;
            dca.DeviceCheckTemplatePropertyValues.Add(dca_value_5);

            // The child's DeviceCheckProtocol is not set here; Article, DeviceCheckArticle and
            // GetProperty read only the parent's list, so the sample works without it.
            result.DeviceCheckArticles.Add(dca);
            return result;
        }

        #endregion

        #region "Server synchronization"

        /// <summary>
        /// Both insert and update run the same preparation, so the precalculated columns and child
        /// back-references are current whichever path is taken.
        /// </summary>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
            UpdateDependentObjectReferences();
        }

        public void OnObjectStored(StorableEventArgs args)
        {
            // A creation history entry is recorded in the after-store hook, against the global
            // DataCollection.CurrentInstance and not a collection passed in.
            HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance,
                HistoryParticipatorType.DeviceCheckProtocol, this);
        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
            UpdateDependentObjectReferences();
        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            // An edit history entry is recorded only after an update, mirroring the creation entry
            // above.
            HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance,
                HistoryParticipatorType.DeviceCheckProtocol, this);
        }

        public void OnObjectDeleted(StorableEventArgs args)
        {
            // Deletion also writes a history entry, through the same controller and participator
            // type.
            HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance,
                HistoryParticipatorType.DeviceCheckProtocol, this);
        }

        /// <summary>
        /// Nothing happens on load; children are filled only by LoadDeviceCheckArticles.
        /// </summary>
        public void OnObjectLoaded(StorableEventArgs args)
        {
        }

        /// <summary>
        /// Updates properties that refer to objects that may not have been stored in case of batch operations.
        /// </summary>
        private void UpdateDependentObjectReferences()
        {
            // Assigning each property to itself runs its getter, which prefers the live Article,
            // and writes that result into the backing field through SetPropertyField, so the
            // stored columns hold the current article name, scan codes and serial. With no Article
            // the stored fallback is kept, and a null field becomes an empty string.
            ArticleNamePrecalculated = ArticleNamePrecalculated;
            ScanCodePrecalculated = ScanCodePrecalculated;
            SerialNumberPrecalculated = SerialNumberPrecalculated;
            // Every child's back-reference is set to this object, which is the reference
            // LoadDeviceCheckArticles groups loaded children by.
            foreach (DeviceCheckArticle dca in DeviceCheckArticles)
                dca.DeviceCheckProtocol = this;
        }
        #endregion
    }
}
