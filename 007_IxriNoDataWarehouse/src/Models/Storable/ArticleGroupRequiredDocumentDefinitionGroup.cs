/*
 * Persistent link record joining an article group to a required-document-definition group by their
 * two hashcodes, kept in the articlegrouprequireddocumentdefinitiongroup table. Both values are
 * plain strings written through SetPropertyField. No object references are held or resolved here.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articlegrouprequireddocumentdefinitiongroup")]
    public class ArticleGroupRequiredDocumentDefinitionGroup : Generator.StorableBase
    {
        private string _articleGroupHashcode;
        private string _requiredDocumentDefinitionGroupHashcode;

        [StorableProperty]
        public string ArticleGroupHashcode
        {
            get { return _articleGroupHashcode; }
            set { SetPropertyField(ref _articleGroupHashcode, value, "ArticleGroupHashcode"); }
        }
        [StorableProperty]
        public string RequiredDocumentDefinitionGroupHashcode
        {
            get { return _requiredDocumentDefinitionGroupHashcode; }
            set { SetPropertyField(ref _requiredDocumentDefinitionGroupHashcode, value, "RequiredDocumentDefinitionGroupHashcode"); }
        }
    }
}
