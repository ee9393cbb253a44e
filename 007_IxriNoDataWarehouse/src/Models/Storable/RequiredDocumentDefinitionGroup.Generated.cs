/*
 * Defines a storable group of required document definitions, tied to owner type, countries,
 * process variation and process type, with a default flag. The class attribute names the columns
 * for creation date, change date and soft delete. Three hiding properties map the base timestamps
 * and delete flag onto those columns. Countries and the definitions list are stored in their own
 * relation tables. Clone copies only the name and copies of the two lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	/// <summary>
	/// CreatedDateFlag, ChangedDateFlag and DeletedFlag name the columns that the hiding properties
	/// Created, Changed and IsDeleted below map to.
	/// </summary>
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "requireddocumentdefinitiongroups", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
	public class RequiredDocumentDefinitionGroup : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBaseNamed, ICloneable<RequiredDocumentDefinitionGroup>
	{ 
		private string _name;
		private IxriNo.DataWarehouse.Models.Enum.ProcessVariation _processVariation;
		private IxriNo.DataWarehouse.Models.Enum.ProcessType _processType;
		private bool _isDefault;


		#region Default Properties
		/// <summary>
		/// Backed by _ownerType, which is declared further down and starts as OwnerType.Undefined,
		/// not as the enum's zero value.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "OwnerType")]
		public IxriNo.DataWarehouse.Models.Enum.OwnerType OwnerType { get { return _ownerType; } set { SetPropertyField<IxriNo.DataWarehouse.Models.Enum.OwnerType>(ref _ownerType, value, "OwnerType"); } }

		/// <summary>
		/// Each country is a row in the relation table, keyed by CountryIsoCode; rows are soft
		/// deleted through the Deleted column.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(TableName = "requireddocumentdefinitiongroupscountriesrelation", ChildColumnOverrideName = "CountryIsoCode", DeletedFlag = "Deleted")]
		public List<IxriNo.DataWarehouse.Models.Enum.Country> Countries { get; set; } = new List<IxriNo.DataWarehouse.Models.Enum.Country>();

		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "ProcessVariation")]
		public IxriNo.DataWarehouse.Models.Enum.ProcessVariation ProcessVariation { get { return _processVariation; } set { SetPropertyField<IxriNo.DataWarehouse.Models.Enum.ProcessVariation>(ref _processVariation, value, "ProcessVariation"); } }

		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "ProcessType")]
		public IxriNo.DataWarehouse.Models.Enum.ProcessType ProcessType { get { return _processType; } set { SetPropertyField<IxriNo.DataWarehouse.Models.Enum.ProcessType>(ref _processType, value, "ProcessType"); } }

		/// <summary>
		/// The definitions go in their own relation table with the same Deleted soft-delete column
		/// as Countries.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(TableName = "requireddocumentdefinitiongroupsrequireddocumentsrelation", DeletedFlag = "Deleted")]
		public List<RequiredDocumentDefinition> RequiredDocumentDefinitions { get; set; } = new List<RequiredDocumentDefinition>();

		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public bool IsDefault { get { return _isDefault; } set { SetPropertyField<bool>(ref _isDefault, value, "IsDefault"); } }

        /// <summary>
        /// The new modifier hides the base Created only to attach the DateCreated column mapping;
        /// both accessors use base.Created, so the base property and this one always hold the same
        /// value.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "DateCreated")]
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
        /// Maps the base Changed onto DateChanged; reads and writes go straight through to
        /// base.Changed.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "DateChanged")]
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
        /// Maps the base IsDeleted onto the Deleted column named as DeletedFlag in the class
        /// attribute.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get { return base.IsDeleted; } set { base.IsDeleted = value; } }
        #endregion

        #region Constructor

        private IxriNo.DataWarehouse.Models.Enum.OwnerType _ownerType = DataWarehouse.Models.Enum.OwnerType.Undefined; 
    
		/// <summary>
		/// Constructor of RequiredDocumentDefinitionGroup
		/// </summary>
		public RequiredDocumentDefinitionGroup() { }
		#endregion

		/// <summary>
		/// Copies only Countries, Name and RequiredDocumentDefinitions. OwnerType,
		/// ProcessVariation, ProcessType and IsDefault keep whatever the target already holds.
		/// ToList gives the clone new lists, so adding to or removing from them leaves this group's
		/// lists alone, but the RequiredDocumentDefinition objects in them are shared. If either
		/// source list was set to null, ToList throws ArgumentNullException.
		/// </summary>
		public void Clone(ref RequiredDocumentDefinitionGroup clonedObject)
		{
			clonedObject.Countries = Countries.ToList();
			clonedObject.Name = Name;
			clonedObject.RequiredDocumentDefinitions = RequiredDocumentDefinitions.ToList();
		}

	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
