/*
 * Provides a WPF window for creating or editing one Client. The constructors call Initialize,
 * which wires the child user controls, fills the country and valuta lists, translates the UI and
 * binds commands; for an existing client, AugmentForm then copies its fields into the controls.
 * Save is reached from the Save and Apply buttons, their keyboard gestures and the closing prompt.
 * It validates the form, writes the controls back onto CurrentStorable, stores changed documents
 * and the client through StoringProcessor, and adds the client to the data collection. The Saved
 * flag links the save handlers to Window_Closing, which asks about unsaved changes only while
 * Saved is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using GenericNumberProcessAssignmentsUserControl = IxriNo.Visuals.Resources.GenericNumberProcessAssignmentsUserControl;

namespace IxriNo.Visuals.Handler
{
    public partial class ClientHandler : Window
    {
        /// <summary>
        /// The client being edited, assigned in Initialize and again in AugmentForm; Save writes
        /// every form field back into this instance before storing it, and CanApply enables Apply
        /// only while it is non-null.
        /// </summary>
        public Client CurrentStorable { get; set; }

        /// <summary>
        /// Set to true only after Save succeeds, through Apply, Save or the closing prompt; once
        /// true, Window_Closing no longer asks whether to save.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Per-window routed commands; HandleCommandBindings binds them to the button handlers and
        /// keyboard gestures of this window only.
        /// </summary>
        private readonly RoutedCommand CommandSave = new RoutedCommand();
        private readonly RoutedCommand CommandApply = new RoutedCommand();
        private readonly RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Supplies settings, translations and the Clients list; it is assigned in Initialize, and
        /// every method that uses it runs after that.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// New-client path: a fresh Client is edited, and AugmentForm is not called, so the form
        /// starts empty apart from the default country.
        /// </summary>
        public ClientHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            Client client = new Client();
            Initialize(dataCollection, client);
        }

        /// <summary>
        /// Edit path: the client passed in is shown in the form; if it is null, CurrentStorable
        /// stays null and Apply is disabled by CanApply.
        /// </summary>
        public ClientHandler(DataCollection dataCollection, Client client)
        {
            InitializeComponent();

            if (client != null)
            {
                // Runs before AugmentForm, which reads VATDocument and RegisterExtractDocument
                // from this client into the document controls.
                client.LoadDocuments();
            }

            Initialize(dataCollection, client);
            // Must follow Initialize, because it selects values in combo boxes whose items
            // Initialize supplies and fills child controls that Initialize has set up.
            AugmentForm(client);
        }

        /// <summary>
        /// Sets up the form in a fixed order: data sources and child controls first, then
        /// translation, then command bindings, so each step can use what the earlier ones prepared.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Client client)
        {
            _dataCollection = dataCollection;

            CurrentStorable = client;

            VATDocumentUserControl.Initialize(_dataCollection, this, OwnerType.Client, null);

            RegisterExtractDocumentUserControl.Initialize(_dataCollection, this, OwnerType.Client, null);

            ComboBoxCountry.ItemsSource = Country.GetCountries().OrderBy(c => c.DisplayName);

            // The default country is preselected only if the settings value is found among the
            // listed countries; otherwise nothing is selected until AugmentForm picks the client's
            // country.
            if (ComboBoxCountry.Items.Contains(dataCollection.IxriNoSettings.DefaultCountry))
            {
                ComboBoxCountry.SelectedItem = dataCollection.IxriNoSettings.DefaultCountry;
            }

            ComboBoxDefaultValuta.SetItems(StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(), false);

            GenericNumberProcessAssignmentsUserControl.Initialize(this, dataCollection, client);

            SmtpAssignmentsUserControl.Initialize(this, dataCollection, client);

            NetworkPathSettingsUserControl.Initialize(this, _dataCollection);

            // Both choosers receive CurrentStorable, which is null when the edit constructor was
            // given a null client.
            CustomerChooseUserControl.Initialize(dataCollection, "FormCustomer", "CUSTOMER", CurrentStorable);
            SupplierChooseUserControl.Initialize(dataCollection, "FormSupplier", "SUPPLIER", CurrentStorable);

            TranslateControls();

            HandleCommandBindings();
        }

        /// <summary>
        /// Maps each window element to a translation key through the shared ControlTranslator; the
        /// generic-number and SMTP child controls translate their own contents with the same
        /// translator.
        /// </summary>
        public void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateWindow(this, "TitleClientHandler");

            controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");

            controlTranslator.TranslateTabItem(TabItemGenericNumbers, "TabItemGenericNumbers");
            controlTranslator.TranslateTabItem(TabItemSmtps, "SMTP");
            controlTranslator.TranslateTabItem(TabItemNetworkPathSettings, "ButtonNetworkPathSettings");
            
            controlTranslator.TranslateLabel(LabelCompany, "FormCompany");
            controlTranslator.TranslateLabel(LabelName2, "FormName2");
            controlTranslator.TranslateLabel(LabelStreet, "FormStreet");
            controlTranslator.TranslateLabel(LabelZipcode, "FormZipcode");
            controlTranslator.TranslateLabel(LabelCity, "FormCity");
            controlTranslator.TranslateLabel(LabelCountry, "FormCountry");
            controlTranslator.TranslateLabel(LabelAddressAddition, "FormAddressAddition");
            controlTranslator.TranslateLabel(LabelAddressAddition2, "FormAddressAddition2");
            controlTranslator.TranslateLabel(LabelAddressAddition3, "FormAddressAddition3");
            controlTranslator.TranslateLabel(LabelTel, "FormTel");
            controlTranslator.TranslateLabel(LabelTel2, "FormTel2");
            controlTranslator.TranslateLabel(LabelMobile, "FormMobile");
            controlTranslator.TranslateLabel(LabelFax, "FormFax");
            controlTranslator.TranslateLabel(LabelEmail, "FormEmail");
            controlTranslator.TranslateLabel(LabelWebAddress, "FormWebAddress");
            controlTranslator.TranslateLabel(LabelFounding, "FormFounding");
            controlTranslator.TranslateLabel(LabelManagingDirector, "FormManagingDirector");
            controlTranslator.TranslateLabel(LabelTaxNumber, "FormClientTaxNumber");
            controlTranslator.TranslateLabel(LabelTaxOffice, "FormClientTaxOffice");
            controlTranslator.TranslateLabel(LabelVAT, "FormVAT");
            controlTranslator.TranslateLabel(LabelVATDocument, "FormTaxIdCertificate");
            controlTranslator.TranslateLabel(LabelRegisterId, "FormRegisterId");
            controlTranslator.TranslateLabel(LabelRegisterExtractDocument, "FormRegisterExtract");
            controlTranslator.TranslateLabel(LabelBankName, "FormBankName");
            controlTranslator.TranslateLabel(LabelBankIBAN, "FormBankIBAN");
            controlTranslator.TranslateLabel(LabelBankBIC, "FormBankBIC");
            controlTranslator.TranslateLabel(LabelBankSEPAIdentifier, "FormBankSEPAIdentifier");
            controlTranslator.TranslateLabel(LabelClientNumber, "FormClientNumber");
            controlTranslator.TranslateLabel(LabelConsultantNumber, "FormConsultantNumber");
            controlTranslator.TranslateLabel(LabelGLAccountLength, "FormGLAccountLength");
            controlTranslator.TranslateLabel(LabelGLAccountFramework, "FormGLAccountFramework");
            controlTranslator.TranslateLabel(LabelDefaultValuta, "FormDefaultValuta");
            controlTranslator.TranslateLabel(LabelClientId, "FormClientId");

            GenericNumberProcessAssignmentsUserControl.TranslateControls(controlTranslator);
            SmtpAssignmentsUserControl.TranslateControls(controlTranslator);

            controlTranslator.TranslateLabel(LabelOverwriteNetworkPathSettings, "FormOverwriteGeneralNetworkPathSettings");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Wires the three buttons to routed commands so the buttons and the keyboard gestures run
        /// the same handlers; only Apply has a CanExecute check.
        /// </summary>
        private void HandleCommandBindings()
        {
            var commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);

            CommandBindings.Add(commandBindingSave);

            ButtonSave.Command = CommandSave;

            var commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);

            CommandBindings.Add(commandBindingCancel);

            ButtonCancel.Command = CommandCancel;

            var commandBindingApply = new CommandBinding(CommandApply, ButtonApply_Click, CanApply);

            CommandBindings.Add(commandBindingApply);

            ButtonApply.Command = CommandApply;

            // Ctrl+S applies (saves and stays open), Ctrl+Enter saves and closes, and Escape
            // cancels, which closes through the usual Window_Closing check.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave );
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply is enabled exactly when there is a client to write into.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CurrentStorable != null;
        }

        /// <summary>
        /// Copies the client's fields into the controls and makes it CurrentStorable; a null client
        /// leaves the form untouched.
        /// </summary>
        public void AugmentForm(Client client)
        {
            if (client != null)
            {
                CurrentStorable = client;

                TextBoxCompany.Text = client.Company;
                TextBoxName2.Text = client.Name2;
                TextBoxStreet.Text = client.Street;
                TextBoxZipcode.Text = client.ZipCode;
                TextBoxCity.Text = client.City;

                // The country is selected only if it is in the list filled by Initialize, so an
                // unlisted or null country keeps the previously selected default.
                if (ComboBoxCountry.Items != null && ComboBoxCountry.Items.Contains(client.Country))
                {
                    ComboBoxCountry.SelectedItem = client.Country;
                }

                TextBoxAddressAddition.Text = client.AddressAddition;
                TextBoxAddressAddition2.Text = client.AddressAddition2;
                TextBoxAddressAddition3.Text = client.AddressAddition3;               
                TextBoxTelUserControl.TextBoxPhoneNumber.Text = client.Tel;
                TextBoxTel2UserControl.TextBoxPhoneNumber.Text = client.Tel2;
                TextBoxMobileUserControl.TextBoxPhoneNumber.Text = client.Mobile;
                TextBoxFax.Text = client.Fax;
                TextBoxEmailUserControl.Email = client.Email;
                TextBoxWebAddressUserControl.WebAddress = client.WebAddress;

                DatePickerFounding.SelectedDate = client.Founding;

                TextBoxManagingDirector.Text = client.ManagingDirector;
                TextBoxTaxNumber.Text = client.TaxNumber;
                TextBoxTaxOffice.Text = client.TaxOffice;
                TextBoxVAT.Text = client.VAT;

                VATDocumentUserControl.SelectedDocument = client.VATDocument;

                TextBoxRegisterId.Text = client.RegisterId;

                RegisterExtractDocumentUserControl.SelectedDocument = client.RegisterExtractDocument;

                TextBoxBankName.Text = client.BankName;
                TextBoxBankIBAN.Text = client.BankIBAN;
                TextBoxBankBIC.Text = client.BankBIC;
                TextBoxBankSEPAIdentifier.Text = client.BankSEPAIdentifier;

                CustomerChooseUserControl.SelectedItem = client.Customer;
                SupplierChooseUserControl.SelectedItem = client.Supplier;

                // These four fields read from CurrentStorable, which at this point is the same
                // object as client.
                TextBoxConsultantNumber.Text = CurrentStorable.ConsultantNumber;
                TextBoxClientNumber.Text = CurrentStorable.ClientNumber;
                TextBoxGLAccountLength.Text = CurrentStorable.GLAccountLength;
                TextBoxGLAccountFramework.Text = CurrentStorable.GLAccountFramework;
                ComboBoxDefaultValuta.SelectedItem = client.DefaultValuta;
                TextBoxClientId.Text = client.Hashcode;

                // The generic-number control gets this client's assignments from ClientController,
                // while the SMTP control fills itself from what it received in Initialize.
                GenericNumberProcessAssignmentsUserControl.AugmentForm(ClientController.GetGenericNumberAssignments(client));
                SmtpAssignmentsUserControl.AugmentForm();

                CheckBoxOverwriteNetworkPathSettings.IsChecked = client.OverwriteGeneralNetworkPathSettings;
                // Called directly so the enabled state of NetworkPathSettingsUserControl matches
                // the loaded flag, including when setting IsChecked raises no change event.
                CheckBoxOverwriteNetworkPathSettings_CheckedChanged(null, null);
                NetworkPathSettingsUserControl.AugmentForm(CurrentStorable);
            }
        }

        /// <summary>
        /// Collects every failure rather than stopping at the first, then returns the combined text
        /// through errorMessage. For example, an empty company plus invalid network paths yields
        /// two lines and false.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var returnValue = true;

            var errorMessages = new StringBuilder();

            // Validate Company
            if (string.IsNullOrEmpty(TextBoxCompany.Text))
            {
                returnValue = false;
                errorMessages.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidCompany"));
            }

            // Validate NetworkPathSettings
            if (!NetworkPathSettingsUserControl.Validate(ref errorMessage))
            {
                returnValue = false;
                errorMessages.AppendLine(errorMessage);
            }

            errorMessage = errorMessages.ToString();

            return returnValue;
        }

        /// <summary>
        /// Returns false without touching the client when validation fails, after showing the
        /// errors in a popup. Otherwise it writes the form into CurrentStorable, persists documents
        /// and the client, and returns true.
        /// </summary>
        private bool Save()
        {
            var returnValue = false;

            string errorMessage = null;

            if (IsValid(ref errorMessage))
            {
                try
                {
                    // The finally block below stops this splash screen even if copying or storing
                    // throws; the exception then reaches the calling handler, which logs it.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    CurrentStorable.Company = TextBoxCompany.Text;
                    CurrentStorable.Name2 = TextBoxName2.Text;
                    CurrentStorable.Street = TextBoxStreet.Text;
                    CurrentStorable.ZipCode = TextBoxZipcode.Text;
                    CurrentStorable.City = TextBoxCity.Text;
                    // A null selection or an item that is not a Country becomes a null Country on
                    // the client.
                    CurrentStorable.Country = ComboBoxCountry.SelectedItem as Country;
                    CurrentStorable.AddressAddition = TextBoxAddressAddition.Text;
                    CurrentStorable.AddressAddition2 = TextBoxAddressAddition2.Text;
                    CurrentStorable.AddressAddition3 = TextBoxAddressAddition3.Text;
                    CurrentStorable.Tel = TextBoxTelUserControl.TextBoxPhoneNumber.Text;
                    CurrentStorable.Tel2 = TextBoxTel2UserControl.TextBoxPhoneNumber.Text;
                    CurrentStorable.Mobile = TextBoxMobileUserControl.TextBoxPhoneNumber.Text;
                    CurrentStorable.Fax = TextBoxFax.Text;
                    CurrentStorable.Email = TextBoxEmailUserControl.Email;
                    CurrentStorable.WebAddress = TextBoxWebAddressUserControl.WebAddress;
                    CurrentStorable.Founding = DatePickerFounding.SelectedDate;
                    CurrentStorable.ManagingDirector = TextBoxManagingDirector.Text;
                    CurrentStorable.TaxNumber = TextBoxTaxNumber.Text;
                    CurrentStorable.TaxOffice = TextBoxTaxOffice.Text;
                    CurrentStorable.VAT = TextBoxVAT.Text;

                    // VATDocument
                    // changed
                    CurrentStorable.VATDocument = VATDocumentUserControl.SelectedDocument;

                    // deleted
                    if (VATDocumentUserControl.RemovedDocument != null)
                    {
                        // A document removed in the control is flagged as deleted and stored,
                        // rather than just dropped from the client.
                        VATDocumentUserControl.RemovedDocument.IsDeleted = true;
                        StoringProcessor.HandleStorable(VATDocumentUserControl.RemovedDocument);
                    }

                    // compulsory to save the ownerId
                    if (VATDocumentUserControl.SelectedDocument != null)
                    {
                        StoringProcessor.HandleStorable(VATDocumentUserControl.SelectedDocument);
                    }

                    CurrentStorable.RegisterId = TextBoxRegisterId.Text;

                    // RegisterExtractDocument
                    // changed
                    CurrentStorable.RegisterExtractDocument =
                        RegisterExtractDocumentUserControl.SelectedDocument;

                    // deleted
                    if (RegisterExtractDocumentUserControl.RemovedDocument != null)
                    {
                        RegisterExtractDocumentUserControl.RemovedDocument.IsDeleted = true;
                        StoringProcessor.HandleStorable(RegisterExtractDocumentUserControl.RemovedDocument);
                    }

                    // compulsory to save the ownerId
                    if (RegisterExtractDocumentUserControl.SelectedDocument != null)
                    {
                        StoringProcessor.HandleStorable(RegisterExtractDocumentUserControl.SelectedDocument);
                    }

                    CurrentStorable.BankName = TextBoxBankName.Text;
                    CurrentStorable.BankIBAN = TextBoxBankIBAN.Text;
                    CurrentStorable.BankBIC = TextBoxBankBIC.Text;
                    CurrentStorable.BankSEPAIdentifier = TextBoxBankSEPAIdentifier.Text;
                    CurrentStorable.Customer = CustomerChooseUserControl.SelectedItem as Customer;
                    CurrentStorable.Supplier = SupplierChooseUserControl.SelectedItem as Supplier;
                    CurrentStorable.ConsultantNumber = TextBoxConsultantNumber.Text;
                    CurrentStorable.ClientNumber = TextBoxClientNumber.Text;
                    CurrentStorable.GLAccountLength = TextBoxGLAccountLength.Text;
                    CurrentStorable.GLAccountFramework = TextBoxGLAccountFramework.Text;
                    // The valuta combo was filled in Initialize with SpecialDateRelativeDayOfMonth
                    // objects, so the cast yields null only when nothing is selected.
                    CurrentStorable.DefaultValuta = ComboBoxDefaultValuta.SelectedItem as SpecialDateRelativeDayOfMonth;

                    // GenericNumberProcessAssignments
                    GenericNumberProcessAssignmentsUserControl.Save();

                    // SMTPAssignments
                    SmtpAssignmentsUserControl.Save();

                    // Custom networkpath settings:
                    CurrentStorable.OverwriteGeneralNetworkPathSettings = CheckBoxOverwriteNetworkPathSettings.IsChecked.GetValueOrDefault();
                    NetworkPathSettingsUserControl.Save(CurrentStorable);
                    
                    // Set unconditionally, so the client is marked as changed even when no field
                    // differs from what was loaded.
                    CurrentStorable.HasChanged = true;

                    StoringProcessor.HandleStorable(CurrentStorable);

                    // Adds the stored client to the in-memory collection after StoringProcessor
                    // has handled it.
                    _dataCollection.Clients.Add(CurrentStorable);

                    returnValue = true;
                }
                finally
                {
                    SplashScreenFactory.StopSplashScreen(true, this);
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return returnValue;
        }

        /// <summary>
        /// Enables the network path editor only while the overwrite box is ticked; unticked or
        /// indeterminate disables it. AugmentForm also calls this with null arguments, which the
        /// handler does not use.
        /// </summary>
        private void CheckBoxOverwriteNetworkPathSettings_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckBoxOverwriteNetworkPathSettings.IsChecked.GetValueOrDefault())
                {
                    NetworkPathSettingsUserControl.IsEnabled = true;
                }
                else
                {
                    NetworkPathSettingsUserControl.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Saves but keeps the window open; a failed validation leaves Saved unchanged, and an
        /// exception is only logged.
        /// </summary>
        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Closes only after a successful save; Saved is set first so Window_Closing does not ask
        /// again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;

                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Closing still goes through Window_Closing, so unsaved edits can trigger the save
        /// question.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        /// <summary>
        /// Closes any loading splash screen and brings this window to the front once its content
        /// has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Returns focus to the owning window, if there is one, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Asks about saving only when the current user's setting requests it and nothing has been
        /// saved yet. No closes without saving, Cancel keeps the window open, and Yes is handled
        /// below.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The setting is read through DataCollection.CurrentInstance rather than the
                // _dataCollection field used elsewhere in this class.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue
                        (this,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        // A failed save keeps the window open so the user can correct the
                        // input or retry, and the edits are not lost. If Save throws, the catch
                        // below logs it with the close still cancelled.
                        e.Cancel = true;
                        if (Save())
                        {
                            Saved = true;
                            e.Cancel = false;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
    }
}
