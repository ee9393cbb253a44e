/*
 * Plain serializable record of an add-on's name, key, optional creation time and enabled flag.
 */
using System;

namespace CyraRex.DataWarehouse.AddOns
{
    [Serializable]
    public class AddOn
    {
        public string Name { get; set; }
        public string Key { get; set; }
        public DateTime? Created { get; set; }
        public bool IsEnabled { get; set; }
    }
}
