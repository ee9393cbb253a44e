/*
 * Stores a named placeholder and its text value in generictextvariables, tagged with an owner type
 * and an automatic blanking flag. ToString yields the placeholder, and Clone passes the copying to
 * GenericCloneController.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "generictextvariables")]
    public class GenericTextVariable : StorableBaseNamed
    {
        #region Felder
        IxriNo.DataWarehouse.Models.Enum.OwnerType _ownerType;
        string _placeholder;
        string _value;
        bool _automaticBlanking;

        #endregion
        #region Eigenschaften
        /// <summary>
        /// Maps this property to a column named explicitly OwnerType.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public IxriNo.DataWarehouse.Models.Enum.OwnerType OwnerType { get => _ownerType; set => SetPropertyField(ref _ownerType, value); }
        [StorableProperty]
        public string Placeholder { get => _placeholder; set => SetPropertyField(ref _placeholder, value); }
        [StorableProperty]
        public string Value { get => _value; set => SetPropertyField(ref _value, value); }
        /// <summary>
        /// A plain auto-property with no StorableProperty attribute, unlike its neighbours, and it
        /// does not go through SetPropertyField.
        /// </summary>
        public string ValueForExport { get; set; }
        [StorableProperty]
        public bool AutomaticBlanking { get => _automaticBlanking; set => SetPropertyField(ref _automaticBlanking, value); }


        #endregion
        #region Methoden

        /// <summary>
        /// The ref parameter is never reassigned, so the caller must pass an existing instance for
        /// GenericCloneController to fill.
        /// </summary>
        public void Clone(ref GenericTextVariable clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }
        public override string ToString()
        {
            // Returns null when no placeholder has been set.
            return Placeholder;
        }
        #endregion
    }
}
