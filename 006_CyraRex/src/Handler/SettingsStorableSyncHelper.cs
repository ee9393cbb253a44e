/*
 * Supplies an IStorableBase object whose Hashcode is the fixed string "SettingsHashcode";
 * instances hold no state of their own.
 */
using System;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Handler
{
    /// <summary>
    /// Declares no fields and no constructor, so an instance is created with no arguments and needs
    /// no setup.
    /// </summary>
    public class SettingsStorableSyncHelper :  IStorableBase
    {
        /// <summary>
        /// The setter discards its value, so every instance reports the same Hashcode and two
        /// instances cannot be told apart by it.
        /// </summary>
        public string Hashcode { get => "SettingsHashcode"; set { } }

        public bool IsStored { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsLoaded { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool HasChanged { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsDeleted { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public DateTime Created { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public DateTime Changed { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string CreatedByHashcode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string LastModifiedByHashcode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
    }
}
