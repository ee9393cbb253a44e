/*
 * Stores a named cancellation reason in "cancellationreasons", with a flag for whether a
 * competitor may choose it. Clone delegates to GenericCloneController and writes into an instance
 * the caller supplies. ToString returns Name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "cancellationreasons")]
    public class CancellationReason : StorableBase, ICloneable<CancellationReason>
    {
        #region Prop

        private string _name;
        [StorableProperty]
        public string Name
        { get => _name; set => SetPropertyField(ref _name, value); }

        private bool _competitorChoosable;
        [StorableProperty]
        public bool CompetitorChoosable
        { get => _competitorChoosable; set => SetPropertyField(ref _competitorChoosable, value); }

        #endregion Prop

        #region Controller

        /// <summary>
        /// The ref parameter is never reassigned here. The caller's object is passed on as it is
        /// and filled in place.
        /// </summary>
        public void Clone(ref CancellationReason clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }
        #endregion Controller
        #region Default
        public override string ToString()
        {
            return Name;
        }
        #endregion Default
    }
}
