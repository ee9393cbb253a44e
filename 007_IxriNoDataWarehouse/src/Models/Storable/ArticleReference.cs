/*
 * Storable reference from a source article summary to a target article summary. It carries the
 * default amount, display order, pricing flags and dimension and weight options of that link. Each
 * summary is held both as an object and as its hashcode. Assigning the object keeps the hashcode
 * in step, and only the hashcode properties go through SetPropertyField. Creation, change and
 * deletion stamps are re-exposed under their own column names, and CompareTo orders references by
 * source article name.
 */
using IxriNo.Core.Storing.Attributes;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// These three flag names match the ColumnOverrideName values on Created, Changed and IsDeleted
    /// further down.
    /// </summary>
    [StorableClass(TableName = "articlereferences", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class ArticleReference : Generator.StorableBase, IComparable
    {
        private string _sourceArticleSummaryHashcode;
        private ArticleSummary _sourceArticleSummary;
        private string _targetArticleSummaryHashcode;
        private ArticleSummary _targetArticleSummary;
        private decimal _defaultAmount;
        private bool _excludeAvailability = false;
        private int _displayOrder;
        private bool _addPriceToBasePosition;
        private bool _showPrices;
        private bool _multiplyPriceByBasePositionAmount;
        private bool _doNotMultiplyAmountByBasePositionAmount;
        private string _notice;
        /// <summary>
        /// Own dimensions, own weights and IsCharged start true through these initializers, so a
        /// new reference does not carry the bool default of false for these three.
        /// </summary>
        private bool _useOwnDimensions = true;
        private bool _useOwnWeights = true;
        private bool _isCharged = true;

        /// <summary>
        /// ShowPrices is switched on through its setter rather than a field initializer, so this
        /// first value goes through SetPropertyField like any later assignment.
        /// </summary>
        public ArticleReference()
            : base()
        {
            ShowPrices = true;
        }
        [StorableProperty]
        public string SourceArticleSummaryHashcode
        {
            get { return _sourceArticleSummaryHashcode; }
            set { SetPropertyField(ref _sourceArticleSummaryHashcode, value, "SourceArticleSummaryHashcode"); }
        }
        [StorableProperty]
        public ArticleSummary SourceArticleSummary
        {
            get { return _sourceArticleSummary; }
            // The object is stored directly, and only the hashcode goes through SetPropertyField.
            // A null summary, or one whose Hashcode is null or empty, sets the hashcode to null,
            // so no stale hashcode is left behind.
            set
            {
                _sourceArticleSummary = value;
                if (_sourceArticleSummary != null && !string.IsNullOrEmpty(_sourceArticleSummary.Hashcode))
                    SourceArticleSummaryHashcode = _sourceArticleSummary.Hashcode;
                else
                    SourceArticleSummaryHashcode = null;
            }
        }
        [StorableProperty]
        public string TargetArticleSummaryHashcode
        {
            get { return _targetArticleSummaryHashcode; }
            set { SetPropertyField(ref _targetArticleSummaryHashcode, value, "TargetArticleSummaryHashcode"); }
        }
        [StorableProperty]
        public ArticleSummary TargetArticleSummary
        {
            get { return _targetArticleSummary; }
            // This follows the same rule as SourceArticleSummary: the hashcode follows the
            // assigned object, or becomes null when there is none.
            set
            {
                _targetArticleSummary = value;
                if (_targetArticleSummary != null && !string.IsNullOrEmpty(_targetArticleSummary.Hashcode))
                    TargetArticleSummaryHashcode = _targetArticleSummary.Hashcode;
                else
                    TargetArticleSummaryHashcode = null;
            }
        }
        [StorableProperty]
        public decimal DefaultAmount
        {
            get { return _defaultAmount; }
            set { SetPropertyField(ref _defaultAmount, value, "DefaultAmount"); }
        }
        [StorableProperty]
        public bool UseOwnDimensions
        {
            get { return _useOwnDimensions; }
            set { SetPropertyField(ref _useOwnDimensions, value, "UseOwnDimensions"); }
        }
        [StorableProperty]
        public bool UseOwnWeights
        {
            get { return _useOwnWeights; }
            set { SetPropertyField(ref _useOwnWeights, value, "UseOwnWeights"); }
        }
        /// <summary>
        /// This is a plain flag with no StorableProperty attribute, set directly rather than
        /// through SetPropertyField. It defaults to false.
        /// </summary>
        public bool ExcludeAvailability
        {
            get { return _excludeAvailability; }
            set { _excludeAvailability = value; }
        }
        [StorableProperty]
        public int DisplayOrder
        {
            get { return _displayOrder; }
            set { SetPropertyField(ref _displayOrder, value, "DisplayOrder"); }
        }
        [StorableProperty]
        public bool IsCharged
        {
            get { return _isCharged; }
            set { SetPropertyField(ref _isCharged, value, "IsCharged"); }
        }
        [StorableProperty]
        public bool AddPriceToBasePosition
        {
            get { return _addPriceToBasePosition; }
            set { SetPropertyField(ref _addPriceToBasePosition, value, "AddPriceToBasePosition"); }
        }
        [StorableProperty]
        public bool ShowPrices
        {
            get { return _showPrices; }
            set { SetPropertyField(ref _showPrices, value, "ShowPrices"); }
        }
        /// <summary>
        /// It carries no StorableProperty attribute, though its setter still uses SetPropertyField.
        /// </summary>
        public bool MultiplyPriceByBasePositionAmount
        {
            get { return _multiplyPriceByBasePositionAmount; }
            set { SetPropertyField(ref _multiplyPriceByBasePositionAmount, value, "MultiplyPriceByBasePositionAmount"); }
        }
        [StorableProperty]
        public bool DoNotMultiplyAmountByBasePositionAmount
        {
            get { return _doNotMultiplyAmountByBasePositionAmount; }
            set { SetPropertyField(ref _doNotMultiplyAmountByBasePositionAmount, value, "DoNotMultiplyAmountByBasePositionAmount"); }
        }
        [StorableProperty]
        public string Notice
        {
            get { return _notice; }
            set { SetPropertyField(ref _notice, value, "Notice"); }
        }
        /// <summary>
        /// The new keyword hides the base Created, Changed and IsDeleted so that each can carry a
        /// ColumnOverrideName. The values still live in the base class and are read and written
        /// through base.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }
        /// <summary>
        /// IsBooked and IsReserved are plain auto-properties with no storage attribute and no
        /// SetPropertyField call.
        /// </summary>
        public bool IsBooked{ get; set; }
        public bool IsReserved { get; set; }

        /// <summary>
        /// Orders by the source summary's Name using string.CompareTo. If obj is not an
        /// ArticleReference, or either side has no source summary, it returns 0 and the pair counts
        /// as equal. Example: sources named Bolt and Nut give a negative result, so Bolt sorts
        /// first.
        /// </summary>
        public int CompareTo(object obj)
        {
            ArticleReference ar = obj as ArticleReference;
            if (ar != null && ar.SourceArticleSummary != null && this.SourceArticleSummary != null)
                return this.SourceArticleSummary.Name.CompareTo(ar.SourceArticleSummary.Name);
            return 0;
        }
    }
}
