/*
 * Binds a string property of a target object, found by BindingPath, to a labelled text box. A
 * caller sets LabelText, BindingPath and IsRequired. It calls Refresh to show the translated
 * label, AugmentForm to load the text, and Validate before Save to write it back.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for StringGenericUserControlElement.xaml
    /// </summary>
    public partial class StringGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        public double LabelWidth { get; set; } = 140;

        public StringGenericUserControlElement()
        {
            InitializeComponent();
        }

        public string LabelText { get; set; }
        public string BindingPath { get; set; }
        public string Value
        {
            get => TextBox.Text;
            set => TextBox.Text = value;
        }

        /// <summary>
        /// Backs IsRequired; the setter also bolds or unbolds the label so required fields stand
        /// out.
        /// </summary>
        private bool _isRequired;

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                if (_isRequired)
                    Label.FontWeight = FontWeights.Bold;
                else
                    Label.FontWeight = FontWeights.Regular;
            }
        }

        public void AugmentForm(object target)
        {
            Value = (string)target.GetPropertyByPath(BindingPath);
        }


        /// <summary>
        /// A required field fails only when null or empty; a value of spaces passes. On failure one
        /// translated line, with colons removed from the label, is appended to errorMessage, so
        /// several elements can gather messages in one text.
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            if (IsRequired && string.IsNullOrEmpty(Value))
            {
                var errorSb = new StringBuilder(errorMessage);
                errorSb.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageStringPropertyRequired"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText).Replace(":", "")));
                errorMessage = errorSb.ToString();
                return false;
            }
            return true;
        }


        public void Save(object target)
        {
            target.SetPropertyByPath(BindingPath, Value);
        }

        /// <summary>
        /// Sizes the first grid column and the label to LabelWidth.
        /// </summary>
        public void Refresh()
        {
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }
    }
}
