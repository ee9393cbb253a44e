/*
 * Link row in "personrequireddocumentdefinitiongroup" that ties one person to one
 * required-document definition group. It stores both sides only as hashcode strings, not as loaded
 * objects.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "personrequireddocumentdefinitiongroup")]
    public class PersonRequiredDocumentDefinitionGroup : StorableBase
    {
        #region Properties

        /// <summary>
        /// Both hashcodes are plain strings, so nothing here checks that the referenced rows exist.
        /// </summary>
        private string _personHashcode;
        [StorableProperty]
        public string PersonHashcode
        {
            get => _personHashcode;
            set => SetPropertyField(ref _personHashcode, value);
        }

        private string _requiredDocumentDefinitionGroupHashcode;
        [StorableProperty]
        public string RequiredDocumentDefinitionGroupHashcode
        {
            get => _requiredDocumentDefinitionGroupHashcode;
            set => SetPropertyField(ref _requiredDocumentDefinitionGroupHashcode, value);
        }
        #endregion

        #region Methods


        #endregion

    }
}
