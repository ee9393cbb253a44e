/*
 * Defines a storable fee scale for the projectfeescales table: a name, a decimal value and a
 * linked article summary. NameAndValue builds a display label from Name and Value, and ToString
 * shows only Name. Clone passes this instance and a caller-created target to
 * GenericCloneController.
 */
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable;
using System.Linq;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "projectfeescales")]
	public class ProjectFeeScale : IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase, ICloneable<ProjectFeeScale>
    {
        #region Backing Fields
        private string _name;
		private decimal _value;
		/// <summary>
		/// This backing field is public, so writing it directly skips the SetPropertyField call
		/// that the Summary setter makes.
		/// </summary>
		public ArticleSummary _summary;
        #endregion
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
			[IxriNo.Core.Storing.Attributes.StorableProperty]
		public decimal Value
		{
			get
			{
				return _value;
			}
			set
			{ 
				SetPropertyField<decimal>(ref _value, value, "Value");
			}
		}
		/// <summary>
		/// The summary object is persisted under the column ArticleHashcode, not under a column
		/// named Summary.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "ArticleHashcode")]
		public ArticleSummary Summary
		{
			get
			{
				return _summary;
			}
			set
			{ 
				SetPropertyField<ArticleSummary>(ref _summary, value, "Summary");
			}
		}
		#endregion

        /// <summary>
        /// Value is shown with no decimals and a percent sign after it: Name "Standard" with Value
        /// 7.6 gives "Standard (8%)".
        /// </summary>
        public string NameAndValue { get { return string.Format( string.Format("{0} ({1:N0}%)", Name, Value)); } }
        #region Constructor
        /// <summary>
        /// Constructor of ProjectFeeScale
        /// </summary>
        public ProjectFeeScale() { }
        #endregion

        public void Clone(ref ProjectFeeScale clonedObject)
        {
			GenericCloneController.Clone(this, clonedObject);
		}
		/// <summary>
		/// Returns null when Name was never set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
