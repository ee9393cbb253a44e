/*
 * Maps one generic property definition to database stored procedures, and for owner-type
 * extensions keeps a linked exportable property in step with it. Load, Store, Update and Delete
 * each run the definition step first. When IsOwnerTypeExtension is true, each then handles the
 * companion record keyed by ExportablePropertyHashcode, and Delete also removes the property's
 * values. The companion is looked up in, added to and removed from
 * DataCollection.CurrentInstance.ExportableProperties and saved through StoringProcessor. The
 * static Configuration is shared by every Property and supplies the translation used by FormName
 * and the person variation lookup during reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable.Generic {
    [ReferencableClass]
    public class Property : IStorable, IStorableBase {
        /// <summary>
        /// Database adapter that every stored-procedure call of this instance goes through; it is
        /// set only by the constructor.
        /// </summary>
        protected DatabaseApi.Adapter.Database _client;
        /// <summary>
        /// Static, so every Property reads the same Configuration, and each constructor call
        /// replaces it for all instances.
        /// </summary>
        public static Configuration Configuration { get; set; }

        public Property(Configuration configuration, DatabaseApi.Adapter.Database client) {
            // A new instance gets a fresh 32-digit hex GUID with no hyphens as its key.
            // DefinitionReadDataReader overwrites it with the stored key when a definition is
            // read.
            Hashcode = Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;
        }

        /// <summary>
        /// Key that is actually sent to the database. It can hold a value while PropertyGroup is
        /// null, as after a read whose group was not found.
        /// </summary>
        public string PropertyGroupHashcode { get; set; }

        private PropertyGroup _propertyGroup;
        public PropertyGroup PropertyGroup {
            get { return _propertyGroup; }
            // Keeps PropertyGroupHashcode in step with the object. A null group, or a group with a
            // null or empty Hashcode, clears the key to null.
            set {
                _propertyGroup = value;
                if (_propertyGroup != null && !string.IsNullOrEmpty(_propertyGroup.Hashcode)) {
                    PropertyGroupHashcode = _propertyGroup.Hashcode;
                }
                else {
                    PropertyGroupHashcode = null;
                }
            }
        }

        private bool _isOwnerTypeExtension = true;

        public bool IsOwnerTypeExtension {
            get { return _isOwnerTypeExtension; }
            set { _isOwnerTypeExtension = value; }
        }

        public OwnerType OwnerType { get; set; }
        public int OwnerTypeType { get; set; }
        public bool VisibleInWebshop { get; set; }
        public bool UseInTentConfigurator { get; set; }
        public PersonVariation PersonVariation { get; set; }
        public string Name { get; set; }

        private string _displayName;

        /// <summary>
        /// Falls back to Name whenever no display name, or an empty one, has been set.
        /// </summary>
        public string DisplayName {
            get {
                var val = Name;

                if (!string.IsNullOrEmpty(_displayName)) {
                    val = _displayName;
                }
                return val;
            }
            set { _displayName = value; }
        }

        public PropertyType PropertyType { get; set; }

        /// <summary>
        /// Builds a label such as "Frame | Color:" for a group named Frame and DisplayName Color.
        /// Without a group, the translated "Groupless" text takes the group's place.
        /// </summary>
        public string FormName {
            get {
                var val = string.Format("{0}:", DisplayName);

                if (this.PropertyGroup != null) {
                    val = string.Format("{0} | {1}", this.PropertyGroup.Name, val);
                }
                else {
                    val = string.Format("{0} | {1}", Configuration.TranslationCollection.GetTranslation("Groupless"), val);
                }
                return val;
            }
        }

        /// <summary>
        /// A property without a group gets a run of sixteen Z characters, so it sorts after any
        /// group name that compares lower than that string.
        /// </summary>
        public string SortIndex {
            get {
                var val = "ZZZZZZZZZZZZZZZZ";

                if (this.PropertyGroup != null) {
                    val = this.PropertyGroup.Name;
                }
                return val;
            }
        }

        /// <summary>
        /// Copies the definition fields into an existing instance, which must not be null. The
        /// clone keeps its own Hashcode, display name, audit fields and state flags. Its
        /// PropertyGroupHashcode follows the copied group through the setter.
        /// </summary>
        public void Clone(ref Property clone) {
            clone.PropertyGroup = this.PropertyGroup;
            clone.Name = Name;
            clone.PropertyType = this.PropertyType;
            clone.IsOwnerTypeExtension = IsOwnerTypeExtension;
            clone.OwnerType = OwnerType;
            clone.OwnerTypeType = OwnerTypeType;
            clone.VisibleInWebshop = VisibleInWebshop;
            clone.UseInTentConfigurator = UseInTentConfigurator;
            clone.PersonVariation = PersonVariation;
        }

        public string Identification => "Property";

        public string Hashcode { get; set; }

        public string ExportablePropertyHashcode {
            // Key of the companion exportable record: "export-" followed by this property's
            // Hashcode.
            get { return string.Format("export-{0}", this.Hashcode); }
        }

        public bool IsStored { get; set; }

        public bool IsLoaded { get; set; }

        public bool HasChanged { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime Created { get; set; }

        public DateTime Changed { get; set; }

        public string CreatedByHashcode { get; set; }

        public string LastModifiedByHashcode { get; set; }

        /// <summary>
        /// The definition is loaded first, so the IsOwnerTypeExtension check sees the value as it
        /// stands when LoadDefinition returns. Errors are logged against this instance and rethrown
        /// with their original stack trace.
        /// </summary>
        public void Load() {
            try {
                LoadDefinition();
                if (IsOwnerTypeExtension) {
                    LoadExportableProperty();
                }
            }
            catch (Exception e) {
                e.Log(this);
                throw;
            }
        }

        private void LoadDefinition() {
            // Each row the procedure returns is applied to this instance, so if several rows come
            // back the last one wins.
            _client.QueueDbStoredProcCommand("SYS_PROPERTY_GET_DEFINITION", delegate(IDbCommand command) {

                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                using (var reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        DefinitionReadDataReader(Configuration, _client, this, reader);
                    }
                }
            });
        }

        /// <summary>
        /// Static, so any caller holding a reader row can fill a Property. The client parameter is
        /// not read here.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, Property property, IDataReader reader) {
            property.Hashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
            property.PropertyGroupHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "PropertyGroupHashcode");
            // The group object is resolved only when a DataCollection instance exists and knows
            // the key. If it does not, PropertyGroupHashcode keeps the value read from the row and
            // PropertyGroup is left unchanged.
            if (DataCollection.CurrentInstance != null) {
                var group = DataCollection.CurrentInstance.GetPropertyGroup(property.PropertyGroupHashcode);

                if (group != null) {
                    property.PropertyGroup = group;
                }
            }
            property.Name = Core.Storing.Controller.ReaderConversion.ToString(reader, "Name");
            property.PropertyType = PropertyType.GetType(Core.Storing.Controller.ReaderConversion.ToInt32(reader, "PropertyType"));

            // Flags are stored as integers: only 1 means true, and any other value reads as false.
            property.IsOwnerTypeExtension = Core.Storing.Controller.ReaderConversion.ToInt32(reader, "IsOwnerTypeExtension") == 1;
            property.OwnerType = OwnerType.GetType(Core.Storing.Controller.ReaderConversion.ToInt32(reader, "OwnerType"));
            property.OwnerTypeType = Core.Storing.Controller.ReaderConversion.ToInt32(reader, "OwnerTypeType");
            // The variation is resolved through the configuration passed in, not through the
            // static Configuration.
            property.PersonVariation = PersonVariation.GetVariation(configuration, Core.Storing.Controller.ReaderConversion.ToInt32(reader, "PersonVariation"));

            property.CreatedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "CreatedByHashcode");
            property.LastModifiedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "LastModifiedByHashcode");

            property.Created = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Created");
            property.Changed = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "Changed");
            property.VisibleInWebshop = Core.Storing.Controller.ReaderConversion.ToInt32(reader, "VisibleInWebshop") == 1;
            property.UseInTentConfigurator = Core.Storing.Controller.ReaderConversion.ToInt32(reader, "UseInTentConfigurator") == 1;
        }

        private void LoadExportableProperty() {
            // Without a DataCollection instance nothing is loaded or cached.
            if (DataCollection.CurrentInstance != null) {
                var prop = DataCollection.CurrentInstance.ExportableProperties[this.ExportablePropertyHashcode];
                if (prop == null) {
                    // On a cache miss, a new record is created with the derived key and loaded
                    // through the generic controller.
                    prop = new Models.Storable.Property();
                    prop.Hashcode = this.ExportablePropertyHashcode;
                    DataCollection.CurrentInstance.GenericStorableController.Load(prop);
                    // It is cached only if loading produced a PropertyName, so a key with no
                    // stored row is not added to the collection.
                    if (!string.IsNullOrEmpty(prop.PropertyName)) {
                        DataCollection.CurrentInstance.ExportableProperties.Add(prop);
                    }
                }
            }
        }

        /// <summary>
        /// The definition is written before the companion record is created. Created and Changed
        /// are then set locally to the current local time.
        /// </summary>
        public void Store() {
            StoreDefinition();
            if (IsOwnerTypeExtension) {
                CreateExportableProperty();
            }
            Created = DateTime.Now;
            Changed = DateTime.Now;
        }

        public void StoreDefinition() {
            try {
                // Sends the creator and the last modifier together, then records a "created"
                // history entry for this property.
                _client.QueueDbStoredProcCommand("SYS_PROPERTY_CREATE_DEFINITION", delegate(IDbCommand command) {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@propertyGroupHashcode", PropertyGroupHashcode));
                    command.Parameters.Add(_client.CreateParameter("@name", Name));
                    // A missing PropertyType is sent as -1 here, as in UpdateDefinition.
                    command.Parameters.Add(_client.CreateParameter("@propertyType", this.PropertyType != null ? this.PropertyType.NumericValue : -1));
                    command.Parameters.Add(_client.CreateParameter("@isOwnerTypeExtension", IsOwnerTypeExtension));
                    command.Parameters.Add(_client.CreateParameter("@ownerType", OwnerType != null ? OwnerType.NumericValue : -1));
                    command.Parameters.Add(_client.CreateParameter("@ownerTypeType", OwnerTypeType));
                    command.Parameters.Add(_client.CreateParameter("@personVariation", PersonVariation != null ? PersonVariation.NumericValue : -1));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@visibleInWebshop", VisibleInWebshop));
                    command.Parameters.Add(_client.CreateParameter("@useInTentConfigurator", UseInTentConfigurator));

                    command.ExecuteNonQuery();

                    HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.Property, this);
                });
            }
            catch (Exception e) {
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Builds the companion record from this definition. Name must not be null, since Replace
        /// is called on it.
        /// </summary>
        private void CreateExportableProperty() {
            var prop = new Models.Storable.Property();

            prop.Hashcode = ExportablePropertyHashcode;
            prop.OwnerType = this.OwnerType;
            prop.PropertyName = this.Name;
            // Removes spaces to form the placeholder; for example, a Name of "Max Persons" gives
            // "$MaxPersons".
            prop.RtfPlaceholder = string.Format("${0}", Name.Replace(" ", string.Empty));
            prop.PropertyTranslationCode = Name;
            prop.ContentType = Models.Storable.Property.PropertyContentType.String;

            if (DataCollection.CurrentInstance != null) {
                // Creator and last modifier become the current user's key, or an empty string when
                // no user is set.
                prop.CreatedByHashcode = DataCollection.CurrentInstance.CurrentUser != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty;
                prop.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty;
                // The record is added to the cache before it is stored. The StoringProcessor call
                // below runs even when there is no DataCollection instance.
                DataCollection.CurrentInstance.ExportableProperties.Add(prop);
            }
            StoringProcessor.HandleStorable(prop);
        }

        /// <summary>
        /// Same order as Store, but only Changed is updated and Created keeps its value.
        /// </summary>
        public void Update() {
            UpdateDefinition();
            if (IsOwnerTypeExtension) {
                UpdateExportableProperty();
            }
            Changed = DateTime.Now;
        }

        public void UpdateDefinition() {
            try {
                // Unlike StoreDefinition, sends no creator, so only the last modifier is written.
                // It records an "edited" history entry.
                _client.QueueDbStoredProcCommand("SYS_PROPERTY_UPDATE_DEFINITION", delegate(IDbCommand command) {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@propertyGroupHashcode", PropertyGroupHashcode));
                    command.Parameters.Add(_client.CreateParameter("@name", Name));
                    // As in StoreDefinition, a missing PropertyType is sent as -1.
                    command.Parameters.Add(_client.CreateParameter("@propertyType", this.PropertyType != null ? this.PropertyType.NumericValue : -1));
                    command.Parameters.Add(_client.CreateParameter("@isOwnerTypeExtension", IsOwnerTypeExtension));
                    command.Parameters.Add(_client.CreateParameter("@ownerType", OwnerType != null ? OwnerType.NumericValue : -1));
                    command.Parameters.Add(_client.CreateParameter("@ownerTypeType", OwnerTypeType));
                    command.Parameters.Add(_client.CreateParameter("@personVariation", PersonVariation != null ? PersonVariation.NumericValue : -1));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@visibleInWebshop", VisibleInWebshop));
                    command.Parameters.Add(_client.CreateParameter("@useInTentConfigurator", UseInTentConfigurator));

                    command.ExecuteNonQuery();

                    HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.Property, this);
                });
            }
            catch (Exception e) {
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Updates the companion only if it is already in the cache; a missing record is not
        /// created here.
        /// </summary>
        private void UpdateExportableProperty() {
            if (DataCollection.CurrentInstance != null) {
                var prop = DataCollection.CurrentInstance.ExportableProperties[this.ExportablePropertyHashcode];

                if (prop != null) {
                    prop.PropertyName = this.Name;
                    // Placeholder and translation code are rebuilt from the current Name, in the
                    // same way as in CreateExportableProperty.
                    prop.RtfPlaceholder = string.Format("${0}", Name.Replace(" ", string.Empty));
                    prop.PropertyTranslationCode = Name;
                    prop.LastModifiedByHashcode = prop.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser != null ? DataCollection.CurrentInstance.CurrentUser.Hashcode : string.Empty;
                    StoringProcessor.HandleStorable(prop);
                }
            }
        }

        /// <summary>
        /// The definition row is deleted first. For extensions, the stored values and then the
        /// companion record follow. A failure in any step is logged and rethrown, and the remaining
        /// steps do not run.
        /// </summary>
        public void Delete() {
            try {
                DeleteDefinition();
                if (IsOwnerTypeExtension) {
                    DeletePropertyValues();
                    DeleteExportableProperty();
                }
            }
            catch (Exception e) {
                e.Log(this);
                throw;
            }
        }

        private void DeleteDefinition() {
            // Records a "deleted" history entry after the procedure runs.
            _client.QueueDbStoredProcCommand("SYS_PROPERTY_DELETE_DEFINITION", delegate(IDbCommand command) {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                command.ExecuteNonQuery();

                HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.Property, this);
            });
        }

        private void DeletePropertyValues() {
            // Removes the stored values under this property's Hashcode; no history entry is
            // written for them.
            _client.QueueDbStoredProcCommand("SYS_PROPERTY_DELETE_VALUES", delegate(IDbCommand command) {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));

                command.ExecuteNonQuery();
            });
        }

        private void DeleteExportableProperty() {
            if (DataCollection.CurrentInstance != null) {
                var prop = DataCollection.CurrentInstance.ExportableProperties[this.ExportablePropertyHashcode];

                if (prop != null) {
                    // The record is flagged as deleted and dropped from the cache before
                    // StoringProcessor receives it, so the flag is already set when it is handled.
                    prop.IsDeleted = true;
                    DataCollection.CurrentInstance.ExportableProperties.Remove(prop);
                    StoringProcessor.HandleStorable(prop);
                }
            }
        }

        /// <summary>
        /// Reads Configuration.Instance rather than the static Configuration property, and returns
        /// null when that instance is not set.
        /// </summary>
        public List<YesNoStatus> YesNoStatus {
            get {
                List<YesNoStatus> noyesstatus = null;

                if (IxriNo.DataWarehouse.Models.Config.Configuration.Instance != null) {
                    noyesstatus = IxriNo.DataWarehouse.Models.Enum.YesNoStatus.GetYesNoStatus(IxriNo.DataWarehouse.Models.Config.Configuration.Instance);
                }

                return noyesstatus;
            }
        }

        /// <summary>
        /// This and the following type checks return false when PropertyType is null; otherwise
        /// each compares against one PropertyType member.
        /// </summary>
        public bool IsYesNo {
            get {
                bool boolValue = false;
                if (this.PropertyType != null) {
                    boolValue = this.PropertyType == PropertyType.YesNo;
                }

                return boolValue;
            }
        }

        public bool IsBool {
            get {
                bool boolValue = false;
                if (this.PropertyType != null) {
                    boolValue = this.PropertyType == PropertyType.Bool;
                }

                return boolValue;
            }
        }

        public bool IsTextBox {
            get {
                bool boolValue = false;

                if (this.PropertyType != null) {
                    boolValue = this.PropertyType == PropertyType.Text;
                }

                return boolValue;
            }
        }

        public bool IsTextBoxArea {
            get {
                bool boolValue = false;

                if (this.PropertyType != null) {
                    boolValue = this.PropertyType == PropertyType.TextArea;
                }

                return boolValue;
            }
        }

        public bool IsInteger {
            get {
                bool boolValue = false;

                if (this.PropertyType != null) {
                    boolValue = this.PropertyType == PropertyType.Integer;
                }

                return boolValue;
            }
        }

        public bool IsDecimal {
            get {
                bool boolValue = false;

                if (this.PropertyType != null) {
                    boolValue = this.PropertyType == PropertyType.Decimal;
                }

                return boolValue;
            }
        }
    }
}
