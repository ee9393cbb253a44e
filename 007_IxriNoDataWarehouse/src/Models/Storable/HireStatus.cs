using IxriNo.Core.Storing.Attributes;
using System;

using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Class HireStatus.
    /// Implements the <see cref="IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase" />
    /// Implements the <see cref="System.IComparable" />
    /// </summary>
    /// <seealso cref="IxriNo.DataWarehouse.Models.Storable.Generator.StorableBase" />
    /// <seealso cref="System.IComparable" />
    [StorableClass(TableName = "hirestatus", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class HireStatus : StorableBase, IComparable
    {
        /// <summary>
        /// The name
        /// </summary>
        private string _name;

        /// <summary>
        /// The setup time price
        /// </summary>
        private decimal _setupTimePrice;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [StorableProperty]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value, "Name");
        }
        
        /// <summary>
        /// Gets or sets the setup time price.
        /// </summary>
        /// <value>The setup time price.</value>
        [StorableProperty]
        public decimal SetupTimePrice
        {
            get => _setupTimePrice;
            set => SetPropertyField(ref _setupTimePrice, value, "SetupTimePrice");
        }

        /// <summary>
        /// Gets or sets the created.
        /// </summary>
        /// <value>The created.</value>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            // Redeclared with new only so the attribute can map it to the DateCreated column named
            // in CreatedDateFlag. The value stays in the base, so reads through a base reference
            // see the same date.
            get { return base.Created; }
            set { base.Created = value; }
        }

        /// <summary>
        /// Gets or sets the changed.
        /// </summary>
        /// <value>The changed.</value>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            // Mapped to DateChanged, matching ChangedDateFlag. The value lives in the base.
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value><c>true</c> if this instance is deleted; otherwise, <c>false</c>.</value>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            // Mapped to the Deleted column named in DeletedFlag. It reads and writes the base
            // flag.
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Diese Methode macht eine tiefe Kopie von diesem HireStatus Objekt und gengiert diese als Referenz retour
        /// </summary>
        /// <param name="refHireStatus">Zeigt auf das geklonte Objekt</param>
        public void Clone(ref HireStatus refHireStatus)
        {
            // Copies only Name and SetupTimePrice into an instance the caller has already created.
            // Hashcode, dates and the deleted flag stay as they are on the target.
            refHireStatus.Name = Name;
            refHireStatus.SetupTimePrice = SetupTimePrice;
        }

        /// <summary>
        /// Vergleicht aktuelles Objekt mit dem Objekt „obj“.
        /// </summary>
        /// <param name="obj">Vergleicht aktuelles Objekt mit dem Objekt „obj“</param>
        /// <returns>Wert, der angibt, ob das Objekt kleiner ist, gleich oder größer dem Objekt „obj“.</returns>
        public int CompareTo(object obj)
        {
            // A null argument sorts before this instance.
            if (obj == null) return 1;
            HireStatus otherHireStatus = obj as HireStatus;

            // Orders by Name using culture-sensitive string comparison. Any non-HireStatus object
            // also sorts before this one.
            return otherHireStatus != null ? string.Compare(Name, otherHireStatus.Name) : 1;
        }

        /// <summary>
        /// Gibt ein <see cref="System.String" /> zurück, das dieses Objekt darstellt.
        /// </summary>
        /// <returns>Ein <see cref="System.String" />, das dieses Objekt darstellt.</returns>
        public override string ToString()
        {
            // Returns Name as it is, so an unnamed status shows as null.
            return Name;
        }
    }
}
