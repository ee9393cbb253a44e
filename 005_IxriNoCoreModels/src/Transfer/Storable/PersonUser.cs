/*
 * Extends Person with login and rights data stored in the personuser table. Rows are identified by
 * PersonHashcode, and the table has no created or changed date columns.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
	[StorableClass(TableName="personuser", Identifier="PersonHashcode", CreatedDateFlag = "", ChangedDateFlag = "", UpdateChangedDate = false, DeletedFlag="Deleted")]
	[JsonSchemaFlatten]
    public class PersonUser : Person
    {
	    [StorableProperty]
	    public string PersonHashcode { get; set; }

		[StorableProperty]
        public string Username { get; set; }

        [StorableProperty]
        public string Password { get; set; }

		/// <summary>
		/// The rights masks are kept as strings and stored under the Rights and AdditionalRights
		/// column names.
		/// </summary>
		[StorableProperty(ColumnOverrideName = "Rights")]
        public string RightsBitMask { get; set; }

		[StorableProperty(ColumnOverrideName = "AdditionalRights")]
        public string AdditionalRightsBitMask { get; set; }

		[StorableProperty]
        public bool AppUseAllowed { get; set; }

		[StorableProperty]
        public string WarehouseStoragePlaceHashcode { get; set; }
        

        /// <summary>
        /// Plain properties with no StorableProperty attribute; this class does not derive them
        /// from the stored masks.
        /// </summary>
        public string CombinedRightsBitMask { get; set; }
        public string CombinedAdditionalRightsBitMask { get; set; }

		/// <summary>
		/// Created, Changed and IsDeleted are re-declared here without the StorableProperty
		/// attribute that Person gives them. They only forward to the base values.
		/// </summary>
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

	    public new Boolean IsDeleted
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
	    
	    public string CreatedByHashcode { get; set; }
	    public string LastModifiedByHashcode { get; set; }
    }
}
