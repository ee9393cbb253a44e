/*
 * Lets the user pick a Person for a target property through an embedded person chooser, behind the
 * generic form element contract. The first AugmentForm initialises the chooser with the current
 * data collection, LabelText and PersonType. Every call then sizes the chooser's label and loads
 * the bound Person as the selected item. Save writes the selection back through BindingPath, and
 * Validate rejects a missing selection only when IsRequired is set.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Text;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for PersonChooseUserGenericControlElement.xaml
    /// </summary>
    public partial class PersonChooseUserGenericControlElement : UserControl, IGenericUserControlElement<Person>
    {
        public double LabelWidth { get; set; } = 140.0;

        public PersonChooseUserGenericControlElement()
        {
            this.InitializeComponent();
        }

        public string LabelText { get; set; }

        public string BindingPath { get; set; }

        public string PersonType { get; set; }

        private bool _isRequired;

        /// <summary>
        /// Guards the chooser's one-time initialisation: LabelText and PersonType are read only on
        /// the first AugmentForm, and later changes to them are not passed to Initialize again.
        /// </summary>
        bool _isInitialized = false;

        /// <summary>
        /// Value has no backing field; it is the chooser's SelectedItem, with null meaning nothing
        /// is chosen.
        /// </summary>
        public Person Value { get => PersonChooseUserControl.SelectedItem; 
            set => PersonChooseUserControl.SelectedItem = value; }

        public bool IsRequired
        {
            get => this._isRequired;
            set
            {
                this._isRequired = value;
                if(this._isRequired)
                    this.PersonChooseUserControl.LabelPerson.FontWeight = System.Windows.FontWeights.Bold;
                else
                    this.PersonChooseUserControl.LabelPerson.FontWeight = System.Windows.FontWeights.Regular;
            }
        }

        public void AugmentForm(object target)
        {
            if (!_isInitialized)
            {
                this.PersonChooseUserControl.Initialize(DataWarehouse.DataCollection.CurrentInstance, LabelText, PersonType);

            }
            _isInitialized = true;

            PersonChooseUserControl.LabelPerson.Width = LabelWidth;
            // The bound property must hold a Person or null, because the cast throws on any other
            // type.
            this.Value = (Person)target.GetPropertyByPath(this.BindingPath);
        }

        public bool Validate(ref string errorMessage)
        {
            if (this.IsRequired && this.Value == null)
            {
                var sb = new StringBuilder(errorMessage);
                sb.AppendLine(string.Format(DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                    .GetTranslation("ErrorMessageStringPropertyRequired"),
                    DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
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
            // Refresh sets the label inside the chooser, not a label of this element.
            PersonChooseUserControl.LabelPerson.Width = LabelWidth;

            PersonChooseUserControl.LabelPerson.Content = DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                .GetTranslation(this.LabelText);
        }
    }
}
