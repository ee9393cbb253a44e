/*
 * Stores one set of translated article summary texts: name, formatted name, short name and three
 * info/formatted-info pairs, plus hashcode strings that tie it to an owner and to a translation
 * collection. Values can be set property by property, or through SetProperty, which maps a string
 * key onto one property by prefix. Each setter writes through the base class's SetPropertyField.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articlesummarytexts")]
    public class ArticleSummaryText : StorableBase, IObjectTranslation, IImportable
    {
        /// <summary>
        /// Links are kept as hashcode strings rather than object references, unlike
        /// ArticleSummaryClientOverride.
        /// </summary>
        private string _ownerHashcode;
        [StorableProperty()]
        public string OwnerHashcode
        {
            get => _ownerHashcode;
            set => SetPropertyField(ref _ownerHashcode, value);
        }

        private string _translationCollectionHashcode;
        [StorableProperty()]
        public string TranslationCollectionHashcode
        {
            get => _translationCollectionHashcode;
            set => SetPropertyField(ref _translationCollectionHashcode, value);
        }

        private string _name;
        [StorableProperty()]
        public string Name
        {
            get => _name;
            set => SetPropertyField(ref _name, value);
        }

        private string _formattedName;
        [StorableProperty()]
        public string FormattedName
        {
            get => _formattedName;
            set => SetPropertyField(ref _formattedName, value);
        }

        private string _info;
        [StorableProperty()]
        public string Info
        {
            get => _info;
            set => SetPropertyField(ref _info, value);
        }

        private string _formattedInfo;
        [StorableProperty()]
        public string FormattedInfo
        {
            get => _formattedInfo;
            set => SetPropertyField(ref _formattedInfo, value);
        }

        private string _info2;
        [StorableProperty()]
        public string Info2
        {
            get => _info2;
            set => SetPropertyField(ref _info2, value);
        }

        private string _formattedInfo2;
        [StorableProperty()]
        public string FormattedInfo2
        {
            get => _formattedInfo2;
            set => SetPropertyField(ref _formattedInfo2, value);
        }

        private string _info3;
        [StorableProperty()]
        public string Info3
        {
            get => _info3;
            set => SetPropertyField(ref _info3, value);
        }

        private string _formattedInfo3;
        [StorableProperty()]
        public string FormattedInfo3
        {
            get => _formattedInfo3;
            set => SetPropertyField(ref _formattedInfo3, value);
        }

        private string _shortname;
        [StorableProperty()]
        public string Shortname
        {
            get => _shortname;
            set => SetPropertyField(ref _shortname, value);
        }

        /// <summary>
        /// Tests key against the prefixes in order and assigns the first match, so a key such as
        /// NameTranslated_de still sets Name, and a key matching no prefix is ignored with nothing
        /// changed. A value that is neither a string nor null throws InvalidCastException on the
        /// cast, which is caught and written to the console with the key, leaving the property as
        /// it was. A null key throws on StartsWith and is logged the same way.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            try
            {
                if (key.StartsWith("OwnerHashcode"))
                {
                    OwnerHashcode = (string)value;
                }
                else if (key.StartsWith("TranslationCollectionHashcode"))
                {
                    TranslationCollectionHashcode = (string)value;
                }
                else if (key.StartsWith("NameTranslated"))
                {
                    Name = (string)value;
                }
                else if (key.StartsWith("FormattedNameTranslated"))
                {
                    FormattedName = (string)value;
                }
                else if (key.StartsWith("InfoTranslated"))
                {
                    Info = (string)value;
                }
                else if (key.StartsWith("FormattedInfoTranslated"))
                {
                    FormattedInfo = (string)value;
                }
                else if (key.StartsWith("Info2"))
                {
                    Info2 = (string)value;
                }
                else if (key.StartsWith("FormattedInfo2Translated"))
                {
                    FormattedInfo2 = (string)value;
                }
                else if (key.StartsWith("Info3"))
                {
                    Info3 = (string)value;
                }
                else if (key.StartsWith("FormattedInfo3Translated") || key.StartsWith("FormatedInfo3Translated"))
                {
                    FormattedInfo3 = (string)value;
                }
                else if (key.StartsWith("ShortnameTranslated"))
                {
                    Shortname = (string)value;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString() + $"{Environment.NewLine}Key = {key}");
            }
        }
    }
}
