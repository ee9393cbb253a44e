/*
 * Defines a storable, named utilization span for the utilizations table, with nullable Start and
 * End times and a color code string, built on StorableBaseNamed. It implements
 * ICloneable<Utilization> by delegating the copy to GenericCloneController.
 */
using System;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "utilizations")]
    public class Utilization : StorableBaseNamed, ICloneable<Utilization>
    {
        private DateTime? _start;
        [StorableProperty]
        public DateTime? Start
        {
            get => _start;
            set => SetPropertyField(ref _start, value);
        }

        private DateTime? _end;
        [StorableProperty]
        public DateTime? End
        {
            get => _end;
            set => SetPropertyField(ref _end, value);
        }
        
        private string _colorCode;
        
        [StorableProperty]
        public string ColorCode
        {
            get => _colorCode;
            set => SetPropertyField(ref _colorCode, value);
        }

        /// <summary>
        /// The ref parameter is never reassigned here, so the caller's variable still refers to the
        /// object it passed in.
        /// </summary>
        public void Clone(ref Utilization clonedObject)
        {
            GenericCloneController.Clone(this, clonedObject);
        }
    }
}
