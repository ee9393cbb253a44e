/*
 * Wraps a WPF combo box as a labelled form element that copies one property of a target object,
 * found by BindingPath, into the selection and back. A caller sets LabelText, LabelWidth,
 * BindingPath and the items. It calls Refresh to show the label, AugmentForm to load the
 * selection, Validate to check it and Save to write it back. Labels and error texts come from the
 * translation collection of DataCollection.CurrentInstance.
 */
using IxriNo.DataWarehouse;
using System.Collections;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for ComboBoxGenericUserControlElement.xaml
    /// </summary>
    public partial class ComboBoxGenericUserControlElement : UserControl, IGenericUserControlElement<object>
    {
        public double LabelWidth { get; set; } = 140;

        public ComboBoxGenericUserControlElement()
        {
            InitializeComponent();
        }

        public string LabelText { get; set; }

        public string BindingPath { get; set; }

        public object Value
        {
            get => ComboBox.SelectedItem;
            set => ComboBox.SelectedItem = value;
        }

        public object DefaultValue { get; set; }

        public IEnumerable ItemsSource
        {
            get => ComboBox.ItemsSource;
            set => ComboBox.ItemsSource = value;
        }

        /// <summary>
        /// Clearing ItemsSource first makes the combo box rebuild its items even when source is the
        /// same collection instance. The earlier selection is dropped, and selected is restored
        /// only if the new items contain it.
        /// </summary>
        public void RefreshItemsSource(IEnumerable source, object selected = null)
        {
            ComboBox.ItemsSource = null;
            ComboBox.ItemsSource = source;

            if (selected != null && ComboBox.Items.Contains(selected))
                ComboBox.SelectedItem = selected;

            Refresh();
        }

        private bool _isRequired;
        /// <summary>
        /// Setting it also switches the label between bold and regular, so required fields stand
        /// out; Validate reads the flag.
        /// </summary>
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
        /// If the loaded value is null or not among the items, SelectedItem stays null, so
        /// DefaultValue is tried next; a default that is also missing leaves nothing selected.
        /// </summary>
        public void AugmentForm(object target)
        {
            Value = target.GetPropertyByPath(BindingPath);
            if (Value == null)
                Value = DefaultValue;
        }


        /// <summary>
        /// On failure one translated line is appended to errorMessage, keeping earlier text, so
        /// several elements can gather errors in one message; colons are stripped from the label,
        /// e.g. "Unit:" becomes "Unit".
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            if (IsRequired && Value == null)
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
        /// LabelText and LabelWidth are plain properties, so changes to them show only after this
        /// runs.
        /// </summary>
        public void Refresh()
        {
            Grid.ColumnDefinitions[0].Width = new GridLength(LabelWidth);
            Label.Width = LabelWidth;
            Label.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(LabelText);
        }

        public void SetSelectionChanged(SelectionChangedEventHandler eventHandler)
        {
            ComboBox.SelectionChanged += eventHandler;
        }

        public void SetButtonNew(ICommand command)
        {
            ButtonNew.Visibility = Visibility.Visible;
            ButtonNew.Command = command;
        }
    }
}
