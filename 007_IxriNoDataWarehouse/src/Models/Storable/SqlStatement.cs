using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// A stored SQL statement that scheduled exports can run, listed under the translation of its
    /// TranslationCode. Nothing here checks or validates the SQL.
    /// </summary>
    [StorableClass(TableName = "sqlstatements")]
    public class SqlStatement : StorableBase
    {
        private string _translationCode;
        [StorableProperty]
        public string TranslationCode
        {
            get => _translationCode;
            set => SetPropertyField(ref _translationCode, value);
        }

        private string _statement;
        [StorableProperty]
        public string Statement
        {
            get => _statement;
            set => SetPropertyField(ref _statement, value);
        }

        public string DisplayName => Configuration.Instance.TranslationCollection.GetTranslation(TranslationCode);

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
