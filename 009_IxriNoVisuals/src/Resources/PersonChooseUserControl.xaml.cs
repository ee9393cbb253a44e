/*
 * Lets the user pick a customer or supplier and shows that person's name in a read-only style text
 * box. Initialize stores the data collection, the person type and an optional client, translates
 * the label and tooltip, and wires the choose and clear buttons. Choosing goes through a static
 * manager shared by every instance of the control. The manager creates a dialog handler; if the
 * dialog reports Saved, its person is assigned to SelectedItem, and the setter redraws the text
 * box. IsValid adds a type-specific error message when no person is selected.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PersonChooseUserControl.xaml
    /// </summary>
    public partial class PersonChooseUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Person _selectedItem;
        /// <summary>
        /// This is compared with the PersonType.SUPPLIER and CUSTOMER constants. Any other value is
        /// treated as a customer in both Translate and IsValid.
        /// </summary>
        string _personType;
        /// <summary>
        /// This is passed to the dialog handler's ForClient and may stay null.
        /// </summary>
        Client _client; // Optional

        #region SINGLETON as PersonChooseManager

        /// <summary>
        /// Static, so one manager serves all instances. While it is null, the choose button
        /// silently does nothing.
        /// </summary>
        private static IPersonChooseManager _personChooseManager;

        public static IPersonChooseManager PersonChooseManager
        {
            get { return _personChooseManager; }

            set { _personChooseManager = value; }
        }
        #endregion

        /// <summary>
        /// This is read only inside Initialize, so it must be set before Initialize is called. A
        /// value of zero or less keeps the width defined in the XAML.
        /// </summary>
        public int LabelWidth { get; set; }
        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public Person SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // Every assignment redraws the text box, including null or the same person. This
                // reads translations, so Initialize must have run first.
                RenderFormPerson(value);
            }
        }

        public PersonChooseUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="labelTranslationKey">The label translation key.</param>
        /// <param name="personType">Type of the person.</param>
        /// <param name="client">The client.</param>
        public void Initialize(DataCollection dataCollection, string labelTranslationKey="FormCustomer", string personType="CUSTOMER", Client client=null)
        {
            _dataCollection = dataCollection;
            _personType = personType;
            _client = client;

            Translate(dataCollection, labelTranslationKey, personType);

            if (LabelWidth > 0)
            {
                LabelPerson.Width = LabelWidth;
            }

            // These are assignments rather than +=, so a repeated Initialize replaces the handlers
            // instead of stacking them.
            ImageChoosePerson.Click = ImageChoosePerson_MouseLeftButtonUp;
            ImageClearPerson.Click = ImageClearPerson_MouseLeftButtonUp;
        }

        /// <summary>
        /// Translates the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="labelTranslationKey">The label translation key.</param>
        /// <param name="personType">Type of the person.</param>
        private void Translate(DataCollection dataCollection, string labelTranslationKey, string personType)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelPerson, labelTranslationKey);

            // Placeholder text, shown until a person is chosen.
            TextBoxPerson.Text = translator.TranslateCode("InfoNoticeChoosePerson");
            switch (personType)
            {
                case PersonType.SUPPLIER:
                    translator.TranslateToolTipOfButton(ImageChoosePerson, "ToolTipButtonChooseSupplier");
                    break;
                case PersonType.CUSTOMER:
                // CUSTOMER and any unrecognised type share the customer tooltip.
                default:
                    translator.TranslateToolTipOfButton(ImageChoosePerson, "ToolTipButtonChooseCustomer");
                    break;
            }
        }

        /// <summary>
        /// Enables the read only form.
        /// </summary>
        /// <param name="isReadOnly">The is read only.</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            TextBoxPerson.IsEnabled = !isReadOnly;
            ImageChoosePerson.IsEnabled = !isReadOnly;
            ImageClearPerson.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Renders the form person.
        /// </summary>
        /// <param name="person">The person.</param>
        public void RenderFormPerson(Person person)
        {
            // Resetting first means a null person leaves the placeholder text showing.
            ResetFormPerson();

            if (person != null)
            {
                TextBoxPerson.Text = person.CompanyFirstnameLastname;
            }
        }


        private void ResetFormPerson()
        {
            TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid(ref string errorMessage)
        {
            // Seeding the builder with the incoming text lets messages accumulate across controls.
            // For example, "A" followed by a newline stays in front of the appended error line. A
            // null message starts out empty.
            var sb = new StringBuilder(errorMessage);
            bool isValid = true;

            if (SelectedItem == null)
            {
                isValid = false;
                switch (_personType)
                {
                    case PersonType.SUPPLIER:
                        sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSupplier"));
                        break;
                    case PersonType.CUSTOMER:
                    default:
                        sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCustomer"));
                        break;
                }
            }

            // The message is written back even when valid; in that case the content is unchanged.
            errorMessage = sb.ToString();
            return isValid;
        }

        private void ImageChoosePerson_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_personChooseManager != null)
                {
                    var handler = _personChooseManager.CreateNewPersonChooseHandler(_dataCollection, PersonType.GetType(_personType));
                    handler.UseCenterScreenAsWindowStartupLocation(true);
                    // The client is set before ShowDialog so that the dialog can use it.
                    handler.ForClient = _client;

                    // This blocks until the dialog closes.
                    handler.ShowDialog();

                    // Only a saved result replaces the selection; a cancelled dialog keeps the
                    // previous person.
                    if (handler.Saved)
                    {
                        SelectedItem = handler.CurrentPerson;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the selection stays as it was before the click.
                ex.Log();
            }
        }

        private void ImageClearPerson_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // This goes through the setter, which restores the placeholder text; IsValid then
                // reports the control as invalid.
                SelectedItem = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
