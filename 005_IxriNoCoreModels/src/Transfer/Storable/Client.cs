namespace IxriNo.Core.Models.Transfer.Storable
{
    using IxriNo.Core.Storing.Attributes;
    using NJsonSchema.Annotations;

    /// <summary>
    /// Only Company and Name2 are mapped here; all other fields come from TransferStorableBase.
    /// </summary>
    [StorableClass(TableName = "clients")]
    [JsonSchemaFlatten]
    public class Client : TransferStorableBase
    {
        private string _company;

        /// <summary>
        /// Stored in its own column and independent of Company.
        /// </summary>
        private string _name2;

        /// <summary>
        /// Gets or sets the company.
        /// </summary>
        /// <value>
        /// The company.
        /// </value>
        [StorableProperty]
        public string Company
        {
            get
            {
                return this._company;
            }
            set
            {
                this.SetPropertyField(ref this._company, value, nameof(this.Company));
            }
        }

        /// <summary>
        /// Gets or sets the name 2.
        /// </summary>
        /// <value>
        /// The name 2.
        /// </value>
        [StorableProperty]
        public string Name2
        {
            get
            {
                return this._name2;
            }
            set
            {
                this.SetPropertyField(ref this._name2, value, nameof(this.Name2));
            }
        }
    }
}
