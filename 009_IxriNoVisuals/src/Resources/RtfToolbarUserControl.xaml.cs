/*
 * Edits the formatting of a TextSettings object through font, size, style, alignment and colour
 * controls. Initialize fills the choices: culture, alignment button captions, the installed font
 * family names sorted by name, and a fixed list of point sizes. AugmentForm copies a TextSettings
 * object into the controls, and Save writes the controls back into one, keeping the font name,
 * size, alignment or colour whenever the form holds no usable value for it. FontName, FontSize and
 * Alignment read and set the same controls. FontSize and Alignment fall back to a private field
 * that holds the value last set through the property. AugmentForm picks the font by name among the
 * items Initialize loaded, so Initialize runs first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Edits the text formatting of a TextSettings object: font, size, bold, italic, underline,
    /// alignment and colour. The colour picker is hidden unless a caller shows it.
    /// </summary>
    public partial class RtfToolbarUserControl : UserControl
    {
        public RtfToolbarUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            // Each alignment button carries its own TemplateColumn.Alignment value as content, and
            // the justify button maps to Stretch.
            ButtonAlignmentLeft.Content = TemplateColumn.Alignment.Left;
            ButtonAlignmentCenter.Content = TemplateColumn.Alignment.Center;
            ButtonAlignmentRight.Content = TemplateColumn.Alignment.Right;
            ButtonAlignmentJustify.Content = TemplateColumn.Alignment.Stretch;

            // The items are plain Source strings, so FontName, AugmentForm and Save compare fonts
            // by name.
            ComboBoxFontFamily.ItemsSource = Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(f => f).ToList();
            // FontSize and Save parse the box's Text rather than its selected item, so the box's
            // current text counts, not only an item from this list.
            ComboBoxFontSize.ItemsSource = new double[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 36, 48, 72 };
        }

        /// <summary>
        /// The font chosen in the font box.
        /// </summary>
        public string FontName
        {
            // With nothing selected, or with a selected item that is not a string, this reads as
            // null.
            get => ComboBoxFontFamily.SelectedItem as string;
            set => ComboBoxFontFamily.SelectedItem = value;
        }

        /// <summary>
        /// The size in the size box (not the control's own font size); a text that is no positive
        /// number reads as the size last set.
        /// </summary>
        public new double FontSize
        {
            // The text is parsed in the current culture, so with a comma as decimal separator
            // "10,5" reads as 10.5. Text such as "abc", "0" or "-3" falls back to _fontSize.
            get => double.TryParse(ComboBoxFontSize.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var fontSize) && fontSize > 0 ? fontSize : _fontSize;
            set
            {
                _fontSize = value;
                // The number is written in the current culture so that the getter's parse reads it
                // back.
                ComboBoxFontSize.Text = value.ToString(CultureInfo.CurrentCulture);
            }
        }
        /// <summary>
        /// Holds only the value set through FontSize; AugmentForm writes the box directly and
        /// leaves this field unchanged, so it starts at 0.
        /// </summary>
        private double _fontSize;

        /// <summary>
        /// The checked alignment button; with none checked, the alignment last set.
        /// </summary>
        public TemplateColumn.Alignment Alignment
        {
            get
            {
                // The buttons are tested in the order left, center, right, justify, so the first
                // checked one wins if several are checked.
                if (ButtonAlignmentLeft.IsChecked == true)
                    return TemplateColumn.Alignment.Left;
                if (ButtonAlignmentCenter.IsChecked == true)
                    return TemplateColumn.Alignment.Center;
                if (ButtonAlignmentRight.IsChecked == true)
                    return TemplateColumn.Alignment.Right;
                if (ButtonAlignmentJustify.IsChecked == true)
                    return TemplateColumn.Alignment.Stretch;
                return _alignment;
            }
            set
            {
                // Exactly the matching button gets checked. A value other than the four leaves all
                // of them unchecked, and the getter then returns this stored value.
                _alignment = value;
                ButtonAlignmentLeft.IsChecked = value == TemplateColumn.Alignment.Left;
                ButtonAlignmentCenter.IsChecked = value == TemplateColumn.Alignment.Center;
                ButtonAlignmentRight.IsChecked = value == TemplateColumn.Alignment.Right;
                ButtonAlignmentJustify.IsChecked = value == TemplateColumn.Alignment.Stretch;
            }
        }
        private TemplateColumn.Alignment _alignment;

        /// <summary>
        /// A stored alignment outside the four leaves every alignment button unchecked, and the
        /// fallback fields of FontSize and Alignment keep their old values.
        /// </summary>
        public void AugmentForm(TextSettings textSettings)
        {
            ComboBoxFontFamily.SelectedItem = textSettings.FontName;
            ComboBoxFontSize.Text = textSettings.FontSize.ToString(CultureInfo.CurrentCulture);
            ButtonBold.IsChecked = textSettings.IsBold;
            ButtonItalic.IsChecked = textSettings.IsItalic;
            ButtonUnderlined.IsChecked = textSettings.IsUnderlined;
            ButtonAlignmentLeft.IsChecked = textSettings.Alignment == TemplateColumn.Alignment.Left;
            ButtonAlignmentCenter.IsChecked = textSettings.Alignment == TemplateColumn.Alignment.Center;
            ButtonAlignmentRight.IsChecked = textSettings.Alignment == TemplateColumn.Alignment.Right;
            ButtonAlignmentJustify.IsChecked = textSettings.Alignment == TemplateColumn.Alignment.Stretch;
            // The System.Drawing colour of the settings is copied channel by channel into a WPF
            // colour, alpha included.
            var color = textSettings.FontColor;
            ColorPicker.SelectedColor = Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Writes the form into textSettings; a font size that is no positive number is left as it
        /// was.
        /// </summary>
        public void Save(TextSettings textSettings)
        {
            // No selection leaves textSettings.FontName unchanged.
            if (ComboBoxFontFamily.SelectedItem is string fontName)
                textSettings.FontName = fontName;
            // Same test as the FontSize getter, but without the fallback: an unusable text leaves
            // textSettings.FontSize as it was.
            if (double.TryParse(ComboBoxFontSize.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var fontSize) && fontSize > 0)
                textSettings.FontSize = fontSize;
            // An unchecked or indeterminate (null) style button both count as off.
            textSettings.IsBold = ButtonBold.IsChecked == true;
            textSettings.IsItalic = ButtonItalic.IsChecked == true;
            textSettings.IsUnderlined = ButtonUnderlined.IsChecked == true;
            // When no alignment button is checked, textSettings.Alignment keeps its value.
            if (ButtonAlignmentLeft.IsChecked == true)
                textSettings.Alignment = TemplateColumn.Alignment.Left;
            else if (ButtonAlignmentCenter.IsChecked == true)
                textSettings.Alignment = TemplateColumn.Alignment.Center;
            else if (ButtonAlignmentRight.IsChecked == true)
                textSettings.Alignment = TemplateColumn.Alignment.Right;
            else if (ButtonAlignmentJustify.IsChecked == true)
                textSettings.Alignment = TemplateColumn.Alignment.Stretch;
            // When the picker holds no colour, the font colour is left unchanged; otherwise it is
            // converted back to System.Drawing channel by channel.
            if (ColorPicker.SelectedColor is Color color)
                textSettings.FontColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
