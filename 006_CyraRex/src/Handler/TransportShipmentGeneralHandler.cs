/*
 * Provides a WPF window for creating or editing a transport shipment: its recipient address,
 * contact details, cost, extra handling days, status and an attached export settings template.
 * Both constructors run Initialize and then AugmentForm, which copies the shipment into the
 * controls. Save copies the controls back into the same CurrentStorable and passes it to
 * StoringProcessor. Target-address buttons are rebuilt from the warehouses and the current
 * transport process, and all of them share one routed command. IsReadOnly, set by
 * EnableReadOnlyForm, drives the CanExecute handlers, so a shipped shipment cannot be saved or
 * re-addressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;

using WindowStartupLocation = System.Windows.WindowStartupLocation;

namespace CyraRex.Handler
{
    /// <summary>
    ///   Interaktionslogik für TransportShipmentGeneralHandler.xaml
    /// </summary>
    public partial class TransportShipmentGeneralHandler : Window, IStorableHandlerUserControl<TransportShipment>
    {
        /// <summary>
        /// Shared application data, used for translations, warehouses, number assignment and
        /// package registration; assigned in both constructors before Initialize, which depends on
        /// it.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The shipment that is shown and later written back by Save; AugmentForm replaces it, and
        /// the export-settings handlers attach templates to it.
        /// </summary>
        public TransportShipment CurrentStorable { get; set; }
        private TransportProcess _currentTransportProcess;
        /// <summary>
        /// Set to true by Save; Window_Closing reads it to skip the save question once the shipment
        /// has been stored.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Packages shown for the shipment, filled by AugmentForm in package-number order; Save
        /// assigns this list object itself to CurrentStorable.TransportPackages.
        /// </summary>
        private List<TransportPackage> _transportPackages =
          new List<TransportPackage>();

        /// <summary>
        /// Read by CanExecute and CanApply, so setting it disables Save, Apply and the
        /// target-address buttons; Cancel has no CanExecute handler and stays available.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Setting a process shows its Identifier and rebuilds the target-address buttons; a null
        /// value leaves the identifier text as it was and leaves only the warehouse buttons.
        /// </summary>
        public TransportProcess CurrentTransportProcess
        {
            get { return _currentTransportProcess; }
            set
            {
                _currentTransportProcess = value;
                if (_currentTransportProcess != null)
                {
                    TextBoxTransportProcessIdentifier.Text = _currentTransportProcess.Identifier;
                }
                RenderTargetAddressPanel();
            }
        }

        public List<TransportPackage> TransportPackages
        {
            get { return _transportPackages; }
            set { _transportPackages = value; }
        }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Commands are bound to handlers in HandleCommandBindings; CommandSetTargetAddress is
        /// attached to the buttons built in RenderTargetAddressPanel rather than to a fixed button.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandSetTargetAddress = new RoutedCommand();

        /// <summary>
        /// Builds an unsaved shipment that holds one anonymous package, named by the "NoAssignment"
        /// translation and stamped with the current time for both Created and Changed.
        /// </summary>
        public TransportShipmentGeneralHandler(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            //Diese Methode muss hinter InitializeComponent() sein!
            Initialize();

            var storable = new TransportShipment();
            storable.IsLoaded = true;
            var package = new TransportPackage();
            package.Created = DateTime.Now;
            package.Changed = DateTime.Now;
            package.Name = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoAssignment");
            package.IsLoaded = true;
            package.IsAnonymous = true;
            storable.TransportPackages.Add(package);
            AugmentForm(storable);
        }

        /// <summary>
        /// Opens an existing shipment, loading it through the generic controller before AugmentForm
        /// reads its fields.
        /// </summary>
        public TransportShipmentGeneralHandler(DataCollection dataCollection, TransportShipment shipment)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            //Diese Methode muss hinter InitializeComponent() sein!
            Initialize();

            // Loading before AugmentForm means the form shows the loaded values and packages
            // instead of whatever the passed object held beforehand.
            _dataCollection.GenericStorableController.Load(shipment);

            AugmentForm(shipment);
        }

        /// <summary>
        /// Touches named controls such as ButtonSave, AddressUserControl and
        /// ComboBoxShipmentStatus, which exist only after InitializeComponent has run.
        /// </summary>
        private void Initialize()
        {
            HandleCommandBindings();
            Translate();
            AddressUserControl.Initialize(_dataCollection, this);
            // The status choices come from the translatable enum collection; Save later reads
            // SelectedItem back as a TransportShipmentStatus.
            ComboBoxShipmentStatus.ItemsSource = StaticTranslatableEnumCollection<TransportShipmentStatus>.GetObjects();
            ComboBoxShipmentStatus.Items.Refresh();
        }

        /// <summary>
        /// Applies translations to the window, its labels and buttons, and sets hint texts that
        /// AugmentForm may later overwrite.
        /// </summary>
        private void Translate()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "TransportShipmentHandler");

            controlTranslator.TranslateLabel(LabelTransportExportSettings, "FormTransportExportSettings");
            controlTranslator.TranslateLabel(LabelTransportProcessIdentifier, "FormTransportProcessIdentifier");
            controlTranslator.TranslateLabel(LabelTransportShipmentIdentifier, "FormTransportShipmentIdentifier");
            controlTranslator.TranslateLabel(LabelCost, "FormCost");
            controlTranslator.TranslateLabel(LabelAdditionalHandlingTimes, "FormAdditionalHandlingDays");
            controlTranslator.TranslateLabel(LabelShipmentStatus, "FormShipmentStatus");
            //Adresse
            controlTranslator.TranslateLabel(LabelTransportShipmentName, "FormName");
            controlTranslator.TranslateLabel(LabelCompany, "FormCompany");
            controlTranslator.TranslateLabel(LabelEmail, "FormEmail");
            controlTranslator.TranslateLabel(LabelFax, "FormFax");
            controlTranslator.TranslateLabel(LabelFirstname, "FormFirstname");
            controlTranslator.TranslateLabel(LabelLastname, "FormLastname");
            controlTranslator.TranslateLabel(LabelMobile, "FormMobile");
            controlTranslator.TranslateLabel(LabelName2, "FormName2");
            controlTranslator.TranslateLabel(LabelPosition, "FormPosition");
            controlTranslator.TranslateLabel(LabelTel, "FormTel");
            controlTranslator.TranslateLabel(LabelTel2, "FormTel2");
            controlTranslator.TranslateLabel(LabelTitle, "FormTitle");

            // A prompt text that stays in the box until AugmentForm or an export-settings handler
            // puts a template name there.
            TextBoxTransportExportSettings.Text =
              _dataCollection.Configuration.TranslationCollection.GetTranslation("ChooseTransportExportSettings");
            // The cost unit label shows the ISO code of the configured default currency, so the
            // cost is entered in that currency.
            LabelCostUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;

            // A hint that a number will be generated; AugmentForm then sets the box to the
            // shipment's Identifier, which Save reserves for shipments that are not yet stored.
            TextBoxTransportShippingIdentifier.Text = controlTranslator.TranslateCode("InfoMessageNumberWillBeGenerated");

            controlTranslator.TranslateLabel(this.LabelRecipient, "GridRecipient");

            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonApply, "ButtonApply");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Clears and rebuilds the target-address buttons, so repeated calls from AugmentForm and
        /// the CurrentTransportProcess setter do not add duplicates. Warehouses come first, sorted
        /// by name, and then the processes of the current transport process, sorted by Identifier.
        /// Each button keeps its address source in DataContext, which
        /// CommandSetTargetAddress_Executed reads.
        /// </summary>
        private void RenderTargetAddressPanel()
        {
            TargetAddressPanel.Children.Clear();

            //Zieladdressen von Lagers
            foreach (var wh in _dataCollection.Warehouse.OrderBy(wh => wh.Name))
            {
                TargetAddressPanel.Children.Add(new Button
                {
                    Style = (Style)TryFindResource(ToolBar.ButtonStyleKey),
                    Content = wh.Name,
                    Width = 150,
                    Height = 30,
                    Command = CommandSetTargetAddress,
                    DataContext = wh,
                });
            }

            //TransportProzess
            if (CurrentTransportProcess != null)
            {
                // For process buttons the DataContext is the process's Person, not the process, so
                // choosing one fills both the address and the contact fields.
                foreach (Process process in CurrentTransportProcess.Processes.OrderBy(p => p.Identifier))
                {
                    TargetAddressPanel.Children.Add(new Button
                    {
                        Style = (Style)TryFindResource(ToolBar.ButtonStyleKey),
                        Content = process.Identifier,
                        Width = 150,
                        Height = 30,
                        Command = CommandSetTargetAddress,
                        DataContext = process.Person,
                    });
                }
            }
        }

        /// <summary>
        /// Copies a shipment into every control and makes it CurrentStorable. The package list is
        /// cleared and refilled sorted by PackageNumberSelf, for example packages numbered 3, 1, 2
        /// are shown as 1, 2, 3. A shipment whose status is Shipped switches the form to read-only.
        /// </summary>
        public void AugmentForm(TransportShipment storable)
        {
            CurrentStorable = storable;
            TransportPackages.Clear();
            TransportPackages.AddRange(storable.TransportPackages.OrderBy(tp => tp.PackageNumberSelf));
            AddressUserControl.AugmentForm(storable);
            TextBoxCost.Text = storable.Cost.ToString("N2");
            TextBoxTransportShippingName.Text = storable.Name;
            ComboBoxShipmentStatus.SelectedItem = storable.Status;

            TextBoxCompany.Text = storable.Company;
            TextBoxEmail.Text = storable.Email;
            TextBoxFax.Text = storable.Fax;
            TextBoxFirstname.Text = storable.Firstname;
            TextBoxLastname.Text = storable.Lastname;
            TextBoxMobile.Text = storable.Mobile;
            TextBoxName2.Text = storable.Name2;
            TextBoxPosition.Text = storable.Position;
            TextBoxTel.Text = storable.Tel;
            TextBoxTel2.Text = storable.Tel2;
            ComboBoxTitle.SelectedItem = storable.Title;

            NumericUpDownAdditionalHandlingTimes.Value = storable.AdditionalHandlingDays;
            RenderTargetAddressPanel();

            // Without a template the box keeps its translated prompt text.
            if (CurrentStorable.TransportExportSettings != null)
            {
                TextBoxTransportExportSettings.Text = CurrentStorable.TransportExportSettings.Name;
            }
            TextBoxTransportShippingIdentifier.Text = storable.Identifier;

            // This only turns read-only on; a status other than Shipped leaves IsReadOnly as it
            // was.
            if (storable.Status == TransportShipmentStatus.Shipped)
            {
                EnableReadOnlyForm(true, string.Empty);
            }
        }

        /// <summary>
        /// Locks or unlocks the address control and the contact and cost fields, and stores the
        /// flag in IsReadOnly so the command handlers follow it; the message is passed only to
        /// AddressUserControl.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
            AddressUserControl.EnableReadOnlyForm(readOnly, message);
            TextBoxTransportShippingName.IsReadOnly = readOnly;

            TextBoxCost.IsReadOnly = readOnly;

            TextBoxCompany.IsReadOnly = readOnly;

            TextBoxEmail.IsReadOnly = readOnly;
            TextBoxFax.IsReadOnly = readOnly;
            TextBoxFirstname.IsReadOnly = readOnly;
            TextBoxLastname.IsReadOnly = readOnly;
            TextBoxMobile.IsReadOnly = readOnly;
            TextBoxName2.IsReadOnly = readOnly;
            TextBoxPosition.IsReadOnly = readOnly;
            TextBoxTel.IsReadOnly = readOnly;
            TextBoxTel2.IsReadOnly = readOnly;
            ComboBoxTitle.IsReadOnly = readOnly;

            // The numeric control is disabled rather than made read-only, so its value cannot be
            // changed while locked.
            NumericUpDownAdditionalHandlingTimes.IsEnabled = !readOnly;
        }

        /// <summary>
        /// Writes the controls back into CurrentStorable and hands it to StoringProcessor. A
        /// shipment that is already stored is only flagged as changed, and a new one first gets an
        /// Identifier reserved from the TransportShipment number assignment, so the number is taken
        /// only when the shipment is saved. It always returns true; any exception reaches the
        /// calling command handler, which logs it.
        /// </summary>
        public bool Save()
        {
            if (CurrentStorable.IsStored)
            {
                CurrentStorable.HasChanged = true;
            }
            else
            {
                GenericNumber gn = GenericNumberAssignment.GetGenericNumber(
                  _dataCollection.GenericNumberAssignments,
                  GenericNumberTargetType.TransportShipment);
                CurrentStorable.Identifier = gn.ReserveNumber();
            }

            AddressUserControl.Save(CurrentStorable);
            CurrentStorable.Name = TextBoxTransportShippingName.Text;
            if (CurrentStorable.TransportExportSettings != null)
            {
                // Marks the attached template as changed so that it is handled together with the
                // shipment.
                CurrentStorable.TransportExportSettings.HasChanged = true;
            }
            CurrentStorable.Company = TextBoxCompany.Text;
            CurrentStorable.Email = TextBoxEmail.Text;
            CurrentStorable.Fax = TextBoxFax.Text;
            CurrentStorable.Firstname = TextBoxFirstname.Text;
            CurrentStorable.Lastname = TextBoxLastname.Text;
            CurrentStorable.Mobile = TextBoxMobile.Text;
            CurrentStorable.Name2 = TextBoxName2.Text;
            CurrentStorable.Position = TextBoxPosition.Text;
            CurrentStorable.Tel = TextBoxTel.Text;
            CurrentStorable.Tel2 = TextBoxTel2.Text;
            // A selection that is not a Title becomes null because of the as-cast.
            CurrentStorable.Title = ComboBoxTitle.SelectedItem != null ? ComboBoxTitle.SelectedItem as Title : null;
            CurrentStorable.TransportPackages = TransportPackages;
            // ToDecimal parses the user's text; how invalid text is treated depends on that
            // extension, and the exception handlers of the callers log any failure.
            CurrentStorable.Cost = TextBoxCost.Text.ToDecimal();
            CurrentStorable.AdditionalHandlingDays = NumericUpDownAdditionalHandlingTimes.Value;
            CurrentStorable.Status = ComboBoxShipmentStatus.SelectedItem as TransportShipmentStatus;

            // The shipment's packages are registered in the shared package collection before the
            // shipment itself goes to StoringProcessor.
            _dataCollection.TransportPackages.AddUniqueRange(CurrentStorable.TransportPackages);
            StoringProcessor.HandleStorable(CurrentStorable);

            Saved = true;

            return true;
        }

        /// <summary>
        /// Has no checks and returns true for every input.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Binds the commands to their handlers and buttons and adds keyboard shortcuts: Ctrl+S
        /// applies, Ctrl+Enter saves and closes, and Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            //Speichern
            CommandBinding commandSaveAndClose = new CommandBinding(CommandSave,
              CommandSave_Executed,
              CanExecute);

            CommandBindings.Add(commandSaveAndClose);
            ButtonSave.Command = CommandSave;

            //Abbrechen
            CommandBinding commandCancel = new CommandBinding(CommandCancel,
              CommandCancel_Executed);

            CommandBindings.Add(commandCancel);
            ButtonCancel.Command = CommandCancel;

            //Übernehmen
            CommandBinding commandSaveOnlyHandler = new CommandBinding(CommandApply,
              CommandApply_Executed,
              CanApply);

            CommandBindings.Add(commandSaveOnlyHandler);
            ButtonApply.Command = CommandApply;

            //Zieladresse setzen
            CommandBinding commandSetTargetAddress = new CommandBinding(CommandSetTargetAddress,
              CommandSetTargetAddress_Executed,
              CanExecute);

            // No button is assigned here, because the buttons built in RenderTargetAddressPanel
            // carry this command themselves.
            CommandBindings.Add(commandSetTargetAddress);


            //ShortCuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Apply also requires ButtonApply to be enabled, so disabling that button turns off Ctrl+S
        /// as well.
        /// </summary>
        void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled && !IsReadOnly;
        }

        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// Fills the address from the clicked button's DataContext. A warehouse becomes
        /// TargetWarehouse, and any other source clears TargetWarehouse. When the DataContext is a
        /// Person, its contact data fills the text boxes; otherwise they are emptied, so picking a
        /// warehouse removes the contact data of an earlier person.
        /// </summary>
        private void CommandSetTargetAddress_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The DataContext is cast to IPostalAddress for the address control and, separately,
            // tried as a Person for the contact fields.
            IPostalAddress wh = (IPostalAddress)(e.OriginalSource as Button).DataContext;
            Person ps = (e.OriginalSource as Button).DataContext as Person;

            if (wh is Warehouse)
                CurrentStorable.TargetWarehouse = wh as Warehouse;
            else
            {
                CurrentStorable.TargetWarehouse = null;
            }

            if (wh != null)
            {
                AddressUserControl.AugmentForm(wh);
            }

            if (ps != null)
            {
                TextBoxCompany.Text = ps.Company;
                TextBoxEmail.Text = ps.Email;
                TextBoxFax.Text = ps.Fax;
                TextBoxFirstname.Text = ps.Firstname;
                TextBoxLastname.Text = ps.Lastname;
                TextBoxMobile.Text = ps.Mobile;
                TextBoxName2.Text = ps.Name2;
                TextBoxPosition.Text = ps.Position;
                TextBoxTel.Text = ps.Tel;
                TextBoxTel2.Text = ps.Tel2;
                ComboBoxTitle.SelectedItem = ps.Title;
            }
            else
            {
                TextBoxCompany.Text = string.Empty;
                TextBoxEmail.Text = string.Empty;
                TextBoxFax.Text = string.Empty;
                TextBoxFirstname.Text = string.Empty;
                TextBoxLastname.Text = string.Empty;
                TextBoxMobile.Text = string.Empty;
                TextBoxName2.Text = string.Empty;
                TextBoxPosition.Text = string.Empty;
                TextBoxTel.Text = string.Empty;
                TextBoxTel2.Text = string.Empty;
                ComboBoxTitle.SelectedItem = null;
            }

            // Focus goes back to the address control so the user can go on editing the chosen
            // address.
            AddressUserControl.Focus();
        }

        /// <summary>
        /// Saves without closing, so the user can keep editing; errors are logged together with the
        /// current shipment.
        /// </summary>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Close runs only after Save returns; if Save throws, the window stays open and the error
        /// is logged.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Save();
                Close();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Lets the user pick a stored template. Its values are cloned into the shipment's existing
        /// settings object, or into a new one linked through TransportShipmentHashcode, so the
        /// shipment keeps its own copy instead of sharing the chosen template. That copy is stored
        /// at once and then attached to the shipment.
        /// </summary>
        private void ImageChooseTransportExportSettings_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TransportExportSettingsChooseHandler gach = new TransportExportSettingsChooseHandler(_dataCollection);
                gach.Owner = this;
                gach.ShowDialog();
                if (gach.Saved)
                {
                    TransportExportSettingsTemplate storableTransportSettings =
                      CurrentStorable.TransportExportSettings ?? new TransportExportSettingsTemplate
                      {
                          IsLoaded = true,
                          TransportShipmentHashcode = CurrentStorable.Hashcode,
                      };

                    gach.SelectedObject.Clone(ref storableTransportSettings);
                    StoringProcessor.HandleStorable(storableTransportSettings);

                    CurrentStorable.TransportExportSettings = storableTransportSettings;
                    TextBoxTransportExportSettings.Text = storableTransportSettings.Name;
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Creates a new template in a dialog and copies its values into the shipment's settings
        /// object the same way, but without calling StoringProcessor here; Save later marks the
        /// attached settings as changed.
        /// </summary>
        private void ImageNewTransportExportSettings_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TransportExportSettingsTemplateHandler psm = new TransportExportSettingsTemplateHandler(_dataCollection);
                psm.Owner = this;
                psm.ShowDialog();

                if (psm.Saved)
                {
                    TransportExportSettingsTemplate storableTransportSettings =
                      CurrentStorable.TransportExportSettings ?? new TransportExportSettingsTemplate
                      {
                          IsLoaded = true,
                          TransportShipmentHashcode = CurrentStorable.Hashcode,
                      };

                    psm.CurrentStorable.Clone(ref storableTransportSettings);

                    CurrentStorable.TransportExportSettings = storableTransportSettings;
                    TextBoxTransportExportSettings.Text = storableTransportSettings.Name;
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Opens the attached settings for editing; the text box is not refreshed afterwards, so a
        /// new name is shown only after AugmentForm runs again.
        /// </summary>
        private void ImageEditTransportExportSettings_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                Window wdw = new TransportExportSettingsTemplateHandler(_dataCollection,
                  CurrentStorable.TransportExportSettings);
                wdw.Owner = this;
                wdw.ShowDialog();
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Exports the attached settings as a PDF; the dialog is shown only when the handler
        /// reports that it finished initializing.
        /// </summary>
        private void ImagePrintTransportExportSettings_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                PdfHandler newWin = new PdfHandler(_dataCollection,
                  this,
                  new List<IExportable>
                  {
                    CurrentStorable.TransportExportSettings
                  }, true, true, true, ExportType.Pdf);

                if (newWin.FullyInitialized)
                {
                    newWin.Owner = this;
                    newWin.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        #region Closing

        /// <summary>
        /// Asks whether to save before closing, but only when Save and Apply can both execute (the
        /// form is not read-only and ButtonApply is enabled), the current user has the save
        /// question turned on, and nothing has been saved yet. Yes saves and closes, No closes
        /// without saving, and Cancel keeps the window open. A false result from Save would also
        /// keep it open, and exceptions are logged.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) &&
                    DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                      _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSaveProcess"),
                      _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseProcess"));
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (messageBoxResult == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(CurrentStorable);
            }
        }

        #endregion
    }
}
