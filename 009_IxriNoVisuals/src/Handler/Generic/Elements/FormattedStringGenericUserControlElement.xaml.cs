/*
 * Edits text that is kept on the target object in two forms: plain text under BindingPath and RTF
 * under FormattedBindingPath. The rich text box is the only store: Value reads its plain text, and
 * FormattedValue reads and writes its RTF. AugmentForm fills the box from the formatted property,
 * and Save writes both forms, taken from the same content, back to the target. Validate tests the
 * plain text when IsRequired is set.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// FormattedStringGenericUserControlElement.xaml 的交互逻辑
    /// </summary>
    public partial class FormattedStringGenericUserControlElement : UserControl, IGenericUserControlElement<String>
    {
        public double LabelWidth { get; set; } = 140.0;
        public FormattedStringGenericUserControlElement()
        {
            this.InitializeComponent();
        }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }

        /// <summary>
        /// Path of the target property that holds the RTF form of the same content, read and
        /// written alongside BindingPath.
        /// </summary>
        public string FormattedBindingPath { get; set; }

        public String Value
        {
            get => this.TextBox.GetPlainText();
            set
            {
            }
        }

        public String FormattedValue
        {
            // The RTF markup that Save stores under FormattedBindingPath.
            get => this.TextBox.GetRtfText();
            set
            {
                this.TextBox.SetRtfText(value);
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
                    this.Label.FontWeight = FontWeights.Bold;
                else
                    this.Label.FontWeight = FontWeights.Regular;
            }
        }

        public void AugmentForm(object target)
        {

            this.Value = (String)target.GetPropertyByPath(this.BindingPath);
            // The stored RTF is what populates the box; the cast admits only a string or null.
            this.FormattedValue = (string)target.GetPropertyByPath(this.FormattedBindingPath);
        }

        public bool Validate(ref string errorMessage)
        {
            if (this.IsRequired && string.IsNullOrEmpty(this.Value))
            {
                var sb = new StringBuilder(errorMessage);
                sb.AppendLine(string.Format(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                    .GetTranslation("ErrorMessageStringPropertyRequired"), IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(this.LabelText).Replace(":", "")));
                errorMessage = sb.ToString();
                return false;
            }

            return true;
        }

        public void Save(object target)
        {
            // Both forms are read from the box at save time, so the plain text and the RTF
            // describe the same content.
            target.SetPropertyByPath(this.BindingPath, this.Value);
            target.SetPropertyByPath(this.FormattedBindingPath, this.FormattedValue);
        }


        public void Refresh()
        {
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            this.Label.Content = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                .GetTranslation(this.LabelText);
        }
    }
}
