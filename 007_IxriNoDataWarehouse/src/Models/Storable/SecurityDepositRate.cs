using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Persisted in the "securitydepositrates" table. Each row is a named rate that users choose
    /// from a list.
    /// </summary>
    [StorableClass(TableName = "securitydepositrates")]
    public class SecurityDepositRate : StorableBase, ICloneable<SecurityDepositRate>
    {
        #region Fields
        string _name;
        decimal _value;
        #endregion
        #region Properties
        /// <summary>
        /// Der Name ist die Bezeichnung des Zahlungssatzes, damit man ihn bei der AUswahl erkennt
        /// </summary>
        [StorableProperty]
        public string Name { get => _name; set => SetPropertyField(ref _name, value); }

        /// <summary>
        /// Der Wert des Satzes, der dann unten in den Positionen abgezogen wird
        /// </summary>
        [StorableProperty]
        public decimal Value { get => _value; set => SetPropertyField(ref _value, value); }
        /// <summary>
        /// Value is shown as a whole-number percentage. Example: Name "Standard" with Value 5 gives
        /// "Standard (5%)".
        /// </summary>
        public string NameAndValue => $"{Name} ({Value:N0}%)";
        #endregion
        #region Methods
        /// <summary>
        /// Copies this rate's properties onto the given instance through GenericCloneController.
        /// </summary>
        public void Clone(ref SecurityDepositRate clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        /// <summary>
        /// Returns Name, so the display is empty when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
