/*
 * Runs the WPF dialog for creating or editing one Transport: it fills the form from a transport,
 * writes the form back on save, and queues the result for storage in the shared DataCollection.
 * Each constructor calls Initialize, which sets up the child controls, translations, command
 * bindings and restriction checks, and then RenderPropertiesContainerControl, which fills the
 * fields in edit mode only. The Save, Apply and Ctrl+S/Ctrl+Enter paths and the closing prompt all
 * run IsValid first. After that, Save() copies the form into _currentTransport through
 * AugmentTransportByForm and passes it to Save(Transport, bool). That second method adds new
 * transports to TransportCollection, flags edited ones as changed, and enqueues both kinds on
 * Storables. _editMode, chosen in the constructor, decides whether the created or the edited
 * history entry is written.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für TransportHandler.xaml
    /// </summary>
    public partial class TransportHandler
    {
        #region Properties
        /// <summary>
        /// Shared data source set in Initialize; every lookup, translation, save queue and
        /// current-user stamp in this window goes through it.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Chosen by the constructor; RenderPropertiesContainerControl, AugmentTransportByForm and
        /// Save() branch on it.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// The transport being edited or created; Copy replaces it with the new duplicate.
        /// </summary>
        private Transport _currentTransport;
        private List<Transport> _handledTransports;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set to true after a save passes validation, whether from the Save button, Apply, or the
        /// closing prompt; Window_Closing skips its question while it is true.
        /// </summary>
        private bool _saved;

        #region Getter/Setter

        public Transport CurrentTransport
        {
            get { return _currentTransport; }
        }

        public bool Saved
        {
            get { return _saved; }
        }

        #endregion Getter/Setter

        #endregion Properties

        #region Commands

        /// <summary>
        /// Routed commands bound in HandleCommandBindings; the public fields let buttons and key
        /// gestures share one handler per action.
        /// </summary>
        public RoutedCommand SaveEvent = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Binds each command to its handler and button, then adds the keyboard shortcuts. Save's
        /// CanExecute returns !IsReadOnly, so Ctrl+S and Ctrl+Enter do nothing on a read-only form.
        /// Escape routes to the same handler as the Cancel button, so it closes the window through
        /// Window_Closing and can raise the save question.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding saveCommand = new CommandBinding(SaveEvent, SaveEventExecuted, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(saveCommand);
            SaveButton.Command = SaveEvent;

            CommandBinding cancelCommand = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(cancelCommand);
            CancelButton.Command = CommandCancel;

            CommandBinding applyCommand = new CommandBinding(CommandApply, CommandApply_Executed);
            this.CommandBindings.Add(applyCommand);
            ApplyButton.Command = CommandApply;

            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, SaveEvent);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, SaveEvent);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// The keyboard and command path into saving; it reuses the Save button logic (validate,
        /// save, close) with null arguments, which SaveButton_Click does not read.
        /// </summary>
        private void SaveEventExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SaveButton_Click(null, null);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Commands

        #region Constructor

        /// <summary>
        /// Constructor for new Transport
        /// </summary>
        public TransportHandler(DataCollection dataCollection)
        {
            // Constructor for a new transport: Initialize runs with no transport, so
            // RenderPropertiesContainerControl leaves every field at its defaults. A fresh
            // Transport then becomes current and Apply starts disabled, so only Save can store it
            // unless EnableReadOnlyForm re-enables Apply later.
            InitializeComponent();

            Initialize(dataCollection);

            _currentTransport = new Transport();
            _editMode = EditMode.New;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Constructor for edit Transport
        /// </summary>
        public TransportHandler(DataCollection dataCollection, Transport transport)
        {
            // Edit constructor. _editMode must be Edit before Initialize runs, because
            // RenderPropertiesContainerControl fills the form only when the mode is Edit and a
            // transport is passed.
            InitializeComponent();

            _editMode = EditMode.Edit;

            /* Load lazy loaded properties */
            transport.OnObjectLoaded(new());
            // OnObjectLoaded runs before Initialize so the lazily loaded members read during
            // rendering (documents, images, notices and so on) are populated.
            _currentTransport = transport;

            Initialize(dataCollection, transport);
        }

        #endregion Constructor

        #region Initialize

        /// <summary>
        /// Shared setup for both constructors; transport is null for a new one. The child user
        /// controls are initialized first and receive this window and, where needed,
        /// OwnerType.Transport. The text boxes are then set to "0" before
        /// RenderPropertiesContainerControl, which overwrites a box only when the stored value is
        /// above zero, so a zero or negative stored value shows as "0". Command bindings,
        /// restriction checks and translation come last, after all controls exist.
        /// </summary>
        private void Initialize(DataCollection dataCollection, Transport transport = null)
        {
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            _handledTransports = new List<Transport>();

            FileInformationUserControl.Initialize(_dataCollection);

            DocumentUserControl.Initialize(_dataCollection, this, OwnerType.Transport);

            // The directory documents control gets a flag from the user's combined rights bit
            // mask, checked against the TRANSPORT/EDIT right.
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TRANSPORT", "EDIT"));

            ImageUserControl.Initialize(_dataCollection, this, OwnerType.Transport);
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Transport);

            ProcessUserControl.Initialize(this, dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);

            ExaminationDatesUserControl.Initialize(_dataCollection, this);

            HistoryUserControl.Initialize(this, _dataCollection);

            PersonHandlerEmploymentUserControl.Initialize(_dataCollection, this);

            AbsenceUserControl.Initialize(_dataCollection, this, transport);

            /* SchematicImg */
            ImageUserControlSchematicImg.Initialize(this, _dataCollection, OwnerType.Transport);
            // Only .jpg and .jpeg files may be chosen as the schematic image.
            ImageUserControlSchematicImg.AllowedFileExtensions = new List<string> { ".jpg", ".jpeg" };

            /* Array */
            this.TextBoxDimensionHeight.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            this.TextBoxDimensionWidth.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            this.TextBoxDimensionLength.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            this.TextBoxLoadingAreaHeight.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            this.TextBoxLoadingAreaWidth.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            this.TextBoxLoadingAreaLength.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);

            /* Weight */
            this.TextBoxEmptyWeight.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            // Key-up on either weight box recomputes the total maximum weight.
            this.TextBoxEmptyWeight.KeyUp += new KeyEventHandler(this.TextBoxEmptyWeight_KeyUp);
            this.TextBoxMaxLoadingWeight.Loaded += new RoutedEventHandler(this.TextBoxEmptyWeight_Loaded);
            this.TextBoxMaxLoadingWeight.KeyUp += new KeyEventHandler(this.TextBoxEmptyWeight_KeyUp);

            /* Set Default Values */
            this.TextBoxDimensionHeight.Text = 0.ToString();
            this.TextBoxDimensionWidth.Text = 0.ToString();
            this.TextBoxDimensionLength.Text = 0.ToString();
            this.TextBoxLoadingAreaHeight.Text = 0.ToString();
            this.TextBoxLoadingAreaWidth.Text = 0.ToString();
            this.TextBoxLoadingAreaLength.Text = 0.ToString();
            this.TextBoxEmptyWeight.Text = 0.ToString();
            this.TextBoxMaxLoadingWeight.Text = 0.ToString();

            // Resets the colour picker to the same string that AugmentTransportByForm treats as
            // "no colour", so an untouched picker saves a null GanttColorCode.
            ColorPickerGanttColor.Reset("#00FFFFFF");

            RenderPropertiesContainerControl(transport);

            HandleCommandBindings();

            EnableRestrictionChecks();

            TranslateControls();
        }

        /// <summary>
        /// Registers each tab item with RestrictionController under OwnerType.Transport, using the
        /// tab item's field name as its key.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(this.TabItemGeneral, OwnerType.Transport, nameof(this.TabItemGeneral));
            RestrictionController.EnableRestrictionChecks(this.TabItemDirectoryDocuments, OwnerType.Transport, nameof(this.TabItemDirectoryDocuments));
            RestrictionController.EnableRestrictionChecks(this.TabItemDocuments, OwnerType.Transport, nameof(this.TabItemDocuments));
            RestrictionController.EnableRestrictionChecks(this.TabItemImages, OwnerType.Transport, nameof(this.TabItemImages));
            RestrictionController.EnableRestrictionChecks(this.TabItemNotices, OwnerType.Transport, nameof(this.TabItemNotices));
            RestrictionController.EnableRestrictionChecks(this.TabItemEmployment, OwnerType.Transport, nameof(this.TabItemEmployment));
            RestrictionController.EnableRestrictionChecks(this.TabItemAbsence, OwnerType.Transport, nameof(this.TabItemAbsence));
            RestrictionController.EnableRestrictionChecks(this.TabItemProcesses, OwnerType.Transport, nameof(this.TabItemProcesses));
            RestrictionController.EnableRestrictionChecks(this.TabItemExaminationDates, OwnerType.Transport, nameof(this.TabItemExaminationDates));
            RestrictionController.EnableRestrictionChecks(this.TabItemHistory, OwnerType.Transport, nameof(this.TabItemHistory));
        }

        /// <summary>
        /// Attaches positive-numeric validation to the sender, which must be a TextBox; it is
        /// subscribed for all eight dimension and weight boxes, not only the empty weight box.
        /// </summary>
        private void TextBoxEmptyWeight_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidationController.EnableTextBoxValidationPositiveNumeric((System.Windows.Controls.TextBox)sender);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Keeps TextBoxMaxWeight equal to empty weight plus max loading weight, formatted with two
        /// decimals in the current culture. For example, 1500 and 800 give 2300 shown as 2,300.00
        /// under an English culture. A conversion failure is logged and the box keeps its previous
        /// text.
        /// </summary>
        private void TextBoxEmptyWeight_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                TextBoxMaxWeight.Text = (TextBoxEmptyWeight.Text.ToDecimal() + TextBoxMaxLoadingWeight.Text.ToDecimal()).ToString("N2");
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Read by the Save command's CanExecute; only EnableReadOnlyForm sets it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Switches the form between editable and read-only. The notice banner appears only when
        /// the form is read-only and a non-empty message is given; in every other case it is
        /// collapsed. Text boxes become read-only, while combo boxes, the check box and buttons are
        /// disabled. The setting is passed on to the document, image, notice, examination date and
        /// schematic image controls, and the image and notice controls also get the message.
        /// Because this sets ApplyButton.IsEnabled, calling it with false also enables Apply on a
        /// new transport.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxDetails.IsReadOnly = isReadOnly;
            TextBoxDimensionHeight.IsReadOnly = isReadOnly;
            TextBoxDimensionLength.IsReadOnly = isReadOnly;
            TextBoxDimensionWidth.IsReadOnly = isReadOnly;
            TextBoxEmptyWeight.IsReadOnly = isReadOnly;
            TextBoxLicenceNumber.IsReadOnly = isReadOnly;
            TextBoxLoadingAreaHeight.IsReadOnly = isReadOnly;
            TextBoxLoadingAreaLength.IsReadOnly = isReadOnly;
            TextBoxLoadingAreaWidth.IsReadOnly = isReadOnly;
            TextBoxMaxLoadingWeight.IsReadOnly = isReadOnly;
            TextBoxMaxWeight.IsReadOnly = isReadOnly;
            TextBoxName.IsReadOnly = isReadOnly;

            ComboBoxDriverLicence.IsEnabled = !isReadOnly;
            ComboBoxTransportType.IsEnabled = !isReadOnly;
            CheckBoxDriverRequired.IsEnabled = !isReadOnly;

            ButtonNewDriverLicence.IsEnabled = !isReadOnly;
            ButtonNewTransportType.IsEnabled = !isReadOnly;

            SaveButton.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;

            DocumentUserControl.EnableReadOnlyForm(isReadOnly);
            ImageUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            NoticeUserControl.EnableReadOnlyForm(isReadOnly, readOnlyMessage);
            ExaminationDatesUserControl.EnableReadOnlyForm(isReadOnly);
            ComboBoxWarehouse.IsEnabled = !isReadOnly;

            ImageUserControlSchematicImg.EnableReadOnlyForm(isReadOnly);
        }

        /* For control translation handling */

        private void TranslateControls()
        {
            // Each call looks up the given translation key and applies it to the control.
            _controlTranslator.TranslateWindow(this, "TitleTransportHandler");
            //form header
            _controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");  //Generell
            _controlTranslator.TranslateLabel(LabelTransportType, "FormTransportType"); //Typ
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelLicenceNumber, "FormLicenceNumber");
            _controlTranslator.TranslateLabel(LabelDimensionHeight, "FormDimensionHeight");
            _controlTranslator.TranslateLabel(LabelDimensionWidth, "FormDimensionWidth");
            _controlTranslator.TranslateLabel(LabelDimensionLength, "FormDimensionLength");
            _controlTranslator.TranslateLabel(LabelLoadingAreaHeight, "FormLoadingAreaHeight");
            _controlTranslator.TranslateLabel(LabelLoadingAreaWidth, "FormLoadingAreaWidth");
            _controlTranslator.TranslateLabel(LabelLoadingAreaLength, "FormLoadingAreaLength");
            _controlTranslator.TranslateLabel(LabelMaxLoadingSquareMeter, "FormMaxLoadingSquareMeter");
            _controlTranslator.TranslateLabel(LabelMaxLoadingCubicMeter, "FormMaxLoadingCubicMeter");
            _controlTranslator.TranslateLabel(LabelEmptyWeight, "FormEmptyWeight");
            _controlTranslator.TranslateLabel(LabelMaxLoadingWeight, "FormMaxLoadingWeight");
            _controlTranslator.TranslateLabel(LabelMaxWeight, "FormMaxWeight");
            _controlTranslator.TranslateLabel(LabelDriverRequired, "FormDriverRequired");
            _controlTranslator.TranslateLabel(LabelDriverLicence, "FormDriverLicence");
            _controlTranslator.TranslateLabel(LabelDetails, "FormTransportDetails");
            _controlTranslator.TranslateLabel(LabelWarehouse, "FormWarehouse");
            _controlTranslator.TranslateLabel(LabelSchematicImage, "FormSchematicImage");
            _controlTranslator.TranslateLabel(LabelGanttColor, "FormGanttColor");

            // Unit labels are not translated; they show the units from the default unit format in
            // the settings, such as length units for dimensions and weight units for weights.
            UnitDimensionHeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitDimensionWidth.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitDimensionLength.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitLoadingAreaHeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitLoadingAreaWidth.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitLoadingAreaLength.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitMaxLoadingSquare.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.SquareUnit;
            UnitMaxLoadingCubic.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
            UnitEmptyWeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            UnitMaxLoadingWeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            UnitMaxWeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;

            //tab items
            _controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            _controlTranslator.TranslateTabItem(TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            _controlTranslator.TranslateTabItem(TabItemHistory, "TabItemHistory");
            _controlTranslator.TranslateTabItem(TabItemNotices, "TabItemNotices");
            _controlTranslator.TranslateTabItem(TabItemEmployment, "TabItemEmployment");
            _controlTranslator.TranslateTabItem(TabItemAbsence, "TabItemAbsence");
            _controlTranslator.TranslateTabItem(TabItemProcesses, "TabItemProcesses");
            _controlTranslator.TranslateTabItem(TabItemImages, "TabItemImages");
            // This tab uses the "ExaminationDateGroups" key rather than one matching its own name.
            _controlTranslator.TranslateTabItem(TabItemExaminationDates, "ExaminationDateGroups");

            //Buttons
            _controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            _controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        #endregion Initialize

        #region Copy

        /// <summary>
        /// Duplicates a transport, including its documents, images and notices, into a new
        /// Transport. Both user stamps are set to the current user, the copy becomes this window's
        /// current transport, and it is stored through the new-transport path of Save(Transport,
        /// bool). A "duplicated" history entry links the original and the copy. A null argument
        /// returns null and changes nothing.
        /// </summary>
        public Transport Copy(Transport originalTransport)
        {
            Transport copy = null;

            if (originalTransport != null)
            {
                copy = new Transport();

                originalTransport.Clone(ref copy, cloneDocuments: true, cloneImages: true, cloneNotices: true);

                copy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                copy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                _currentTransport = copy;

                Save(copy);

                _dataCollection.CreateHistoryDuplicated(HistoryParticipatorType.Transport, originalTransport, copy);
            }

            return copy;
        }

        #endregion Copy

        #region BindComboBoxes

        /// <summary>
        /// Binds the combo box sources in every mode; warehouses are sorted by name. The remaining
        /// fields are filled only when editing an existing transport. Combo selections, the
        /// schematic image and the colour are set only when the stored value is present. Numeric
        /// boxes are overwritten only when the stored value is above zero, so the "0" defaults from
        /// Initialize otherwise remain.
        /// </summary>
        private void RenderPropertiesContainerControl(Transport transport)
        {
            ComboBoxDriverLicence.ItemsSource = _dataCollection.DriverLicenceCollection;
            ComboBoxTransportType.ItemsSource = _dataCollection.TransportTypeCollection;
            ComboBoxWarehouse.ItemsSource = _dataCollection.Warehouse.OrderBy(wh => wh.Name);

            if (transport != null && _editMode == EditMode.Edit)
            {
                TextBoxName.Text = transport.Name;
                TextBoxLicenceNumber.Text = transport.LicenceNumber;

                if (transport.TransportType != null)
                {
                    ComboBoxTransportType.SelectedItem = transport.TransportType;
                }

                CheckBoxDriverRequired.IsChecked = transport.DriverRequired;
                
                if (transport.RequiredDriverLicence != null)
                {
                    ComboBoxDriverLicence.SelectedItem = transport.RequiredDriverLicence;
                }

                if (transport.DimensionHeight > 0)
                {
                    TextBoxDimensionHeight.Text = transport.DimensionHeight.ToString();
                }

                if (transport.DimensionLength > 0)
                {
                    TextBoxDimensionLength.Text = transport.DimensionLength.ToString();
                }

                if (transport.DimensionWidth > 0)
                {
                    TextBoxDimensionWidth.Text = transport.DimensionWidth.ToString();
                }

                if (transport.EmptyWeight > 0)
                {
                    TextBoxEmptyWeight.Text = transport.EmptyWeight.ToString();
                }

                if (transport.MaxWeight > 0)
                {
                    TextBoxMaxWeight.Text = transport.MaxWeight.ToString();
                }

                if (transport.MaxLoadingWeight > 0)
                {
                    TextBoxMaxLoadingWeight.Text = transport.MaxLoadingWeight.ToString();
                }

                if (transport.LoadingAreaHeight > 0)
                {
                    TextBoxLoadingAreaHeight.Text = transport.LoadingAreaHeight.ToString();
                }

                if (transport.LoadingAreaWidth > 0)
                {
                    TextBoxLoadingAreaWidth.Text = transport.LoadingAreaWidth.ToString();
                }

                if (transport.LoadingAreaLength > 0)
                {
                    TextBoxLoadingAreaLength.Text = transport.LoadingAreaLength.ToString();
                }

                if (transport.Warehouse != null)
                {
                    ComboBoxWarehouse.SelectedItem = transport.Warehouse;
                }

                if (!string.IsNullOrEmpty(transport.SchematicImageHashcode))
                {
                    // Picks the schematic image from the transport's own images by matching hash
                    // code; with no match, SelectedImage becomes null.
                    ImageUserControlSchematicImg.SelectedImage = transport.Images.FirstOrDefault(i => i.Hashcode == transport.SchematicImageHashcode);
                }

                #region Color
                if (!string.IsNullOrEmpty(transport.GanttColorCode))
                {
                    // Converts the stored HTML-style colour code to a System.Drawing colour and
                    // then to a WPF media colour for the picker.
                    var selectedColor = System.Drawing.ColorTranslator.FromHtml(transport.GanttColorCode).ToMediaColor();

                    ColorPickerGanttColor.SelectedColor = selectedColor;
                }
                #endregion


                // The cubic and square meter boxes are filled without the greater-than-zero guard,
                // so they show the stored value even when it is zero.
                TextBoxMaxLoadingCubicMeter.Text = transport.MaxLoadingCubicMeter.ToString();
                TextBoxMaxLoadingSquareMeter.Text = transport.MaxLoadingSquareMeter.ToString();
                TextBoxDetails.Text = transport.Details;

                FileInformationUserControl.DisplayFileInformationForStorable(transport);

                DocumentUserControl.Documents = transport.Documents;

                ImageUserControl.Images = transport.Images;

                // The directory documents control gets the stored path, the transport's document
                // list and the transport itself.
                DirectoryDocumentsUserControl.SelectedPath = transport.DirectoryDocumentPath;
                DirectoryDocumentsUserControl.SourceDocuments = transport.Documents;
                DirectoryDocumentsUserControl.Storable = transport;

                // load all processes, which belong to absences, for the transport the absence user control is rendering the absence data displayed in the absence table
                List<Process> absenceProcesses = ProcessController.GetAbsenceProcessesForTransport(_dataCollection, transport);
                AbsenceUserControl.Processes = absenceProcesses;

                NoticeUserControl.Notices = transport.Notices;

                // Process, examination date and history controls are keyed on the transport's hash
                // code, or receive the transport directly.
                ProcessUserControl.DisplayProcessesForTransport(_dataCollection, transport);

                ExaminationDatesUserControl.AugmentForm(OwnerType.Transport, transport.Hashcode);

                HistoryUserControl.OwnerHashcode = transport.Hashcode;
                HistoryUserControl.ParticipatorType = HistoryParticipatorType.Transport;
                HistoryUserControl.IsHistoryEnableable = true;
            }
        }

        #endregion BindComboBoxes

        #region Save

        /// <summary>
        /// Writes the form into _currentTransport and then stores it. Documents found by the
        /// directory documents control are merged into Documents, and the ones it removed are
        /// merged into RemovedDocuments. In both cases an entry whose Hashcode is already in the
        /// target list is skipped, so repeated Apply calls add no duplicates. The edit mode then
        /// selects the storage path and the history entry: created for New, edited for Edit.
        /// </summary>
        private void Save()
        {
            //Save
            AugmentTransportByForm(ref _currentTransport);

            //Append newly added Documents from DirectoryDocumentsUserControl
            foreach (var doc in DirectoryDocumentsUserControl.Documents)
            {
                if (_currentTransport.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    _currentTransport.Documents.Add(doc);
                }
            }

            //Append removed Documents from DirectoryDocumentsUserControl
            foreach (var doc in DirectoryDocumentsUserControl.RemovedDocuments)
            {
                if (_currentTransport.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                {
                    _currentTransport.RemovedDocuments.Add(doc);
                }
            }

            if (_editMode == EditMode.New)
            {
                Save(_currentTransport);
                _dataCollection.CreateHistoryCreated(HistoryParticipatorType.Transport, _currentTransport);
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(_currentTransport, true);
                _dataCollection.CreateHistoryEdited(HistoryParticipatorType.Transport, _currentTransport);
            }
        }

        /// <summary>
        /// Marks the transport for persistence. An update only sets HasChanged. A new transport is
        /// flagged as not yet stored and added to TransportCollection so the rest of the
        /// application sees it right away. In both cases IsLoaded is set and the transport is
        /// enqueued on Storables, which the data collection processes to persist it.
        /// </summary>
        private void Save(Transport transportToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                //Update
                transportToSave.HasChanged = true;
            }
            else
            {
                //New
                transportToSave.IsStored = false;
                _dataCollection.TransportCollection.Add(transportToSave);
            }

            transportToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(transportToSave);
        }

        /// <summary>
        /// Copies every form field onto the transport. An empty combo selection, or a numeric box
        /// that is empty or does not parse, leaves the existing property unchanged rather than
        /// clearing it. The document, image and notice lists are taken from their user controls.
        /// The directory document path is built from the transport's string form, read after Name
        /// and LicenceNumber are assigned. CreatedByHashcode is stamped only for new transports;
        /// LastModifiedByHashcode is stamped on every call.
        /// </summary>
        private void AugmentTransportByForm(ref Transport transportToAugment)
        {
            transportToAugment.Name = TextBoxName.Text;
            transportToAugment.LicenceNumber = TextBoxLicenceNumber.Text;

            if (ComboBoxTransportType.SelectedItem != null)
            {
                transportToAugment.TransportType = (TransportType)ComboBoxTransportType.SelectedItem;
            }

            if (ComboBoxDriverLicence.SelectedItem != null)
            {
                transportToAugment.RequiredDriverLicence = (DriverLicence)ComboBoxDriverLicence.SelectedItem;
            }

            // IsChecked is a nullable bool; .Value throws if the check box is ever in the
            // indeterminate state.
            transportToAugment.DriverRequired = CheckBoxDriverRequired.IsChecked.Value;

            float tmp = 0.0f;
            // float.TryParse only gates the assignment; the stored value comes from decimal.Parse
            // of the same text. The same pattern repeats for every numeric field below.
            if (!string.IsNullOrEmpty(TextBoxDimensionHeight.Text) && float.TryParse(TextBoxDimensionHeight.Text, out tmp))
            {
                transportToAugment.DimensionHeight = decimal.Parse(TextBoxDimensionHeight.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxDimensionLength.Text) && float.TryParse(TextBoxDimensionLength.Text, out tmp))
            {
                transportToAugment.DimensionLength = decimal.Parse(TextBoxDimensionLength.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxDimensionWidth.Text) && float.TryParse(TextBoxDimensionWidth.Text, out tmp))
            {
                transportToAugment.DimensionWidth = decimal.Parse(TextBoxDimensionWidth.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxEmptyWeight.Text) && float.TryParse(TextBoxEmptyWeight.Text, out tmp))
            {
                transportToAugment.EmptyWeight = decimal.Parse(TextBoxEmptyWeight.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxMaxWeight.Text) && float.TryParse(TextBoxMaxWeight.Text, out tmp))
            {
                transportToAugment.MaxWeight = decimal.Parse(TextBoxMaxWeight.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxMaxLoadingWeight.Text) && float.TryParse(TextBoxMaxLoadingWeight.Text, out tmp))
            {
                transportToAugment.MaxLoadingWeight = decimal.Parse(TextBoxMaxLoadingWeight.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxLoadingAreaHeight.Text) && float.TryParse(TextBoxLoadingAreaHeight.Text, out tmp))
            {
                transportToAugment.LoadingAreaHeight = decimal.Parse(TextBoxLoadingAreaHeight.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxLoadingAreaWidth.Text) && float.TryParse(TextBoxLoadingAreaWidth.Text, out tmp))
            {
                transportToAugment.LoadingAreaWidth = decimal.Parse(TextBoxLoadingAreaWidth.Text);
            }

            tmp = 0.0f;
            if (!string.IsNullOrEmpty(TextBoxLoadingAreaLength.Text) && float.TryParse(TextBoxLoadingAreaLength.Text, out tmp))
            {
                transportToAugment.LoadingAreaLength = decimal.Parse(TextBoxLoadingAreaLength.Text);
            }

            // A picker left at the Initialize reset value counts as no colour and stores null; any
            // other selection is stored as a hex string.
            if (ColorPickerGanttColor.SelectedColor != null && ColorPickerGanttColor.SelectedColor.ToString() != "#00FFFFFF")
            {
                transportToAugment.GanttColorCode = ColorPickerGanttColor.SelectedColor.Value.ToHexString();
            }
            else
            {
                transportToAugment.GanttColorCode = null;
            }

            transportToAugment.Details = TextBoxDetails.Text;
            transportToAugment.Documents = DocumentUserControl.Documents;
            transportToAugment.RemovedDocuments = DocumentUserControl.RemovedDocuments;
            transportToAugment.Images = ImageUserControl.Images;
            transportToAugment.RemovedImages = ImageUserControl.RemovedImages;
            string pathName = transportToAugment.ToString();
            transportToAugment.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(_dataCollection, pathName, _dataCollection.IxriNoSettings.DefaultNetworkPathTransport, DirectoryDocumentsUserControl.SelectedPath, null);
            transportToAugment.Notices = NoticeUserControl.Notices;

            if (ComboBoxWarehouse.SelectedItem != null)
            {
                transportToAugment.Warehouse = (Warehouse)ComboBoxWarehouse.SelectedItem;
            }

            // A newly chosen schematic image whose hash differs from the stored one is added to
            // Images and becomes the schematic reference. Choosing the same image again changes
            // nothing. Clearing the selection only drops the reference and leaves the image in
            // Images.
            if (ImageUserControlSchematicImg.SelectedImage != null)
            {
                if (ImageUserControlSchematicImg.SelectedImage.Hashcode != transportToAugment.SchematicImageHashcode)
                {
                    transportToAugment.Images.Add(ImageUserControlSchematicImg.SelectedImage);
                    transportToAugment.SchematicImageHashcode = ImageUserControlSchematicImg.SelectedImage.Hashcode;
                }
            }
            else
            {
                transportToAugment.SchematicImageHashcode = null;
            }

            // A schematic image removed in its control is moved from Images to RemovedImages.
            // RemovedImage is then reset so a later Apply does not process it again.
            if (ImageUserControlSchematicImg.RemovedImage != null)
            {
                transportToAugment.Images.Remove(ImageUserControlSchematicImg.RemovedImage);
                transportToAugment.RemovedImages.Add(ImageUserControlSchematicImg.RemovedImage);
                ImageUserControlSchematicImg.RemovedImage = null;
            }

            if (_editMode == EditMode.New)
            {
                transportToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            transportToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion Save

        /// <summary>
        /// Validates the form; on success it saves, sets _saved and closes. Window_Closing sees
        /// _saved and does not ask again. On failure it shows the collected messages and leaves the
        /// window open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    Close();
                }
                else
                {
                    this.ShowValidationErrorPopup(_dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing here still goes through Window_Closing, which may ask whether to save.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Like the Save button but keeps the window open, so the user can apply several times.
        /// Each save after the first takes the path chosen by _editMode, which is fixed at
        /// construction.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                }
                else
                {
                    this.ShowValidationErrorPopup(_dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the transport type dialog modally. If it saved, the combo box source is cleared
        /// and re-bound to a fresh list so the new type appears, and the new type is selected.
        /// </summary>
        private void ImageNewTransportType_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                TransportTypeHandler wrf = new TransportTypeHandler(_dataCollection);
                wrf.Owner = this;
                wrf.ShowDialog();

                if (wrf.Saved)
                {
                    ComboBoxTransportType.ItemsSource = null;
                    ComboBoxTransportType.ItemsSource = _dataCollection.TransportTypeCollection.ToList();
                    ComboBoxTransportType.Items.Refresh();
                    ComboBoxTransportType.SelectedValue = wrf.CurrentTransportType;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the warehouse dialog modally. After a save it waits on the data collection queue
        /// for the new warehouse, then re-binds the combo box and selects it.
        /// </summary>
        private void ButtonNewWarehouse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var wrf = new WarehouseHandler(_dataCollection);
                wrf.Owner = this;
                wrf.ShowDialog();

                if (wrf.Saved)
                {
                    _dataCollection.WaitForQueue(wrf.CurrentWarehouse);
                    RefreshWarehouseComboBox();
                    ComboBoxWarehouse.SelectedValue = wrf.CurrentWarehouse;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clearing ItemsSource before re-assigning it forces the combo box to rebuild its items
        /// even if the collection instance is the same.
        /// </summary>
        private void RefreshWarehouseComboBox()
        {
            ComboBoxWarehouse.ItemsSource = null;
            ComboBoxWarehouse.ItemsSource = _dataCollection.Warehouse;
            ComboBoxWarehouse.Items.Refresh();
        }

        /// <summary>
        /// Same refresh-and-select flow as for transport types, for the driver licence combo box.
        /// </summary>
        private void ImageNewDriverLicence_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                DriverLicenseHandler wrf = new DriverLicenseHandler(_dataCollection);
                wrf.Owner = this;
                wrf.ShowDialog();

                if (wrf.Saved)
                {
                    ComboBoxDriverLicence.ItemsSource = null;
                    ComboBoxDriverLicence.ItemsSource = _dataCollection.DriverLicenceCollection.ToList();
                    ComboBoxDriverLicence.Items.Refresh();
                    ComboBoxDriverLicence.SelectedValue = wrf.CurrentDriverLicence;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns false and fills errorMessage with one translated line per failed rule. A
        /// non-empty name is required. Each numeric box must be empty or parse as a float. Each
        /// overall dimension must not be smaller than the matching loading area dimension; for
        /// example, height 2.5 with loading area height 3 fails. All rules are checked, so several
        /// messages can be reported together.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool valid = true;

            System.Text.StringBuilder error = new System.Text.StringBuilder();

            float tmp = 0.0f;

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidName")); //Der angegebene Name ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxDimensionHeight.Text) && !float.TryParse(TextBoxDimensionHeight.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidHeight")); //Die angegebene Höhe ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxDimensionWidth.Text) && !float.TryParse(TextBoxDimensionWidth.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidWidth"));  //Die angegebene Breite ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxDimensionLength.Text) && !float.TryParse(TextBoxDimensionLength.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidLength")); //Die angegebene Länge ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxLoadingAreaHeight.Text) && !float.TryParse(TextBoxLoadingAreaHeight.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidLoadingAreaHeight"));  //Die angegebene Ladeflächenhöhe ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxLoadingAreaWidth.Text) && !float.TryParse(TextBoxLoadingAreaWidth.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidLoadingAreaWidth")); //Die angegebene Ladeflächenbreite ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxLoadingAreaLength.Text) && !float.TryParse(TextBoxLoadingAreaLength.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidLoadingAreaLength"));
            }

            if (!string.IsNullOrEmpty(TextBoxEmptyWeight.Text) && !float.TryParse(TextBoxEmptyWeight.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidWeight")); //Das angegebene Leergewicht ist ungültig.
            }

            if (!string.IsNullOrEmpty(TextBoxMaxLoadingWeight.Text) && !float.TryParse(TextBoxMaxLoadingWeight.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidLoadingWeight"));
            }

            if (!string.IsNullOrEmpty(TextBoxMaxWeight.Text) && !float.TryParse(TextBoxMaxWeight.Text, out tmp))
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidMaxWeight"));
            }

            // The three values are compared as returned by the ToFloat extension; one failing pair
            // is enough for the single dimensions message.
            if (TextBoxDimensionHeight.Text.ToFloat() < TextBoxLoadingAreaHeight.Text.ToFloat() ||
                TextBoxDimensionWidth.Text.ToFloat() < TextBoxLoadingAreaWidth.Text.ToFloat()   ||
                TextBoxDimensionLength.Text.ToFloat() < TextBoxLoadingAreaLength.Text.ToFloat())
            {
                valid = false;
                error.AppendLine(_controlTranslator.TranslateCode("ErrorMessageInvalidTransportDimensions"));
            }

            errorMessage = error.ToString();

            return valid;
        }

        #region eventhandler

        /// <summary>
        /// SelectionChanged also bubbles up from nested selectors such as the combo boxes. The
        /// original-source type check limits this to real tab switches, and the employment data is
        /// re-rendered each time its tab is selected.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (e.OriginalSource != null && e.OriginalSource.GetType() == typeof(System.Windows.Controls.TabControl) &&
                    TabControl.SelectedItem == TabItemEmployment)
                {
                    PersonHandlerEmploymentUserControl.RenderData(new List<Transport> { _currentTransport });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion eventhandler

        /// <summary>
        /// Recomputes the loading volume and area from the three loading area boxes. A box that is
        /// empty or does not parse as decimal counts as 0. Height, width and length go to
        /// UnitFormat.CalculateVolume, width and length to CalculateSquare, and both results are
        /// shown with two decimals.
        /// </summary>
        private void KeyUpDimensionValues(object sender, KeyEventArgs e)
        {
            decimal value, height = 0, length = 0, width = 0;

            if (!string.IsNullOrEmpty(TextBoxLoadingAreaHeight.Text) && decimal.TryParse(TextBoxLoadingAreaHeight.Text, out value))
            {
                height = decimal.Parse(TextBoxLoadingAreaHeight.Text);
            }

            if (!string.IsNullOrEmpty(TextBoxLoadingAreaWidth.Text) && decimal.TryParse(TextBoxLoadingAreaWidth.Text, out value))
            {
                width = decimal.Parse(TextBoxLoadingAreaWidth.Text);
            }

            if (!string.IsNullOrEmpty(TextBoxLoadingAreaLength.Text) && decimal.TryParse(TextBoxLoadingAreaLength.Text, out value))
            {
                length = decimal.Parse(TextBoxLoadingAreaLength.Text);
            }

            TextBoxMaxLoadingCubicMeter.Text = UnitFormat.CalculateVolume(height, width, length).ToString("N2");
            TextBoxMaxLoadingSquareMeter.Text = UnitFormat.CalculateSquare(width, length).ToString("N2");
        }

        #region SplashScreen and Window Events

        /// <summary>
        /// Once the window has loaded, the splash screen is stopped and this window is brought to
        /// the front.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Frees resources held by child controls and returns focus to the owner window, if there
        /// is one.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                CleanUpGarbage();

                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks whether to save only when the Save button is enabled, the user's setting asks for
        /// it, and nothing has been saved yet. Yes validates and saves; if validation fails, the
        /// close is cancelled and the errors are shown. No closes without saving. Cancel keeps the
        /// window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = this.YesNoCancelDialogue(_dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    string errorMessage = string.Empty;

                    if (result == MessageBoxResult.Yes)
                    {
                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                            this.ShowValidationErrorPopup(_dataCollection, errorMessage);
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
                ex.Log();
            }
        }

        /// <summary>
        /// Passes cleanup on to the process, employment and directory document controls;
        /// Window_Closed calls it.
        /// </summary>
        private void CleanUpGarbage()
        {
            ProcessUserControl.CleanUpGarbage();
            PersonHandlerEmploymentUserControl.CleanUpGarbage();
            DirectoryDocumentsUserControl.CleanUpGarbage();
        }

        #endregion SplashScreen and Window Events
    }
}
