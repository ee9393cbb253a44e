/*
 * Defines a storable template for the subgrouptemplates table: a name, serialized data and an
 * owned list of subgroups that point to parent subgroups. Clone copies the template, then builds
 * fresh subgroups and maps each source hashcode to its clone's hashcode. A second pass uses that
 * map to point the clones' parent links at other clones instead of at the source subgroups.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "subgrouptemplates")]
	public class SubGroupTemplate : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase, ICloneable<SubGroupTemplate>
	{ 
		private string _name;
		private string _serializedData;


		#region Generated Properties
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{ 
				SetPropertyField<string>(ref _name, value, "Name");
			}
		}
		#endregion

		#region Default Properties
        /// <summary>
        /// Subgroups live in subgrouptemplatesubgroups; with DeleteRemovedChildren, subgroups
        /// dropped from the list are removed as well.
        /// </summary>
        [IxriNo.Core.Storing.Attributes.StorableProperty(CollectionType = Core.Storing.Attributes.StorableProperty.CollectionDataType.ListObject, TableName = "subgrouptemplatesubgroups", DeleteRemovedChildren = true)]
        public List<SubGroupTemplateSubGroup> SubGroups { get; set; } = new List<SubGroupTemplateSubGroup>();

		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string SerializedData
		{
			get
			{
				return _serializedData;
			}
			set
			{ 
				SetPropertyField<string>(ref _serializedData, value, "SerializedData");
			}
		}
		#endregion
        #region Constructor
        /// <summary>
        /// Constructor of SubGroupTemplate
        /// </summary>
        public SubGroupTemplate() { }
        #endregion

        public void Clone(ref SubGroupTemplate clonedObject)
        {
			//Clone The Template
			GenericCloneController.Clone(this, clonedObject);
			//Create map from origninal subgroups to cloned subgroups
			var subGroupMap = new Dictionary<string, string>();
			// A new list replaces whatever the generic clone left here, so the clone never shares
			// or adds to the source's subgroup list.
			clonedObject.SubGroups = new List<SubGroupTemplateSubGroup>();
			foreach (var subGroup in SubGroups)
            {
				var cloneSubGroup = new SubGroupTemplateSubGroup();
				subGroup.Clone(cloneSubGroup);
				clonedObject.SubGroups.Add(cloneSubGroup);
				// Keys are source hashcodes. Dictionary.Add throws on a duplicate or null source
				// hashcode, so two subgroups with the same hashcode stop the clone partway
				// through.
				subGroupMap.Add(subGroup.Hashcode, cloneSubGroup.Hashcode);
			}
			//Find parent Positions and references in clone
			foreach (SubGroupTemplateSubGroup group in clonedObject.SubGroups.ToList())
			{
				// A parent hashcode taken from the source is swapped for its clone's hashcode. For
				// example, source parent "a" cloned as "c" turns "a" into "c". A parent outside
				// this template becomes null.
				if (!string.IsNullOrEmpty(group.ParentPositionSubGroupHashcode))
				{
					group.ParentPositionSubGroupHashcode = subGroupMap.GetValueOrDefault(group.ParentPositionSubGroupHashcode);
                }
				// Resolves the object link from the remapped hashcode. When no parent is set it
				// stays null, unless some subgroup's own Hashcode equals that null or empty value.
				group.ParentPositionSubGroup = clonedObject.SubGroups.FirstOrDefault(sg => sg.Hashcode == group.ParentPositionSubGroupHashcode);
			}
		}

		public override string ToString()
		{
			return Name;
		}

	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
