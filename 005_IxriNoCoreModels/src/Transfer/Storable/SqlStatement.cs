/*
 * Stores a row of the sqlstatements table that pairs a TranslationCode with the text of a
 * statement; both are storable string columns set through SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "sqlstatements")]
    public class SqlStatement : TransferStorableBase
    {
        private string _translationCode;
        [StorableProperty]
        public string TranslationCode
        {
            get { return _translationCode; }
            set { SetPropertyField(ref _translationCode, value); }
        }

        private string _statement;
        [StorableProperty]
        public string Statement
        {
            get { return _statement; }
            set { SetPropertyField(ref _statement, value); }
        }
    }
}
