/*
 * Binds a string property of a target object, found by BindingPath, to a labelled text box and
 * back, with an optional required check that bolds the label. Refresh shows the translated label,
 * AugmentForm loads the text, Validate checks it and Save writes it back.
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
    /// Interaction logic for TextBoxGenericUserControlElement.xaml
    /// </summary>
    public partial class TextBoxGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        public double LabelWidth { get; set; } = 140;

        public TextBoxGenericUserControlElement()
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

        public void AugmentForm(object target)
        {
            Value = (string)target.GetPropertyByPath(BindingPath);
        }

        /// <summary>
        /// Flag read by Validate; setting it switches the label between bold and regular.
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

        /// <summary>
        /// Required text made only of whitespace, e.g. "   ", fails here as well as null or empty.
        /// The message uses the label's translation without colons and is appended to errorMessage
        /// as a new line, keeping earlier messages.
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            if (IsRequired && string.IsNullOrWhiteSpace(Value))
            {
                var errorSb = new StringBuilder(errorMessage);
                errorSb.AppendLine(string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageComboBoxPropertyRequired"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText).Replace(":", "")));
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
        /// Only the label width is set; the grid column keeps its XAML width.
        /// </summary>
        public void Refresh()
        {
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }
    }
}
