/*
 * Maps a cancellation reason, a single name, to the cancellationreasons table; the setter stores
 * it through the inherited SetPropertyField helper, and the property is virtual so subclasses may
 * override it.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "cancellationreasons")]
    public class CancellationReason : TransferStorableBase
    {
        private string _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [StorableProperty]
        public virtual string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this.SetPropertyField(ref this._name, value, nameof(this.Name));
            }
        }
    }
}
