/*
 * Holds one stored row of the preparingarticledeliverystatushelper table. The row records which
 * session, process and position it comes from, either an article summary or a specific article
 * instance, a target storage place, selection and broken flags, a serial number and a selected
 * amount. Every stored property writes through SetPropertyField from StorableBase. AmountSelected
 * and the unstored AmountSelectedTemp work as a pair: setting the stored amount also sets the
 * temporary one, and AmountDifference reports how far the temporary value has moved away from the
 * stored one.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "preparingarticledeliverystatushelper")]
    public class PreparingArticleDeliveryStatusHelper : StorableBase
    {
        /// <summary>
        /// Hashcode of the owning PreparingArticleDeliveryStatusHelperSession; the helper keeps
        /// only this string, not a reference to the session object.
        /// </summary>
        string _preparingArticleDeliveryStatusHelperSessionHashcode;

        [StorableProperty]
        public string PreparingArticleDeliveryStatusHelperSessionHashcode
        {
            get
            {
                return _preparingArticleDeliveryStatusHelperSessionHashcode;
            }

            set
            {
                SetPropertyField(ref _preparingArticleDeliveryStatusHelperSessionHashcode, value, "PreparingArticleDeliveryStatusHelperSessionHashcode");
            }
        }

        string _sourceProcessHashcode;

        [StorableProperty]
        public string SourceProcessHashcode
        {
            get
            {
                return _sourceProcessHashcode;
            }

            set
            {
                SetPropertyField(ref _sourceProcessHashcode, value, "SourceProcessHashcode");
            }
        }

        string _sourcePositionHashcode;

        [StorableProperty]
        public string SourcePositionHashcode
        {
            get
            {
                return _sourcePositionHashcode;
            }

            set
            {
                SetPropertyField(ref _sourcePositionHashcode, value, "SourcePositionHashcode");
            }
        }

        ArticleSummary _articleSummary;

        [StorableProperty]
        public ArticleSummary ArticleSummary
        {
            get
            {
                return _articleSummary;
            }

            set
            {
                SetPropertyField(ref _articleSummary, value, "ArticleSummary");
            }
        }

        WarehouseStoragePlace _targetWarehouseStoragePlace;

        [StorableProperty]
        public WarehouseStoragePlace TargetWarehouseStoragePlace
        {
            get
            {
                return _targetWarehouseStoragePlace;
            }

            set
            {
                SetPropertyField(ref _targetWarehouseStoragePlace, value, "TargetWarehouseStoragePlace");
            }
        }

        ArticleInstance _articleInstance;

        [StorableProperty]
        public ArticleInstance ArticleInstance
        {
            get
            {
                return _articleInstance;
            }

            set
            {
                SetPropertyField(ref _articleInstance, value, "ArticleInstance");
            }
        }

        /// <summary>
        /// Derived and not stored: true exactly when an ArticleInstance is assigned, so a helper
        /// that has only an ArticleSummary reports false.
        /// </summary>
        public bool IsInstanceArticle
        {
            get
            {
                return ArticleInstance != null;
            }
        }

        bool _isSelected;

        [StorableProperty]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                SetPropertyField(ref _isSelected, value, "IsSelected");
            }
        }

        bool _isBroken;

        [StorableProperty]
        public bool IsBroken
        {
            get
            {
                return _isBroken;
            }

            set
            {
                SetPropertyField(ref _isBroken, value, "IsBroken");
            }
        }
        string _serialNumber;

        [StorableProperty]
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                SetPropertyField(ref _serialNumber, value, "SerialNumber");
            }
        }

        decimal _amountSelected;

        [StorableProperty]
        public decimal AmountSelected
        {
            get
            {
                return _amountSelected;
            }

            set
            {
                SetPropertyField(ref _amountSelected, value, "AmountSelected");
                // Sets the unstored working copy to the incoming value on every assignment, so
                // AmountDifference is 0 right after AmountSelected is set.
                AmountSelectedTemp = value;
            }
        }

        /// <summary>
        /// Not marked StorableProperty, so it lives only in memory. Editing it leaves
        /// AmountSelected untouched until AmountSelected is assigned again.
        /// </summary>
        public decimal AmountSelectedTemp { get; set; }

        public decimal AmountDifference
        {
            get
            {
                // Positive when the working copy exceeds the stored amount. Setting AmountSelected
                // to 5 makes both values 5 and the difference 0; setting AmountSelectedTemp to 8
                // then gives 3, and setting it to 2 gives -3.
                return AmountSelectedTemp - AmountSelected;
            }
        }

        public PreparingArticleDeliveryStatusHelper()
        {
        }
    }
}
