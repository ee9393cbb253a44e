using System;

namespace CyraRex.DataWarehouse.Units
{
    [Serializable]
    public class Unit
    {
        public Unit(string name, string symbol, UnitDefinition unitDefinition)
        {
            Name = name;
            Symbol = symbol;
            UnitDefinition = unitDefinition;
        }

        /// <summary>
        /// Translated name; replaced when the units are initialized again in another language.
        /// </summary>
        public string Name { get; set; }
        public string Symbol { get; private set; }
        public UnitDefinition UnitDefinition { get; private set; }
    }
}
