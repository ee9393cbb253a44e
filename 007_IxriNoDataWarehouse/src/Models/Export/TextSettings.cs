/*
 * Holds stored text formatting settings and turns them into RTF around a piece of text. Every
 * property carries StorableProperty and writes through SetPropertyField from StorableBase.
 * ApplyTextSettings reads the current values, builds an RTF header with font and colour tables,
 * adds control words for emphasis and alignment, appends the input and then the ending from
 * RtfController.RtfBlockEnd. ExportException is a plain exception type with a parameterless and a
 * message constructor.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;

using System.Drawing;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using System;
using System.Text;

namespace IxriNo.DataWarehouse.Models.Export
{
    [StorableClass(TableName = "sys_textsettings")]
    public class TextSettings: StorableBase
    {
        /// <summary>
        /// A new instance starts at 12, which ApplyTextSettings turns into RTF half-points.
        /// </summary>
        private double _fontSize = 12;
        [StorableProperty]
        public double FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                SetPropertyField(ref _fontSize, value);
            }
        }

        private bool _isBold;
        [StorableProperty]
        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                SetPropertyField(ref _isBold, value);
            }
        }

        private bool _isItalic;
        [StorableProperty]
        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }
            set
            {
                SetPropertyField(ref _isItalic, value);
            }
        }

        private bool _isUnderlined;
        [StorableProperty]
        public bool IsUnderlined
        {
            get
            {
                return _isUnderlined;
            }
            set
            {
                SetPropertyField(ref _isUnderlined, value);
            }
        }

        /// <summary>
        /// Defaults to black; ApplyTextSettings writes its R, G and B into colour table entry 2.
        /// </summary>
        private Color _fontColor = ColorTranslator.FromHtml("#000000");
        [StorableProperty]
        public Color FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                SetPropertyField(ref _fontColor, value);
            }
        }

        /// <summary>
        /// Written unchanged as font f3 in the RTF font table.
        /// </summary>
        private string _fontName = "Calibri";
        [StorableProperty]
        public string FontName
        {
            get
            {
                return _fontName;
            }
            set
            {
                SetPropertyField(ref _fontName, value);
            }
        }

        private TemplateColumn.Alignment _alignment;
        [StorableProperty]
        public TemplateColumn.Alignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                SetPropertyField(ref _alignment, value);
            }
        }

        private TemplateColumn.VerticalAlignment _verticalAlignment;
        [StorableProperty]
        public TemplateColumn.VerticalAlignment VerticalAlignment
        {
            get
            {
                return _verticalAlignment;
            }
            set
            {
                SetPropertyField(ref _verticalAlignment, value);
            }
        }

        /// <summary>
        /// The two empty-row flags are stored but not read by ApplyTextSettings.
        /// </summary>
        private bool _createEmptyRowStart;
        [StorableProperty]
        public bool CreateEmptyRowStart
        {
            get
            {
                return _createEmptyRowStart;
            }
            set
            {
                SetPropertyField(ref _createEmptyRowStart, value);
            }
        }

        private bool _createEmptyRowEnd;
        [StorableProperty]
        public bool CreateEmptyRowEnd
        {
            get
            {
                return _createEmptyRowEnd;
            }
            set
            {
                SetPropertyField(ref _createEmptyRowEnd, value);
            }
        }


        public string ApplyTextSettings(string input)
        {
            var settingsBuilder = new StringBuilder();
            // RTF font size fs counts half-points, so the size is doubled; the int cast drops any
            // fraction first, so 10.5 becomes 10 and then 20.
            var fontSize = (((int)FontSize) * 2).ToString();

            // Opens the document group; deff2 makes font f2 the default, so text uses FontName
            // only through the f3 switch added later.
            settingsBuilder.Append("{\\rtf1\\ansi\\ansicpg1252\\uc1\\htmautsp\\deff2");
            settingsBuilder.Append(
                "{\\fonttbl{\\f0\\fcharset0 Times New Roman;}{\\f2\\fcharset0 Segoe UI;}{\\f3\\fcharset0 " + FontName +
                ";}}");
            // Colour table entries: 0 is black, 1 is white, and 2, added next, is FontColor;
            // highlight1 and cf2 below refer to these indexes.
            settingsBuilder.Append("{\\colortbl\\red0\\green0\\blue0;\\red255\\green255\\blue255;");
            settingsBuilder.Append("\\red" + FontColor.R + "\\green" + FontColor.G + "\\blue" + FontColor.B + ";");
            settingsBuilder.Append("}");
            settingsBuilder.Append("\\loch\\hich\\dbch\\pard\\plain\\ltrpar\\itap0{\\lang1031\\cf0\\ql{");
            settingsBuilder.Append("{\\highlight1\\ltrch");

            // Each set emphasis flag is switched on here and switched off again after the input.
            if (IsBold)
            {
                settingsBuilder.Append("\\b");
            }
            if (IsItalic)
            {
                settingsBuilder.Append("\\i");
            }
            if (IsUnderlined)
            {
                settingsBuilder.Append("\\ul");
            }

            // Left, Right, Center and Stretch map to ql, qr, qc and qj; any other value adds
            // nothing, leaving the ql from the prefix in effect.
            if (Alignment == TemplateColumn.Alignment.Left)
            {
                settingsBuilder.Append("\\ql");
            }
            if (Alignment == TemplateColumn.Alignment.Right)
            {
                settingsBuilder.Append("\\qr");
            }
            if (Alignment == TemplateColumn.Alignment.Center)
            {
                settingsBuilder.Append("\\qc");
            }
            if (Alignment == TemplateColumn.Alignment.Stretch)
            {
                settingsBuilder.Append("\\qj");
            }

            // Top, Center, Bottom and Justify map to vertalt, vertalc, vertalb and vertalj; other
            // values add no control word.
            if (VerticalAlignment == TemplateColumn.VerticalAlignment.Top)
            {
                settingsBuilder.Append("\\vertalt");
            }
            if (VerticalAlignment == TemplateColumn.VerticalAlignment.Center)
            {
                settingsBuilder.Append("\\vertalc");
            }
            if (VerticalAlignment == TemplateColumn.VerticalAlignment.Bottom)
            {
                settingsBuilder.Append("\\vertalb");
            }
            if (VerticalAlignment == TemplateColumn.VerticalAlignment.Justify)
            {
                settingsBuilder.Append("\\vertalj");
            }

            // Selects font f3 and colour 2; the trailing space ends the fs number, so input
            // starting with a digit is not read as part of it.
            settingsBuilder.Append("\\f3\\cf2\\fs" + fontSize + " ");
            // The input is inserted as-is, so any backslash or brace in it is read as RTF syntax.
            settingsBuilder.Append(input);

            // A space is added only when a closing switch follows, so formatted output then ends
            // its text with that space before b0, i0 or ulnone.
            if (IsBold || IsItalic || IsUnderlined)
            {
                settingsBuilder.Append(" ");
            }

            if (IsBold)
            {
                settingsBuilder.Append("\\b0");
            }
            if (IsItalic)
            {
                settingsBuilder.Append("\\i0");
            }
            if (IsUnderlined)
            {
                settingsBuilder.Append("\\ulnone");
            }
            // Four groups are still open at this point: the document group, two from the prefix
            // and the highlight group; the ending comes from RtfController.RtfBlockEnd.
            settingsBuilder.Append(RtfController.RtfBlockEnd);

            return settingsBuilder.ToString();
        }
    }

    public class ExportException : Exception
    {
        public ExportException()
        {
        }

        public ExportException(string message)
            : base(message)
        {
        }
    }
}
