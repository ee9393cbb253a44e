using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	[IxriNo.Core.Storing.Attributes.ReferencableClass]
	public class TransportExportSettingsTemplate : IStorableAutomatic<TransportExportSettingsTemplate>, IStorable, IStorableBase, ICloneable<TransportExportSettingsTemplate>, IxriNo.DataWarehouse.Models.Export.IExportable
	{ 
		private Person _primaryContact;
		private Person _secondaryContact;
		private Person _carrier;
		public static IxriNo.DataWarehouse.Models.Config.Configuration _configuration;
		private DatabaseApi.Adapter.Database _client;
		private TransportExportSettingsPart _temporaryExport;
		private TransportExportSettingsPart _permanentExport;
		private int _leadTimeDocumentImportBusinessDays;
		private int _leadTimeDocumentExportBusinessDays;
		private int _leadTimeSpecialHandlingBusinessDays;
		private string _hashcode;
		private bool _isStored;
		private bool _isLoaded;
		private bool _hasChanged;
		private bool _isDeleted;
		private DateTime _created;
		private DateTime _changed;
		private string _createdByHashcode;
		private string _lastModifiedByHashcode; 

		/// <summary>
		/// Name
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Name { get; set; } 
		/// <summary>
		/// CallDate
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public DateTime? CallDate { get; set; } 
		/// <summary>
		/// QuestionsToCarrier
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string QuestionsToCarrier { get; set; } 
		/// <summary>
		/// Comment
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Comment { get; set; } 
		/// <summary>
		/// Transport that this export belongs to. If it is null, it is a standard setting
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string TransportShipmentHashcode { get; set; }


		#region Default Properties
		/// <summary>
		/// PrimaryContactHashcode
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string PrimaryContactHashcode { get; set; } 
		/// <summary>
		/// PrimaryContact
		/// </summary>
		public Person PrimaryContact { get { return _primaryContact; } set { if (value == null) { PrimaryContactHashcode = null; } else { PrimaryContactHashcode = value.Hashcode; } _primaryContact = value; } } 
		/// <summary>
		/// SecondaryContactHashcode
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string SecondaryContactHashcode { get; set; } 
		/// <summary>
		/// SecondaryContact
		/// </summary>
		public Person SecondaryContact { get { return _secondaryContact; } set { if (value == null) { SecondaryContactHashcode = null; } else { SecondaryContactHashcode = value.Hashcode; } _secondaryContact = value; } } 
		/// <summary>
		/// CarrierHashcode
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string CarrierHashcode { get; set; } 
		/// <summary>
		/// Carrier
		/// </summary>
		public Person Carrier { get { return _carrier; } set { if (value == null) { CarrierHashcode = null; } else { CarrierHashcode = value.Hashcode; } _carrier = value; } } 
		#endregion

		#region Generated Properties
		/// <summary>
		/// TemporaryExport
		/// </summary>
		public TransportExportSettingsPart TemporaryExport { get { return _temporaryExport; } set { _temporaryExport = value; } } 
		/// <summary>
		/// PermanentExport
		/// </summary>
		public TransportExportSettingsPart PermanentExport { get { return _permanentExport; } set { _permanentExport = value; } } 
		/// <summary>
		/// If the export object belongs to a shipment, it is no template
		/// </summary>
		public bool IsTemplate
		{
			get
			{
				// A template has no shipment. Both null and the empty string count as "no
				// shipment".
				return string.IsNullOrEmpty(TransportShipmentHashcode);
			}
		}
		/// <summary>
		/// LeadTimeDocumentImportBusinessDays
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public int LeadTimeDocumentImportBusinessDays { get { return _leadTimeDocumentImportBusinessDays; } set { _leadTimeDocumentImportBusinessDays = value; } } 
		/// <summary>
		/// LeadTimeDocumentExportBusinessDays
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public int LeadTimeDocumentExportBusinessDays { get { return _leadTimeDocumentExportBusinessDays; } set { _leadTimeDocumentExportBusinessDays = value; } } 
		/// <summary>
		/// LeadTimeSpecialHandlingBusinessDays
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public int LeadTimeSpecialHandlingBusinessDays { get { return _leadTimeSpecialHandlingBusinessDays; } set { _leadTimeSpecialHandlingBusinessDays = value; } } 
		/// <summary>
		/// Identification
		/// </summary>
		public string Identification
		{
			get
			{
				return this.GetType().Name;
			}
		}
		/// <summary>
		/// The hashcode of the object.<br/><br/>The hashcode identifies the object.<br/>Whilst the ID is used to identify the record within a database instance, the hashcode is used to identify the object that can be stored in various database instances.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Hashcode { get { return _hashcode; } set { _hashcode = value; } } 
		/// <summary>
		/// IsStored
		/// </summary>
		public bool IsStored { get { return _isStored; } set { _isStored = value; } } 
		/// <summary>
		/// IsLoaded
		/// </summary>
		public bool IsLoaded { get { return _isLoaded; } set { _isLoaded = value; } } 
		/// <summary>
		/// HasChanged
		/// </summary>
		public bool HasChanged { get { return _hasChanged; } set { _hasChanged = value; } } 
		/// <summary>
		/// IsDeleted
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public bool IsDeleted { get { return _isDeleted; } set { _isDeleted = value; } } 
		/// <summary>
		/// DateCreated
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public DateTime Created { get { return _created; } set { _created = value; } } 
		/// <summary>
		/// DateChanged
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public DateTime Changed { get { return _changed; } set { _changed = value; } } 
		/// <summary>
		/// CreatedByHashcode
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string CreatedByHashcode { get { return _createdByHashcode; } set { _createdByHashcode = value; } } 
		/// <summary>
		/// LastModifiedByHashcode
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string LastModifiedByHashcode { get { return _lastModifiedByHashcode; } set { _lastModifiedByHashcode = value; } } 
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor of TransportExportSettingsTemplate
		/// </summary>
		public TransportExportSettingsTemplate() { TransportExportSettingsTemplateConstructor(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client); }
		
		/// <summary>
		/// Constructor of TransportExportSettingsTemplate
		/// </summary>
		public TransportExportSettingsTemplate(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client) { TransportExportSettingsTemplateConstructor(configuration, client); }
		
		/// <summary>
		/// Both public constructors end up here. Every new instance gets a fresh 32-character hex
		/// Hashcode and two empty export parts, so TemporaryExport and PermanentExport are not null
		/// until a caller replaces them.
		/// </summary>
		private void TransportExportSettingsTemplateConstructor(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client)
		{ 
			// _configuration is static, so every construction overwrites the configuration shared
			// by all instances. The last instance constructed decides which configuration every
			// instance sees.
			_configuration = configuration;
			_client = client;
			Hashcode = Guid.NewGuid().ToString("N");
			PermanentExport = new TransportExportSettingsPart();
			TemporaryExport = new TransportExportSettingsPart();
    	}
		#endregion

		/// <summary>
		/// Name of the export template
		/// </summary>
		public string ExportName { get { return "TransportExportSettingsTemplate"; } }

		/// <summary>
		/// Hashcode, TransportShipmentHashcode and the bookkeeping flags are not copied. The clone
		/// keeps its own identity and, while its TransportShipmentHashcode is empty, still counts
		/// as a template.
		/// </summary>
		public void Clone(ref TransportExportSettingsTemplate clonedObject)
		{
			clonedObject.CallDate = this.CallDate;
			// Assigning through the Person setters also updates the matching Hashcode properties.
			// Copying the person objects is therefore enough to carry the stored references over.
			clonedObject.Carrier = this.Carrier;
			clonedObject.Comment = this.Comment;
			clonedObject.PrimaryContact = this.PrimaryContact;
			clonedObject.QuestionsToCarrier = this.QuestionsToCarrier;
			clonedObject.SecondaryContact = this.SecondaryContact;
			clonedObject.LeadTimeDocumentExportBusinessDays = this.LeadTimeDocumentExportBusinessDays;
			clonedObject.LeadTimeDocumentImportBusinessDays = this.LeadTimeDocumentImportBusinessDays;
			clonedObject.LeadTimeSpecialHandlingBusinessDays = this.LeadTimeSpecialHandlingBusinessDays;
			clonedObject.Name = this.Name;
			
			// The export parts are assigned by reference, so the clone and the source share the
			// same part objects until one of them is replaced.
			clonedObject.PermanentExport = this.PermanentExport;
			clonedObject.TemporaryExport = this.TemporaryExport;
		}

		public static void DefinitionReadDataReader(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, TransportExportSettingsTemplate transportExportSettingsTemplate, System.Data.IDataReader reader)
		{
			IxriNo.DataWarehouse.Models.Storable.Generator.StorableGenerator<TransportExportSettingsTemplate>.DefinitionReadDataReader(reader, transportExportSettingsTemplate);
		}

		/// <summary>
		/// Calls the static DefinitionReadDataReader with the parameters of _configuration and _client configured in TransportExportSettingsTemplateConstructor
		/// </summary>
		public void DefinitionReadDataReader(System.Data.IDataReader reader)
		{
			// Uses the client and configuration captured at construction. Because _configuration
			// is static, that may be another instance's configuration.
			DefinitionReadDataReader(_configuration, _client, this, reader);
		}

		/// <summary>
		/// Deletes the current TransportExportSettingsTemplate in the database
		/// </summary>
		public void Delete()
		{
			try
			{
				IxriNo.DataWarehouse.Models.Storable.Generator.StorableGenerator<TransportExportSettingsTemplate>.ExecuteNonQuery(_client, "PUBLIC_TRANSPORTEXPORTSETTINGSTEMPLATES_DELETE_DEFINITION", this);
			}
			catch (Exception e) { e.Log(); throw; }
		}

		/// <summary>
		/// Loads the current TransportExportSettingsTemplate in the database
		/// </summary>
		public void Load()
		{
			try
			{
				IxriNo.DataWarehouse.Models.Storable.Generator.StorableGenerator<TransportExportSettingsTemplate>.Load(_client, "PUBLIC_TRANSPORTEXPORTSETTINGSTEMPLATES_GET_DEFINITION_BY_HASHCODE", this);
			}
			catch (Exception e) { e.Log(); throw; }
		}

		/// <summary>
		/// Stores the current TransportExportSettingsTemplate in the database.
		/// </summary>
		public void Store()
		{
			try
			{
				// The template row is written before the parts are bulk-saved, so the part
				// controller sees a template that already exists. If the part save throws, the row
				// remains stored without its parts.
				IxriNo.DataWarehouse.Models.Storable.Generator.StorableGenerator<TransportExportSettingsTemplate>.ExecuteNonQuery(_client, "PUBLIC_TRANSPORTEXPORTSETTINGSTEMPLATES_CREATE_DEFINITION", this);

				IxriNo.DataWarehouse.Controller.TransportExportSettingsPartController tEPartController = new IxriNo.DataWarehouse.Controller.TransportExportSettingsPartController(DataCollection.CurrentInstance, this);
				tEPartController.BulkSaveTransportExportSettingsParts();

				// Created and Changed are set only after both saves succeed. If either save
				// throws, the in-memory dates keep their old values.
				this.Created = DateTime.Now;
				this.Changed = DateTime.Now;
			}
			catch (Exception e) { e.Log(); throw; }
		}

		/// <summary>
		/// Updates the current TransportExportSettingsTemplate in the database
		/// </summary>
		public void Update()
		{
			try
			{
				// Runs the same sequence as Store but with the update procedure, and it refreshes
				// only Changed.
				IxriNo.DataWarehouse.Models.Storable.Generator.StorableGenerator<TransportExportSettingsTemplate>.ExecuteNonQuery(_client, "PUBLIC_TRANSPORTEXPORTSETTINGSTEMPLATES_UPDATE_DEFINITION", this);
				IxriNo.DataWarehouse.Controller.TransportExportSettingsPartController tEPartController = new IxriNo.DataWarehouse.Controller.TransportExportSettingsPartController(DataCollection.CurrentInstance, this);
				tEPartController.BulkSaveTransportExportSettingsParts();
				this.Changed = DateTime.Now;
			}
			catch (Exception e) { e.Log(); throw; }
		}

		/// <summary>
		/// Returns the property of the object with the indicated key.<br/>
		/// Property can be chained like Sender.Rows.Position<br/>
		/// (if Sender is an object with a Rows collection which have Position after execution you want the position of the rows not the whole Rows collection)
		/// </summary>
		public object GetProperty(string key)
		{
			// Key may be a dotted path that walks into nested properties and collections.
			return Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
		}

		/// <summary>
		/// Returns an empty string
		/// </summary>
		/// <param name="key">Key of the requested property</param>
		/// <param name="exportables">List of exportable objects</param>
		/// <returns></returns>
		public string GetUniqueListStringProperty(string key, List<IxriNo.DataWarehouse.Models.Export.IExportable> exportables)
		{
			return "";
		}

		public override string ToString()
		{
			return Name;
		}

	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
