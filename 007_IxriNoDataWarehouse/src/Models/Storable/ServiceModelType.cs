/*
 * Names a service model type stored in the servicemodeltypes table, with creation, change and
 * deletion marked in the DateCreated, DateChanged and Deleted columns. Name is the only mapped
 * field besides those inherited from StorableBase. Instances sort by Name.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "servicemodeltypes", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class ServiceModelType : StorableBase, System.IComparable
    {


        #region Def

        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set
            {
                SetPropertyField(ref _name, value);
            }
        }

        /// <summary>
        /// Re-declared only to map the base values to the DateCreated, DateChanged and Deleted
        /// columns.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new System.DateTime Created { get { return base.Created; } set { base.Created = value; } }
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new System.DateTime Changed { get { return base.Changed; } set { base.Changed = value; } }
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted { get { return base.IsDeleted; } set { base.IsDeleted = value; } }

        public void Clone(ref ServiceModelType clonedGroup)
        {
            clonedGroup.Name = Name;
        }


		#endregion Def

        public override string ToString()
        {
            return Name;
        }
        #region Sorting

        /// <summary>
        /// Orders by Name with String.Compare, so a null name sorts first. An argument of another
        /// type throws InvalidCastException.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            ServiceModelType b = (ServiceModelType)obj;
            return System.String.Compare(Name, b.Name);
        }


        #endregion Sorting

    }
}
