/*
 * Groups the helper rows and the participating users of one session, stored in the
 * preparingarticledeliverystatushelpersessions table. Both collections are declared as one-to-many
 * collections of StorableClass children, and each child type carries its own
 * PreparingArticleDeliveryStatusHelperSessionHashcode string. IsFinished is a flag on the whole
 * session. MergedIntoSessionHashcode holds another session's hashcode as a plain string.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "preparingarticledeliverystatushelpersessions")]
    public class PreparingArticleDeliveryStatusHelperSession : StorableBase
    {
        /// <summary>
        /// Starts as an empty list, so code can add helpers to a new session without a null check;
        /// only an explicit null assignment through the setter can leave it null.
        /// </summary>
        List<PreparingArticleDeliveryStatusHelper> _preparingArticleDeliveryStatusHelper = new List<PreparingArticleDeliveryStatusHelper>();

        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.OneToMany, Type = StorableProperty.StorableType.StorableClass)]
        public List<PreparingArticleDeliveryStatusHelper> PreparingArticleDeliveryStatusHelper
        {
            get
            {
                return _preparingArticleDeliveryStatusHelper;
            }

            set
            {
                SetPropertyField(ref _preparingArticleDeliveryStatusHelper, value, "PreparingArticleDeliveryStatusHelper");
            }
        }

        /// <summary>
        /// Starts empty like the helper list. Each user's HasFinishedWork flag is kept on the user
        /// row, and this class does not combine those flags into IsFinished.
        /// </summary>
        List<PreparingArticleDeliveryStatusHelperUser> _preparingArticleDeliveryStatusHelperUser = new List<PreparingArticleDeliveryStatusHelperUser>();

        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.OneToMany, Type = StorableProperty.StorableType.StorableClass)]
        public List<PreparingArticleDeliveryStatusHelperUser> PreparingArticleDeliveryStatusHelperUser
        {
            get
            {
                return _preparingArticleDeliveryStatusHelperUser;
            }

            set
            {
                SetPropertyField(ref _preparingArticleDeliveryStatusHelperUser, value, "PreparingArticleDeliveryStatusHelperUser");
            }
        }

        bool _isFinished;

        [StorableProperty]
        public bool IsFinished
        {
            get
            {
                return _isFinished;
            }

            set
            {
                SetPropertyField(ref _isFinished, value, "IsFinished");
            }
        }

        string _mergedIntoSessionHashcode;

        [StorableProperty]
        public string MergedIntoSessionHashcode
        {
            get
            {
                return _mergedIntoSessionHashcode;
            }

            set
            {
                SetPropertyField(ref _mergedIntoSessionHashcode, value, "MergedIntoSessionHashcode");
            }
        }

        public PreparingArticleDeliveryStatusHelperSession()
        {
        }
    }
}
