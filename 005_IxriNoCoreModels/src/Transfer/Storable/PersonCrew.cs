/*
 * Extends Person with crew figures stored in the personcrew table. Rows there are identified by
 * PersonHashcode, and the table has no created or changed date columns: both flags are empty and
 * UpdateChangedDate is false.
 */
using System;
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Transfer.Storable
{
	[StorableClass(TableName="personcrew", Identifier="PersonHashcode", CreatedDateFlag = "", ChangedDateFlag = "", UpdateChangedDate = false, DeletedFlag="Deleted")]
	[JsonSchemaFlatten]
    public class PersonCrew : Person
    {
		[StorableProperty]
	    public string PersonHashcode { get; set; }

		[StorableProperty]
	    public decimal CalculatedAverageHourlyRate { get; set; }

        [StorableProperty]
	    public decimal MonthlyHours { get; set; }

        
	    /// <summary>
	    /// Created and Changed are re-declared without the StorableProperty attribute that Person's
	    /// versions carry, in line with the empty date flags above. They still read and write the
	    /// base values.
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

	    /// <summary>
	    /// An alias for IsDeleted, carrying the attribute under the name Deleted that matches the
	    /// class's DeletedFlag.
	    /// </summary>
	    [StorableProperty]
	    public new Boolean Deleted
	    {
		    get
			{
				return IsDeleted;
			}
		    set
			{
				IsDeleted = value;
			}
	    }
	    
	    /// <summary>
	    /// These four have no StorableProperty attribute.
	    /// </summary>
	    public DateTime? ContractStart { get; set; }
        public DateTime? ContractEnd { get; set; }
        public string CreatedByHashcode { get; set; }
	    public string LastModifiedByHashcode { get; set; }
    }
}
