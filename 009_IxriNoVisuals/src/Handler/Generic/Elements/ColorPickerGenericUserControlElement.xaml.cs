/*
 * Edits a colour stored as a string on a target object, behind the generic form element contract.
 * AugmentForm translates the picker's headers and pulls the string through BindingPath into Value,
 * whose setter parses it into the picker's selected colour. Save writes the picker's colour back
 * as a hex string through the same path. Validate rejects a missing colour only when IsRequired is
 * set, and the label turns bold while it is set. Refresh applies LabelWidth and the translated
 * label text.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Text;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for ColorPickerGenericControlElement.xaml
    /// </summary>
    public partial class ColorPickerGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        public double LabelWidth { get; set; } = 140.0;
        public ColorPickerGenericUserControlElement()
        {
            this.InitializeComponent();
        }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }


        /// <summary>
        /// With no colour selected the getter returns null rather than a hex string; Validate
        /// treats that as missing and Save writes it to the target as null.
        /// </summary>
        public string Value { get => ColorPicker.SelectedColor.HasValue ? IxriNo.DataWarehouse.Controller.Extensions.ToHexString(ColorPicker.SelectedColor.Value) : null; 
            set
            {
                // A null string clears the selection instead of being parsed.
                if (value == null)
                {
                    this.ColorPicker.SelectedColor = null;
                    return;
                }
                try
                {
                    // Any value FromHtml cannot parse falls into the catch.
                    var mediaColor = ColorTranslator.FromHtml(value).ToMediaColor();
                    this.ColorPicker.SelectedColor = mediaColor;

                }
                catch
                {
                    this.ColorPicker.SelectedColor = ColorTranslator.FromHtml(null).ToMediaColor();
                }
            }
        }
        private bool _isRequired;

        public bool IsRequired
        {
            get => this._isRequired;
            set
            {
                this._isRequired = value;
                if (this._isRequired)
                    this.Label.FontWeight = System.Windows.FontWeights.Bold;
                else
                    this.Label.FontWeight = System.Windows.FontWeights.Regular;
            }
        }
        public void AugmentForm(object target)
        {
            this.ColorPicker.AvailableColorsHeader = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridAvailableColors");
            this.ColorPicker.StandardColorsHeader = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridDefaultColors");

            // The bound property must hold a string or null, because the cast throws on any other
            // type. Assigning through Value runs the parsing setter.
            this.Value = (string)target.GetPropertyByPath(this.BindingPath);
        }

        public bool Validate(ref string errorMessage)
        {
            if (this.IsRequired && string.IsNullOrEmpty(this.Value))
            {
                var sb = new StringBuilder(errorMessage);
                // The translated template is formatted with the label's translation minus any
                // colons, so a label translating to "Color:" yields "Color". Appending to a
                // builder seeded with errorMessage keeps any earlier lines.
                sb.AppendLine(string.Format(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                    .GetTranslation("ErrorMessageStringPropertyRequired"),
                    IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                        .GetTranslation(this.LabelText).Replace(":", "")));
                errorMessage = sb.ToString();
                return false;
            }

            return true;
        }

        public void Save(object target)
        {
            target.SetPropertyByPath(this.BindingPath, this.Value);
        }

        public void Refresh()
        {
            Label.Width = LabelWidth;
            this.Label.Content = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                .GetTranslation(this.LabelText);
        }
    }
}
