/*
 * Models a stored text block whose subject, plain text and formatted text are not kept on the row
 * itself. They live in a list of per-language TextBlockText children, linked through the
 * OwnerHashcode column. The properties ending in Translated read and write the entry for
 * TranslationController.CurrentUILanguage, while Subject, Text and TextFormatted do the same for
 * DefaultUILanguage; the two sets point at one entry whenever both languages are equal. Reads go
 * through GetTranslation, and writes assign onto whatever entry GetOrAddTranslation returns.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// These three flag names are the same column names that the hiding Created, Changed and
    /// IsDeleted properties below declare through ColumnOverrideName, so they have to change
    /// together.
    /// </summary>
    [StorableClass(
        TableName = "textblocks",
        CreatedDateFlag = "DateCreated",
        ChangedDateFlag = "DateChanged",
        DeletedFlag = "Deleted")]
    public class TextBlock : StorableBase
    {
        public string TextFormattedTranslated
        {
            get
            {
                // If Translations is empty or has no entry for the current UI language, the
                // null-conditional makes this getter return null instead of throwing.
                return TranslationController.GetTranslation<TextBlockText>(Translations, TranslationController.CurrentUILanguage)?.TextFormatted;
            }
            set
            {
                // Writes go through GetOrAddTranslation rather than GetTranslation, so the setter
                // never depends on an entry already existing. The other two fields of that entry
                // are left as they were.
                TranslationController.GetOrAddTranslation<TextBlockText>(Translations, TranslationController.CurrentUILanguage).TextFormatted = value;
            }
        }

        public string SubjectTranslated
        {
            get
            {
                return TranslationController.GetTranslation<TextBlockText>(Translations, TranslationController.CurrentUILanguage)?.Subject;
            }
            set
            {
                TranslationController.GetOrAddTranslation<TextBlockText>(Translations, TranslationController.CurrentUILanguage).Subject = value;
            }
        }

        public string TextTranslated
        {
            get
            {
                return TranslationController.GetTranslation<TextBlockText>(Translations, TranslationController.CurrentUILanguage)?.Text;
            }
            set
            {
                TranslationController.GetOrAddTranslation<TextBlockText>(Translations, TranslationController.CurrentUILanguage).Text = value;
            }
        }

        /// <summary>
        /// The list is stored as child rows that carry the owner's OwnerHashcode, with both
        /// child-deletion flags handed to the storage layer. The initializer keeps the list
        /// non-null on a fresh instance.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.LinkColumnInChildTable, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<TextBlockText> Translations { get; set; } = new List<TextBlockText>();

        private TextBlockGroup _textBlockGroup;
        [StorableProperty]
        public TextBlockGroup TextBlockGroup
        {
            get { return _textBlockGroup; }
            // The literal given to SetPropertyField is the property's own name, as in every setter
            // here, so renaming a property means updating its literal too.
            set { this.SetPropertyField(ref this._textBlockGroup, value, "TextBlockGroup"); }
        }

        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { this.SetPropertyField(ref this._name, value, "Name"); }
        }


        /// <summary>
        /// These use the same pattern as the Translated properties but are bound to
        /// DefaultUILanguage, so their values do not follow changes of the current UI language.
        /// </summary>
        public string Subject
        {
            get
            {
                return TranslationController.GetTranslation<TextBlockText>(Translations, TranslationController.DefaultUILanguage)?.Subject;
            }
            set
            {
                TranslationController.GetOrAddTranslation<TextBlockText>(Translations, TranslationController.DefaultUILanguage).Subject = value;
            }
        }

        public string Text
        {
            get
            {
                return TranslationController.GetTranslation<TextBlockText>(Translations, TranslationController.DefaultUILanguage)?.Text;
            }
            set
            {
                TranslationController.GetOrAddTranslation<TextBlockText>(Translations, TranslationController.DefaultUILanguage).Text = value;
            }
        }

        public string TextFormatted
        {
            get
            {
                return TranslationController.GetTranslation<TextBlockText>(Translations, TranslationController.DefaultUILanguage)?.TextFormatted;
            }
            set
            {
                TranslationController.GetOrAddTranslation<TextBlockText>(Translations, TranslationController.DefaultUILanguage).TextFormatted = value;
            }
        }

        private Enum.ProcessType _processType;
        [StorableProperty(ColumnOverrideName = "ProcessType")]
        public Enum.ProcessType ProcessType
        {
            get { return _processType; }
            set { this.SetPropertyField(ref this._processType, value, "ProcessType"); }
        }

        private ProcessVariation _processVariation;
        [StorableProperty(ColumnOverrideName = "ProcessVariation")]
        public ProcessVariation ProcessVariation
        {
            get { return _processVariation; }
            set { this.SetPropertyField(ref this._processVariation, value, "ProcessVariation"); }
        }

        private ProcessTextBlockType _processTextBlockType;
        [StorableProperty(ColumnOverrideName = "ProcessTextBlockType")]
        public ProcessTextBlockType ProcessTextBlockType
        {
            get { return _processTextBlockType; }
            set { this.SetPropertyField(ref this._processTextBlockType, value, "ProcessTextBlockType"); }
        }

        private ExportPdfType _exportPdfType;
        [StorableProperty(ColumnOverrideName = "ExportPdfType")]
        public ExportPdfType ExportPdfType
        {
            get { return _exportPdfType; }
            set { this.SetPropertyField(ref this._exportPdfType, value, "ExportPdfType"); }
        }

        private Client _client;
        [StorableProperty()]
        public Client Client
        {
            get { return _client; }
            set { this.SetPropertyField(ref this._client, value, "Client"); }
        }

        /// <summary>
        /// This hides the base property only to attach the DateCreated column. Reads and writes
        /// still go to base.Created, so both views share one value.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

        /// <summary>
        /// Fills an instance the caller already created; the ref is never reassigned. Texts are
        /// copied only in the default UI language, through setters that call GetOrAddTranslation on
        /// the clone. ExportPdfType, Client and other languages' translations are not carried over,
        /// and TextBlockGroup is shared by reference.
        /// </summary>
        public void Clone(ref TextBlock clonedTextBlock)
        {
            clonedTextBlock.TextBlockGroup = TextBlockGroup;
            clonedTextBlock.Name = this.Name;
            clonedTextBlock.TextFormatted = this.TextFormatted;
            clonedTextBlock.Text = this.Text;
            clonedTextBlock.Subject = this.Subject;
            clonedTextBlock.ProcessType = this.ProcessType;
            clonedTextBlock.ProcessVariation = this.ProcessVariation;
            clonedTextBlock.ProcessTextBlockType = this.ProcessTextBlockType;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Writes the formatted and plain text through the Translated setters, so the new block
        /// gets one translation entry, in the current UI language. The block is returned without
        /// being stored.
        /// </summary>
        public static TextBlock CreateTextBlock(Configuration configuration, DatabaseApi.Adapter.Database client, string rtfFormattedText, string text)
        {
            var textBlock = new TextBlock
            {
                TextFormattedTranslated = rtfFormattedText,
                TextTranslated = text
            };

            return textBlock;
        }

        #region Position
        /// <summary>
        /// Hands the whole copy to TranslationController.CopyTranslations, passing the text block
        /// first and the position second.
        /// </summary>
        public static void CopySaveTranslationsForPositionFromTextBlock(DataCollection dataCollection, TextBlock textBlock, Position position)
        {
            TranslationController.CopyTranslations(textBlock, position);
        }
        #endregion


    }
}
