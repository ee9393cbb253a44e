using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for PasswordGenericUserControlElement.xaml
    /// </summary>
    public partial class PasswordGenericUserControlElement : UserControl,IGenericUserControlElement<string>
    {
        private string _value;

        private bool _isRequired;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PasswordGenericUserControlElement" /> class.
        /// </summary>
        public PasswordGenericUserControlElement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            // While the box still holds the fixed mask, the user has not typed anything, so the
            // stored value is returned unchanged; any other content is encrypted before it is
            // handed out.
            get => PasswordBox.Password != "☺☺☺☺"
                ? IxriNo.DataWarehouse.Controller.Encrypter.EncryptString(PasswordBox.Password)
                : _value;
            set
            {
                _value = value;
                // The mask is shown only for a real stored value; null, empty or the common
                // placeholder leave the box as it was, so the getter then encrypts whatever the
                // box holds.
                if (!string.IsNullOrEmpty(_value) && _value != "ENCRYPTED_COMMON_PASSWORD_PLACEHOLDER")
                {
                    PasswordBox.Password = "☺☺☺☺";
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the label.
        /// </summary>
        /// <value>
        /// The width of the label.
        /// </value>
        public double LabelWidth { get; set; } = 140;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is required.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is required; otherwise, <c>false</c>.
        /// </value>
        public bool IsRequired
        {
            get => _isRequired;
            // Required fields are marked by a bold label; this is the only visual cue.
            set
            {
                _isRequired = value;
                if (_isRequired)
                    Label.FontWeight = FontWeights.Bold;
                else
                    Label.FontWeight = FontWeights.Regular;
            }
        }

        ///<inheritdoc/>
        public string LabelText { get; set; }
        ///<inheritdoc/>
        public string BindingPath { get; set; }

        ///<inheritdoc/>
        public void AugmentForm(object target)
        {
            Value = (string)target.GetPropertyByPath(BindingPath);
        }

        ///<inheritdoc/>
        public bool Validate(ref string errorMessage)
        {
            if (IsRequired && string.IsNullOrEmpty(Value))
            {
                // The message is appended to what earlier elements already wrote, one line per
                // failure, with colons removed from the translated label.
                var errorMessageBuilder = new StringBuilder(errorMessage);
                errorMessageBuilder.AppendLine(string.Format(
                    DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(
                        "ErrorMessageStringPropertyRequired"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText).Replace(":", "")));
                errorMessage = errorMessageBuilder.ToString();
                return false;
            }
            return true;
        }

        ///<inheritdoc/>
        public void Save(object target)
        {
            target.SetPropertyByPath(BindingPath, Value);
        }

        ///<inheritdoc/>
        public void Refresh()
        {
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }
    }
}
