/*
 * Holds a named process-project type. A subclass stores archive copies in a separate table. Only
 * Name is marked storable on the base type. The copy class adds SourceHashcode as a stored column
 * so each copy remembers which type it came from. Clone duplicates the type's values and assigns
 * the current user as creator and last modifier.
 */
using System;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Synchronization.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processprojecttypes")]
    public class ProcessProjectType : StorableBase, ICloneable<ProcessProjectType>
    {
        #region Properties

        /// <summary>
        /// Not marked as storable here. Only ProcessProjectTypeCopy persists it, by redeclaring the
        /// property.
        /// </summary>
        private string _sourceHashcode;
        public string SourceHashcode
	    {
            get => _sourceHashcode;
            set => SetPropertyField(ref _sourceHashcode,value);
	    }

        private string _name;
        [StorableProperty]
        public string Name
	    {
	        get { return _name; }
	        set { SetPropertyField(ref _name, value); }
	    }

        /// <summary>
        /// Has no StorableProperty attribute, so it is not persisted through this class.
        /// </summary>
        private string _customNameAddition;
        public string CustomNameAddition
	    {
	        get { return _customNameAddition; }
	        set { SetPropertyField(ref _customNameAddition, value); }
	    }

        #endregion

        #region Methods

        public void Clone(ref ProcessProjectType clonedObject)
        {
            // Copies the values generically first. The two lines after it overwrite the creator
            // and modifier, so the clone shows the current user rather than the source's authors.
            GenericCloneController.Clone(this, clonedObject);
            clonedObject.CreatedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
            clonedObject.LastModifiedByHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
        }

        #endregion


        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// Copies are stored in a separate table, with a property mode of GetSetAttribute.
    /// </summary>
    [StorableClass(TableName = "processproject_processprojecttypecopies",PropertyMode=StorableClass.GetPropertyMode.GetSetAttribute)]
    public class ProcessProjectTypeCopy : ProcessProjectType, ISyncable, IArchiveCopy
    {
        #region Properties

        [StorableProperty]
        public new string SourceHashcode
	    {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
	    }

        #endregion

    }
}
