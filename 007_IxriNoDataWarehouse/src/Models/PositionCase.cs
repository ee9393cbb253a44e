/*
 * Storable row in the positioncases table that ties a process to the article summary used as its
 * case, and copies itself into another instance through the generic clone controller.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Runtime.CompilerServices;

namespace IxriNo.DataWarehouse.Models
{
    [StorableClass(TableName = "positioncases")]
    public class PositionCase : StorableBase, ICloneable<PositionCase>
    {
        #region properties
        private Process _process;
        [StorableProperty]
        public Process Process
        {
            get => _process;
            set => SetPropertyField(ref _process, value);
        }

        private ArticleSummary _caseArticleSummary;
        [StorableProperty]
        public ArticleSummary CaseArticleSummary
        {
            get => _caseArticleSummary;
            set => SetPropertyField(ref _caseArticleSummary, value);
        }
        #endregion

        /// <summary>
        /// The target must already exist; it is handed on to the clone controller and the ref
        /// parameter itself is never reassigned.
        /// </summary>
        public void Clone(ref PositionCase clonedObject)
        {
            GenericCloneController.Clone<PositionCase>(this, clonedObject);
        }
    }
}
