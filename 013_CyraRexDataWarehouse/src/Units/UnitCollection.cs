using System;
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Units
{
    [Serializable]
    public class UnitCollection
    {
        public UnitCollection()
        {
            Units = new List<Unit>();
        }

        public List<Unit> Units { get; set; }

        /// <summary>
        /// The first unit of that definition, or null when the collection holds none.
        /// </summary>
        public Unit GetUnit(UnitDefinition unitDefinition)
        {
            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].UnitDefinition == unitDefinition)
                {
                    return Units[i];
                }
            }

            return null;
        }
    }
}
