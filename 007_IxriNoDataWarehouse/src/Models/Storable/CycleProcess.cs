/*
 * Storable cycle-process record in the cycleprocesses table, holding a name and a
 * CycleProcessType. Cloning is handed to GenericCloneController, with this object as the source
 * and the given object as the target. ToString returns Name, which may be null.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "cycleprocesses")]
    public class CycleProcess : Generator.StorableBase, ICloneable<CycleProcess>
    {
        #region Fields
        private string _name;

        private Enum.CycleProcessType _cycleProcessType;

        #endregion Fields

        #region Properties

        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        /// <summary>
        /// The enum is stored under an explicit column name equal to the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "CycleProcessType")]
        public Enum.CycleProcessType CycleProcessType
        {
            get { return _cycleProcessType; }
            set { SetPropertyField(ref _cycleProcessType, value, "CycleProcessType"); }
        }


        #endregion Properties

        public void Clone(ref CycleProcess clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
