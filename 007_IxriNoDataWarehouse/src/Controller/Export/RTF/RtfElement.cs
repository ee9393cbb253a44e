/*
 * Base node of the RTF object model. An element holds child Elements, a Parent, an OwnerDocument
 * and a list of RtfAttribute entries that stand for RTF control words. Some formatting properties,
 * such as the border flags, font size, bold, italic, underline, strikeout and padding, read and
 * write those attributes, so they reach the output through the serializers' attribute loops; the
 * rest are plain auto-properties. Setting OwnerDocument pushes the value down through all
 * descendants in Elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfElement
    {
        private RtfDocument _ownerDocument;

        /// <summary>
        /// Border flags map to the \brdrl, \brdrt, \brdrr and \brdrb flag attributes; true adds the
        /// keyword once and false removes it.
        /// </summary>
        public bool BorderLeft
        {
            get { return HasAttribute("brdrl"); }
            set { if (value) SetAttribute("brdrl"); else RemoveAttribute("brdrl"); }
        }

        public bool BorderTop
        {
            get { return HasAttribute("brdrt"); }
            set { if (value) SetAttribute("brdrt"); else RemoveAttribute("brdrt"); }
        }

        public bool BorderRight
        {
            get { return HasAttribute("brdrr"); }
            set { if (value) SetAttribute("brdrr"); else RemoveAttribute("brdrr"); }
        }

        public bool BorderBottom
        {
            get { return HasAttribute("brdrb"); }
            set { if (value) SetAttribute("brdrb"); else RemoveAttribute("brdrb"); }
        }

        public System.Drawing.Color BorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// Transparent stands for no background; the table serializer writes \clcbpat only for
        /// other colors.
        /// </summary>
        public System.Drawing.Color BackColor { get; set; } = System.Drawing.Color.Transparent;

        public bool Multiline
        {
            get; set;
        }
        
        public int TabWidth { get; set; }
        public int ParagraphFirstLineIndent
        {
            get;
            set;
        }

        public int LeftIndent
        {
            get;
            set;
        }

        public int Spacing
        {
            get;
            set;
        }

        public int LineSpacing
        {
            get;
            set;
        }

        public System.Windows.HorizontalAlignment HorizontalAlignment { get; set; }
        public System.Windows.VerticalAlignment VerticalAlignment { get; set; }

        public string FontName
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as \fs in whole points. The setter truncates, so 10.5 becomes 10, and the getter
        /// returns 12 when no fs attribute exists. The serializers double the value into
        /// half-points on output.
        /// </summary>
        public float FontSize
        {
            get { return GetAttributeValue("fs", 12); }
            set { SetAttribute("fs", (int)value); }
        }

        public bool Bold
        {
            get { return HasAttribute("b"); }
            set { if (value) SetAttribute("b"); else RemoveAttribute("b"); }
        }

        public bool Italic
        {
            get { return HasAttribute("i"); }
            set { if (value) SetAttribute("i"); else RemoveAttribute("i"); }
        }

        public bool Underlined
        {
            get { return HasAttribute("ul"); }
            set { if (value) SetAttribute("ul"); else RemoveAttribute("ul"); }
        }

        public bool Strikeout
        {
            get { return HasAttribute("strike"); }
            set { if (value) SetAttribute("strike"); else RemoveAttribute("strike"); }
        }

        public System.Drawing.Color TextColor
        {
            get;
            set;
        }

        public string Link
        {
            get;
            set;
        }

        public bool Superscript
        {
            get;
            set;
        }

        public bool Subscript
        {
            get;
            set;
        }

        public bool BulletedList
        {
            get;
            set;
        }

        public bool NumberedList
        {
            get;
            set;
        }

        public bool NoWordWrap
        {
            get;
            set;
        }

        public float BorderLeftWidth
        {
            get;
            set;
        }

        public float BorderRightWidth
        {
            get;
            set;
        }

        public float BorderTopWidth
        {
            get;
            set;
        }

        public float BorderBottomWidth
        {
            get;
            set;
        }

        public RtfBorderStyle BorderLeftStyle
        {
            get;
            set;
        }

        public RtfBorderStyle BorderRightStyle
        {
            get;
            set;
        }

        public RtfBorderStyle BorderTopStyle
        {
            get;
            set;
        }

        public RtfBorderStyle BorderBottomStyle
        {
            get;
            set;
        }

        /// <summary>
        /// Padding is stored in the \li, \ri, \sa and \sb attributes and reads as 0 when the
        /// attribute is absent.
        /// </summary>
        public int PaddingLeft
        {
            get { return GetAttributeValue("li", 0); }
            set { SetAttribute("li", value); }
        }

        public int PaddingRight
        {
            get { return GetAttributeValue("ri", 0); }
            set { SetAttribute("ri", value); }
        }

        public int PaddingBottom
        {
            get { return GetAttributeValue("sa", 0); }
            set { SetAttribute("sa", value); }
        }

        public int PaddingTop
        {
            get { return GetAttributeValue("sb", 0); }
            set { SetAttribute("sb", value); }
        }

        /// <summary>
        /// The setter walks the whole subtree of Elements, so assigning an owner to a branch
        /// updates every descendant currently attached.
        /// </summary>
        public RtfDocument OwnerDocument
        {
            get
            {
                return _ownerDocument;
            }
            set
            {
                _ownerDocument = value;
                foreach (var child in Elements)
                    child.OwnerDocument = value;
            }
        }

        /// <summary>
        /// Private setter; within this class only AppendChild assigns it.
        /// </summary>
        public RtfElement Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by RtfDocument.Load on elements nested deeper than a group that has just closed.
        /// </summary>
        public bool Locked
        {
            get; set;
        }

        /// <summary>
        /// Concatenates the InnerText of every child depth first; RtfText overrides it to return
        /// its own text, and an element without children gives an empty string.
        /// </summary>
        public virtual string InnerText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Elements != null)
                {
                    foreach (var element in Elements)
                    {
                        sb.Append(element.InnerText);
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns the value of the first attribute with this exact, case-sensitive name, or
        /// defaultValue when there is none; a flag attribute reports its unset Value of 0.
        /// </summary>
        public int GetAttributeValue(string name, int defaultValue)
        {
            if (Attributes.Any(a => a.Name == name))
                return Attributes.First(a => a.Name == name).Value;
            return defaultValue;
        }

        /// <summary>
        /// Unlike Elements.Add, this also sets the child's Parent and hands it this element's owner
        /// document.
        /// </summary>
        public void AppendChild(RtfElement element)
        {
            element.Parent = this;
            element.OwnerDocument = _ownerDocument;
            Elements.Add(element);
        }

        /// <summary>
        /// Overwrites the value of the first attribute with this name, leaving HasValue unchanged,
        /// or appends a new valued attribute at the end.
        /// </summary>
        public void SetAttribute(string name, int value)
        {
            if (Attributes.Any(a => a.Name == name))
                Attributes.First(a => a.Name == name).Value = value;
            else
                Attributes.Add(new RtfAttribute() { Name = name, Value = value, HasValue = true });
        }

        /// <summary>
        /// Adds a valueless flag, and does nothing if an attribute with this name already exists,
        /// valued or not.
        /// </summary>
        public void SetAttribute(string name)
        {
            if (!Attributes.Any(a => a.Name == name))
                Attributes.Add(new RtfAttribute() { Name = name, HasValue = false });
        }

        /// <summary>
        /// Removes every attribute with this name, duplicates included.
        /// </summary>
        public void RemoveAttribute(string name)
        {
            Attributes.RemoveAll(r => r.Name == name);
        }

        public bool HasAttribute(string name)
        {
            return Attributes.Any(r => r.Name == name);
        }

        public string render()
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds a plain RtfElement, whatever the runtime type, and copies the listed properties
        /// into it. Attribute-backed properties go through their setters, so FontSize always gives
        /// the copy an fs attribute (12 when the source had none). Attributes not listed here, such
        /// as padding or page keywords, are not carried over, and children, Parent, OwnerDocument
        /// and Locked stay at their defaults.
        /// </summary>
        public RtfElement Clone()
        {
            var elem = new RtfElement()
            {
                ParagraphFirstLineIndent = ParagraphFirstLineIndent,
                LeftIndent = LeftIndent,
                Spacing = Spacing,
                LineSpacing = LineSpacing,
                HorizontalAlignment = HorizontalAlignment,
                VerticalAlignment = VerticalAlignment,
                FontName = FontName,
                FontSize = FontSize,
                Bold = Bold,
                Italic = Italic,
                Underlined = Underlined,
                Strikeout = Strikeout,
                TextColor = TextColor,
                BackColor = BackColor,
                Link = Link,
                Superscript = Superscript,
                Subscript = Subscript,
                BulletedList = BulletedList,
                NumberedList = NumberedList,
                Multiline = Multiline,
                NoWordWrap = NoWordWrap,
                BorderLeft = BorderLeft,
                BorderTop = BorderTop,
                BorderRight = BorderRight,
                BorderBottom = BorderBottom,
                BorderColor = BorderColor,
                ReadText = ReadText,
                NestingLevel = NestingLevel
            };
            return elem;
        }


        internal bool ReadText = true;

        /// <summary>
        /// -1 means no level has been assigned; the locking pass in Load skips such elements.
        /// </summary>
        public int NestingLevel = -1;

        /// <summary>
        /// Kept in insertion order, which is the order in which the paragraph and table serializers
        /// write the keywords.
        /// </summary>
        public readonly List<RtfAttribute> Attributes = new List<RtfAttribute>();

        public readonly List<RtfElement> Elements = new List<RtfElement>();
    }
}
