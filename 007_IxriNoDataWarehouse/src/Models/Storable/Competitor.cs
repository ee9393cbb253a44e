using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Represents a competitor entity with properties such as name and storage-related attributes.
    /// </summary>
    /// <remarks>
    /// This class is mapped to a database table named "competitors" and supports clone operations.
    /// It inherits capabilities for storing and updating entities from <see cref="StorableBase"/> and implements the
    /// <see cref="ICloneable{Competitor}"/> interface to facilitate cloning behavior.
    /// </remarks>
    [StorableClass(TableName = "competitors")]
    public class Competitor : StorableBase, ICloneable<Competitor>
    {
        /// <summary>
        /// Competitor is a storable record in the competitors table, holding only a name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Represents the name of a competitor. This property is used to uniquely identify
        /// and store the value of the competitor's name in the storage system.
        /// </summary>
        [StorableProperty]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetPropertyField(ref _name, value);
            }
        }

        /// <summary>
        /// Clones the current Competitor instance into the provided Competitor object.
        /// </summary>
        /// <param name="clonedObject">A reference to the Competitor instance where the cloned properties will be stored.</param>
        public void Clone(ref Competitor clonedObject)
        {
            // The copy is written into the object passed in. The ref is never reassigned, so the
            // caller has to supply an existing instance.
            GenericCloneController.Clone(this, clonedObject);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>The string representation of the object, which is the name of the competitor.</returns>
        public override string ToString()
        {
            // Returns Name unchanged, which may be null.
            return this.Name;
        }
    }
}
