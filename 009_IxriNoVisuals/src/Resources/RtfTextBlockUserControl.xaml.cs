using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Export;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A formatted text editor that reads and writes its content as RTF.
    /// </summary>
    public partial class RtfTextBlockUserControl : UserControl
    {
        public RtfTextBlockUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// showToolbar shows bold, italic, underline and bullets above the text. A predefined text
        /// is filled in, formatted by textSettings when given.
        /// </summary>
        public void Initialize(DataCollection dataCollection, bool showToolbar = false, string predefinedText = null, TextSettings textSettings = null)
        {
            RichTextBoxText.Language = XmlLanguage.GetLanguage(dataCollection.Configuration.TranslationCollection.IsoCode);
            PanelToolbar.Visibility = showToolbar ? Visibility.Visible : Visibility.Collapsed;

            if (predefinedText != null)
            {
                if (textSettings != null)
                    SetRtfText(textSettings.ApplyTextSettings(predefinedText));
                else
                    SetPlainText(predefinedText);
            }
        }

        public bool IsReadOnly
        {
            get => RichTextBoxText.IsReadOnly;
            set => RichTextBoxText.IsReadOnly = value;
        }

        /// <summary>
        /// False keeps the text on one paragraph: Enter adds no line.
        /// </summary>
        public bool Multiline
        {
            get => RichTextBoxText.AcceptsReturn;
            set => RichTextBoxText.AcceptsReturn = value;
        }

        /// <summary>
        /// The whole document.
        /// </summary>
        public TextRange RtfTextRange => new TextRange(RichTextBoxText.Document.ContentStart, RichTextBoxText.Document.ContentEnd);

        /// <summary>
        /// The document as RTF bytes; null empties the editor.
        /// </summary>
        public byte[] RtfTextDocument
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    RtfTextRange.Save(stream, DataFormats.Rtf);
                    return stream.ToArray();
                }
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    RichTextBoxText.Document.Blocks.Clear();
                    return;
                }
                using (var stream = new MemoryStream(value))
                {
                    RtfTextRange.Load(stream, DataFormats.Rtf);
                }
            }
        }

        public string GetRtfText()
        {
            return Encoding.UTF8.GetString(RtfTextDocument);
        }

        /// <summary>
        /// Text that is no RTF document is shown as plain text; null or empty empties the editor.
        /// </summary>
        public void SetRtfText(string rtfText)
        {
            if (string.IsNullOrEmpty(rtfText))
                RichTextBoxText.Document.Blocks.Clear();
            else if (rtfText.TrimStart().StartsWith(@"{\rtf"))
                RtfTextDocument = Encoding.UTF8.GetBytes(rtfText);
            else
                SetPlainText(rtfText);
        }

        /// <summary>
        /// The text without formatting and without the final paragraph break.
        /// </summary>
        public string GetPlainText()
        {
            return RtfTextRange.Text.TrimEnd('\r', '\n');
        }

        private void SetPlainText(string text)
        {
            RichTextBoxText.Document.Blocks.Clear();
            RichTextBoxText.Document.Blocks.Add(new Paragraph(new Run(text)));
        }
    }
}
