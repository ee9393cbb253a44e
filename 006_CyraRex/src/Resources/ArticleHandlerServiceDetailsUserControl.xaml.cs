/*
 * A WPF user control edits the service fields of an article instance: delivery date,
 * warranty-until date, owner person, maintenance-contract flag, warranty supplier and retail
 * partner. The host calls Initialize first, which stores the owner window, data collection and
 * type, translates the texts, wires the click handlers and applies the restriction checks.
 * AugmentForm copies an ArticleInstance into the controls and Save writes them back. Person and
 * supplier travel through SelectedPerson and SelectedSupplier rather than through the text boxes.
 * Each click handler opens a modal dialog owned by the stored window, updates the selection only
 * when the dialog reports Saved, and logs any exception instead of rethrowing it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Controller;
using CyraRex.Buttons;
using CyraRex.Handler;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerServiceDetailsUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerServiceDetailsUserControl : UserControl
    {
        /// <summary>
        /// Set as Owner of every dialog opened here; stays null until Initialize runs.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Used for translation, for the dialogs and for GetPerson lookups; a handler that runs
        /// before Initialize throws here, and its catch only logs the exception.
        /// </summary>
        private DataCollection _dataCollection;
        private IxriNo.DataWarehouse.Models.Enum.ArticleType _type;

        /// <summary>
        /// Save takes article.Person from this property; TextBoxCustomer only shows its ToString
        /// text.
        /// </summary>
        public Person SelectedPerson { get; set; }
        /// <summary>
        /// Save takes article.ServiceWarrantyForSupplier from this property; TextBoxSupplier only
        /// displays it.
        /// </summary>
        public Supplier SelectedSupplier { get; set; }

        public ArticleHandlerServiceDetailsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are added with +=, so each further call adds another subscription, and one
        /// click then opens the dialog once per call.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            // Translate fills both text boxes with a prompt text, which AugmentForm later replaces
            // with a name or an empty string.
            Translate(dataCollection);

            // The customer-area buttons and the three drop-down entries all feed SelectedPerson;
            // the entries differ only in the PersonType of the new person: Customer, Supplier or
            // Crew.
            ImageEditCustomer.Click += new RoutedEventHandler(ImageEditOwner_MouseLeftButtonUp);
            ImageChooseCustomer.Click += new RoutedEventHandler(ImageChooseOwner_MouseLeftButtonUp);
            DropDownButtonThinNewPerson.NewCustomerButton.Click += new RoutedEventHandler(ImageNewOwnerCustomer_MouseLeftButtonUp);
            DropDownButtonThinNewPerson.NewSupplierButton.Click += new RoutedEventHandler(ImageNewOwnerSupplier_MouseLeftButtonUp);
            DropDownButtonThinNewPerson.NewCrewButton.Click += new RoutedEventHandler(ImageNewOwnerCrew_MouseLeftButtonUp);

            // These three buttons feed SelectedSupplier instead of SelectedPerson.
            ImageNewSupplier.Click += new RoutedEventHandler(ImageNewSupplier_MouseLeftButtonUp);
            ImageEditSupplier.Click += new RoutedEventHandler(ImageEditSupplier_MouseLeftButtonUp);
            ImageChooseSupplier.Click += new RoutedEventHandler(ImageChooseSupplier_MouseLeftButtonUp);

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Passes each control to RestrictionController with OwnerType.ArticleInstance and a field
        /// name; every control of one field shares that name. For example, the label, text box and
        /// three buttons of the warranty supplier all use ServiceWarrantyForSupplier.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelCustomer, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(TextBoxCustomer, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(ImageChooseCustomer, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(DropDownButtonThinNewPerson, OwnerType.ArticleInstance, "Person");
            RestrictionController.EnableRestrictionChecks(ImageEditCustomer, OwnerType.ArticleInstance, "Person");

            RestrictionController.EnableRestrictionChecks(LabelMaintenanceContract, OwnerType.ArticleInstance, "MaintenanceContract");
            RestrictionController.EnableRestrictionChecks(CheckBoxMaintenanceContract, OwnerType.ArticleInstance, "MaintenanceContract");

            RestrictionController.EnableRestrictionChecks(LabelServiceDeliveredAtDate, OwnerType.ArticleInstance, "ServiceDeliveredAtDate");
            RestrictionController.EnableRestrictionChecks(DatePickerServiceDeliveredAtDate, OwnerType.ArticleInstance, "ServiceDeliveredAtDate");

            RestrictionController.EnableRestrictionChecks(LabelWarrantyForSupplier, OwnerType.ArticleInstance, "ServiceWarrantyForSupplier");
            RestrictionController.EnableRestrictionChecks(TextBoxSupplier, OwnerType.ArticleInstance, "ServiceWarrantyForSupplier");
            RestrictionController.EnableRestrictionChecks(ImageChooseSupplier, OwnerType.ArticleInstance, "ServiceWarrantyForSupplier");
            RestrictionController.EnableRestrictionChecks(ImageNewSupplier, OwnerType.ArticleInstance, "ServiceWarrantyForSupplier");
            RestrictionController.EnableRestrictionChecks(ImageEditSupplier, OwnerType.ArticleInstance, "ServiceWarrantyForSupplier");

            RestrictionController.EnableRestrictionChecks(LabelWebServiceWarrantyUntilDate, OwnerType.ArticleInstance, "ServiceWarrantyUntilDate");
            RestrictionController.EnableRestrictionChecks(DatePickerServiceWarrantyUntilDate, OwnerType.ArticleInstance, "ServiceWarrantyUntilDate");

            RestrictionController.EnableRestrictionChecks(LabelRetailpartner, OwnerType.ArticleInstance, "ServiceRetailpartner");
            RestrictionController.EnableRestrictionChecks(TextBoxRetailpartner, OwnerType.ArticleInstance, "ServiceRetailpartner");
        }

        /// <summary>
        /// Gets the translator for the current data collection and sets label and button captions
        /// from translation keys.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(LabelServiceDeliveredAtDate, "FormServiceDeliveredAtDate");
            translator.TranslateLabel(LabelWebServiceWarrantyUntilDate, "FormServiceWarrantyUntilDate");

            translator.TranslateLabel(LabelCustomer, "FormOwner");
            translator.TranslateLabel(LabelMaintenanceContract, "FormMaintenanceContract");
            translator.TranslateLabel(LabelWarrantyForSupplier, "FormWarrantyForSupplier");
            translator.TranslateLabel(LabelRetailpartner, "FormRetailpartner");

            // The supplier box reuses the same choose-person prompt as the customer box.
            TextBoxSupplier.Text = translator.TranslateCode("InfoNoticeChoosePerson");

            translator.TranslateButton(DropDownButtonThinNewPerson.NewCustomerButton, "GridCustomer");
            translator.TranslateButton(DropDownButtonThinNewPerson.NewSupplierButton, "GridSupplier");
            translator.TranslateButton(DropDownButtonThinNewPerson.NewCrewButton, "GridCrew");

            TextBoxCustomer.Text = translator.TranslateCode("InfoNoticeChoosePerson");
        }

        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Only the two date pickers are toggled directly; the person, supplier and retail-partner
        /// controls are touched here only through the repeated EnableRestrictionChecks call.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            DatePickerServiceDeliveredAtDate.IsEnabled = !isReadOnly;
            DatePickerServiceWarrantyUntilDate.IsEnabled = !isReadOnly;

            EnableRestrictionChecks();
        }

        /// <summary>
        /// The article must not be null. Person and supplier go through the Augment helpers, so the
        /// selection properties and the displayed text change together.
        /// </summary>
        public void AugmentForm(ArticleInstance article)
        {
            DatePickerServiceDeliveredAtDate.SelectedDate = article.ServiceDeliveredAtDate;
            DatePickerServiceWarrantyUntilDate.SelectedDate = article.ServiceWarrantyUntilDate;

            TextBoxRetailpartner.Text = article.Retailpartner;

            AugmentPersonForm(article.Person);
            AugmentSupplierForm(article.ServiceWarrantyForSupplier);
        }

        /// <summary>
        /// Also sets SelectedPerson to null when given null; the text box is then emptied and the
        /// maintenance checkbox cleared.
        /// </summary>
        public void AugmentPersonForm(Person person)
        {
            SelectedPerson = person;

            if (person != null)
            {
                TextBoxCustomer.Text = person.ToString();
                // The checkbox mirrors the person's MaintenanceContract flag; Save does not write
                // it back, so here it only displays the value.
                CheckBoxMaintenanceContract.IsChecked = person.MaintenanceContract;
            }
            else
            {
                TextBoxCustomer.Text = string.Empty;
                CheckBoxMaintenanceContract.IsChecked = false;
            }
        }

        /// <summary>
        /// Same pattern as AugmentPersonForm: a null supplier clears the selection and empties the
        /// text, replacing the prompt that Translate set.
        /// </summary>
        private void AugmentSupplierForm(Supplier supplier)
        {
            SelectedSupplier = supplier;

            if (SelectedSupplier != null)
                TextBoxSupplier.Text = supplier.ToString();
            else
                TextBoxSupplier.Text = string.Empty;

        }
        /// <summary>
        /// Returns true in every case; no field of this control is checked before Save.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Empty date pickers store null dates. Person and supplier come from the selection
        /// properties, and the maintenance checkbox is not saved.
        /// </summary>
        public void Save(ArticleInstance article)
        {
            article.ServiceDeliveredAtDate = DatePickerServiceDeliveredAtDate.SelectedDate;
            article.ServiceWarrantyUntilDate = DatePickerServiceWarrantyUntilDate.SelectedDate;

            article.Person = SelectedPerson;
            article.ServiceWarrantyForSupplier = SelectedSupplier;
            article.Retailpartner = TextBoxRetailpartner.Text;
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes, so Saved and CurrentPerson are read only
        /// after the user has finished.
        /// </summary>
        private void ImageNewOwnerCustomer_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler handler = new PersonHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.PersonType.Customer);
                handler.Owner = _owner;
                handler.ShowDialog();

                // When the dialog is cancelled, Saved is false and the current owner stays
                // unchanged.
                if (handler.Saved)
                {
                    SelectedPerson = handler.CurrentPerson;
                    AugmentPersonForm(handler.CurrentPerson);
                }
            }
            catch (Exception exception)
            {
                // Any exception from opening or reading the dialog is logged through the Log
                // extension, and the form keeps its previous values.
                exception.Log();
            }
        }

        /// <summary>
        /// The new Supplier-type person becomes the owner (SelectedPerson), not the warranty
        /// supplier; that field has its own handler.
        /// </summary>
        private void ImageNewOwnerSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler handler = new PersonHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.PersonType.Supplier);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SelectedPerson = handler.CurrentPerson;
                    AugmentPersonForm(handler.CurrentPerson);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same flow with PersonType.Crew: a saved crew member becomes the owner.
        /// </summary>
        private void ImageNewOwnerCrew_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler handler = new PersonHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.PersonType.Crew);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SelectedPerson = handler.CurrentPerson;
                    AugmentPersonForm(handler.CurrentPerson);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Does nothing while no owner is selected.
        /// </summary>
        private void ImageEditOwner_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedPerson != null)
                {
                    // Reloads the person by Hashcode and opens the editor with that person's own
                    // PersonType. If the lookup returns null, reading PersonType throws, and the
                    // exception is logged.
                    Person person = _dataCollection.GetPerson(SelectedPerson.Hashcode, true);

                    PersonHandler personHandler = new PersonHandler(_dataCollection, person.PersonType, person, false);
                    personHandler.Owner = _owner;
                    personHandler.ShowDialog();

                    if (personHandler.Saved)
                    {
                        SelectedPerson = personHandler.CurrentPerson;
                        AugmentPersonForm(personHandler.CurrentPerson);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The chooser gets no PersonType filter, so a person of any type can become the owner.
        /// </summary>
        private void ImageChooseOwner_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler handler = new PersonChooseHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SelectedPerson = handler.CurrentPerson;
                    AugmentPersonForm(handler.CurrentPerson);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Creates a Supplier-type person. CurrentPerson is cast to Supplier, and if the saved
        /// person is not a Supplier, the InvalidCastException is caught and logged.
        /// </summary>
        private void ImageNewSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonHandler handler = new PersonHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.PersonType.Supplier);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SelectedSupplier = (Supplier)handler.CurrentPerson;
                    AugmentSupplierForm(SelectedSupplier);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// The chooser is limited to PersonType.Supplier before its result is cast to Supplier.
        /// </summary>
        private void ImageChooseSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonChooseHandler handler = new PersonChooseHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.PersonType.Supplier);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SelectedSupplier = (Supplier)handler.CurrentPerson;
                    AugmentSupplierForm(SelectedSupplier);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Same as the owner edit, but only runs when a supplier is selected and writes its result
        /// back to SelectedSupplier.
        /// </summary>
        private void ImageEditSupplier_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedSupplier != null)
                {
                    // The stored supplier record is fetched by Hashcode, and the editor opens with
                    // that record's own PersonType.
                    Person person = _dataCollection.GetPerson(SelectedSupplier.Hashcode, true);

                    PersonHandler personHandler = new PersonHandler(_dataCollection, person.PersonType, person, false);
                    personHandler.Owner = _owner;
                    personHandler.ShowDialog();

                    if (personHandler.Saved)
                    {
                        // The edited person is cast back to Supplier; a failed cast is caught and
                        // logged, and the selection stays unchanged.
                        SelectedSupplier = (Supplier)personHandler.CurrentPerson;
                        AugmentSupplierForm(SelectedSupplier);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
