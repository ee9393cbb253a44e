/*
 * Link row in processrequireddocumentdefinitiongroup that pairs a process with a required document
 * definition group by their two hashcodes. Both values are set through SetPropertyField, and no
 * object reference to either side is held.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Xml.Serialization;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processrequireddocumentdefinitiongroup")]
    public class ProcessRequiredDocumentDefinitionGroup : StorableBase
    {

        private string _processHashcode;

        private string _requiredDocumentDefinitionGroupHashcode;

        [StorableProperty]
        public string ProcessHashcode
        {
            get => _processHashcode;
            set => SetPropertyField(ref _processHashcode, value);
        }
        [StorableProperty]
        public string RequiredDocumentDefinitionGroupHashcode
        {
            get => _requiredDocumentDefinitionGroupHashcode;
            set => SetPropertyField(ref _requiredDocumentDefinitionGroupHashcode, value);
        }
    }



}
