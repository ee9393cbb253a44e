/*
 * Link row in "processprojectrequireddocumentdefinitiongroup" that ties a process project to a
 * required-document definition group. Both are held as hashcode strings and not as loaded objects.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processprojectrequireddocumentdefinitiongroup")]
    public class ProcessProjectRequiredDocumentDefinitionGroup : StorableBase
    {
        #region Properties

        /// <summary>
        /// A plain hashcode string with no loaded ProcessProject behind it.
        /// </summary>
        private string _processProjectHashcode;
        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get => _processProjectHashcode;
            set => SetPropertyField(ref _processProjectHashcode, value);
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
